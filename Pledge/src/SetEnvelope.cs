/*
 * Lets the user pick a donor from a combo box bound to the pledgers table, then shows and saves
 * that donor's envelope number for the configured year. On load, both table adapters switch to the
 * configured connection string if one is set, fill envelopes for the year and all pledgers, and
 * bind two text boxes to small helper objects. DonorId is the shared key: each helper reads it
 * from the form and scans a loaded table for the first matching row. OK then inserts or updates
 * the envelope row depending on whether that lookup found one.
 */
using System;
using System.Windows.Forms;
using System.Data.Odbc;

namespace Pledge
{
    public partial class SetEnvelope : Form
    {
        public SetEnvelope()
        {
            InitializeComponent();
        }

        private void SetEnvelope_Load(object sender, EventArgs e)
        {
            if (ConfigFile.DBConnect != null)
            {
                pledgersTableAdapter.Connection.ConnectionString = ConfigFile.DBConnect;
                envelopesTableAdapter.Connection.ConnectionString = ConfigFile.DBConnect;
            }
            // Int32.Parse throws if ConfigFile.Year is not a whole number. Both tables are filled
            // before the helper bindings below, since those helpers read them.
            envelopesTableAdapter.FillByYear(donorEnvDataSet.envelopes, Int32.Parse(ConfigFile.Year));
            pledgersTableAdapter.Fill(donorEnvDataSet.pledgers);
            // Mono's bound ComboBox leaves the donor selected on opening without an index, so
            // without this SelectedValue stays null for that donor.
            nameCmbBx.SelectedIndex = pledgersBindingSource.Position;
            EnvelopeNumber en = new EnvelopeNumber(donorEnvDataSet, this);
            envTxtBx.DataBindings.Add("Text", en, "NumberString");
            Donor don = new Donor(donorEnvDataSet, this);
            qbNameTxtBx.DataBindings.Add("Text", don, "QuickBooksName");
        }
        private class EnvelopeNumber
        {
            donorEnvDataSet _ds;
            SetEnvelope _form;

            public EnvelopeNumber(donorEnvDataSet ds, SetEnvelope form)
            {
                _ds = ds;
                _form = form;
            }
            /// <summary>
            /// Returns an empty string when no donor is selected (DonorId -1) or when no loaded
            /// envelope row has that pledgerId. Otherwise it returns the first match, so a donor
            /// with two rows shows only the earlier one.
            /// </summary>
            public string NumberString
            {
                get
                {
                    string numberString = "";
                    int donorID = _form.DonorId;
                    donorEnvDataSet.envelopesRow curRow;
                    if (donorID >= 0)
                    {
                        foreach (object obj in _ds.envelopes)
                        {
                            curRow = (donorEnvDataSet.envelopesRow)obj;
                            if (curRow.pledgerId == donorID)
                            {
                                numberString = curRow.envelopeNum.ToString();
                                break;
                            }
                        }
                    }
                    return numberString;
                }
            }
        }
        private class Donor
        {
            donorEnvDataSet _ds;
            SetEnvelope _form;

            public Donor(donorEnvDataSet ds, SetEnvelope form)
            {
                _ds = ds;
                _form = form;
            }
            /// <summary>
            /// Same scan as NumberString, but over pledgers by id, returning the qbname column.
            /// </summary>
            public string QuickBooksName
            {
                get
                {
                    String name = "";
                    int donorID = _form.DonorId;
                    donorEnvDataSet.pledgersRow row;
                    if (donorID >= 0)
                    {
                        foreach (object obj in _ds.pledgers)
                        {
                            row = (donorEnvDataSet.pledgersRow)obj;
                            if (row.id == donorID)
                            {
                                name = row.qbname;
                                break;
                            }
                        }
                    }
                    return name;
                }
            }
        }

        private void OkBtn_Click(object sender, EventArgs e)
        {
            int envelopeNum;

            // Text that is not a whole number saves nothing, yet the form still closes below.
            if (int.TryParse(envTxtBx.Text, out envelopeNum))
            {
                int year = Int32.Parse(ConfigFile.Year);
                int donorId;
                // If the id box does not parse, donorId stays 0.
                Int32.TryParse(idTxtBx.Text, out donorId);

                EnvelopeNumber en = new EnvelopeNumber(donorEnvDataSet, this);

                // Empty means this donor has no envelope row in the loaded year, so one is
                // inserted. For example, donor 7 already holding envelope 12 gives "12", so
                // Update1 is called with the new number, 7 and the year.
                if (en.NumberString == "")
                {
                    envelopesTableAdapter.Insert1(donorId, envelopeNum, year);
                }
                else
                {
                    envelopesTableAdapter.Update1(envelopeNum, donorId, year);
                }
            }
            Close();
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The helper objects raise no change notifications, so both text boxes are refreshed by
        /// hand on each selection.
        /// </summary>
        private void nameCmbBx_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnvelopeNumber en = new EnvelopeNumber(donorEnvDataSet, this);
            envTxtBx.Text = en.NumberString;
            Donor don = new Donor(donorEnvDataSet, this);
            qbNameTxtBx.Text = don.QuickBooksName;
        }
        /// <summary>
        /// The cast assumes the combo box's "id" value member is an int; -1 signals no selection.
        /// </summary>
        public int DonorId
        {
            get
            {
                int donorID = -1;
                if (nameCmbBx.SelectedValue != null)
                {
                    donorID = (int)nameCmbBx.SelectedValue;
                }
                return donorID;
            }
        }
    }
}
