/*
 * Builds simple modal dialogs by stacking rows of a label and a control down the form, with OK and
 * Cancel kept below the last row. FieldsForm tracks the next free row in _y. Every AddRow call
 * moves it down, re-places the buttons and resizes the client area, so subclasses may add rows
 * after the base constructor has run. The text fields named by the labels are kept in order and
 * read back by index through Field, which the subclasses wrap in named properties.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Pledge
{
    /// <summary>
    /// A dialog of labelled rows, a text box for each label given, with OK and Cancel below.
    /// </summary>
    public class FieldsForm : System.Windows.Forms.Form
    {
        protected System.Windows.Forms.Button okBtn = new System.Windows.Forms.Button();
        protected System.Windows.Forms.Button cancelBtn = new System.Windows.Forms.Button();
        private List<TextBox> _fields = new List<TextBox>();
        /// <summary>
        /// Top edge, in pixels, of the next row to be placed.
        /// </summary>
        private int _y = 12;

        protected FieldsForm(string title, params string[] labels)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            okBtn.Text = "OK";
            // Setting DialogResult on each button makes a click close a ShowDialog call with that
            // result, with no click handler needed.
            okBtn.DialogResult = DialogResult.OK;
            cancelBtn.Text = "Cancel";
            cancelBtn.DialogResult = DialogResult.Cancel;
            AcceptButton = okBtn;
            CancelButton = cancelBtn;
            Controls.Add(okBtn);
            Controls.Add(cancelBtn);
            foreach (string label in labels)
            {
                TextBox box = new TextBox();
                _fields.Add(box);
                AddRow(label, box);
            }
            PlaceButtons();
        }

        protected TextBox Field(int index)
        {
            return _fields[index];
        }

        protected void AddRow(string label, Control control)
        {
            Label lbl = new Label();
            lbl.Text = label;
            lbl.SetBounds(12, _y + 3, 96, 20);
            control.SetBounds(112, _y, 200, 20);
            Controls.Add(lbl);
            Controls.Add(control);
            // Advances by the control's height, at least 20, plus a 10 gap, so a taller control
            // such as the track bar gets room. With two rows 20 high, _y goes 12, 42, 72.
            _y += Math.Max(control.Height, 20) + 10;
            PlaceButtons();
        }

        private void PlaceButtons()
        {
            // The buttons sit 8 below the last row, and the client height adds their 23 plus a 12
            // margin: a _y of 72 gives buttons at 80 and a height of 115.
            okBtn.SetBounds(112, _y + 8, 75, 23);
            cancelBtn.SetBounds(237, _y + 8, 75, 23);
            ClientSize = new Size(324, _y + 43);
        }
    }

    public class AboutForm : FieldsForm
    {
        public AboutForm() : base("About PledgeForm")
        {
            Label about = new Label();
            about.Text = Application.ProductName + " " + Application.ProductVersion;
            AddRow("Pledges", about);
            cancelBtn.Visible = false;
        }
    }

    public class NewDonorForm : FieldsForm
    {
        public NewDonorForm() : base("New Donor", "Name:", "Quickbooks name:") { }

        public string DonorName { get { return Field(0).Text; } }
        public string QBName { get { return Field(1).Text; } }
    }

    /// <summary>Asks for a year to add; it starts one past the last year listed.</summary>
    public class NewYearForm : FieldsForm
    {
        public NewYearForm(System.Data.DataTable years) : base("New Year", "Year:")
        {
            // Starting one below the current year makes an empty table suggest the current year;
            // otherwise the greatest listed year plus one is suggested if that is later. Each
            // row's first column must hold an int, as yearsDataSet's envelopes table does.
            int last = DateTime.Now.Year - 1;
            foreach (System.Data.DataRow row in years.Rows)
                last = Math.Max(last, (int)row[0]);
            Field(0).Text = (last + 1).ToString();
        }

        /// <summary>The year typed; 0 when the text is not a year.</summary>
        public int Year
        {
            get
            {
                int year;
                if (!int.TryParse(Field(0).Text, out year))
                    year = 0;
                return year;
            }
        }
    }

    public class SetDbParmsForm : FieldsForm
    {
        public SetDbParmsForm(DBConnectString connect)
            : base("Set Database", "Server:", "Database:", "User:", "Password:", "Driver:")
        {
            Field(0).Text = connect.Server;
            Field(1).Text = connect.Database;
            Field(2).Text = connect.User;
            Field(3).Text = connect.Password;
            // Masks the password on screen; Password still returns the plain text.
            Field(3).UseSystemPasswordChar = true;
            Field(4).Text = connect.Driver;
        }

        public string Server { get { return Field(0).Text; } }
        public string Database { get { return Field(1).Text; } }
        public string User { get { return Field(2).Text; } }
        public string Password { get { return Field(3).Text; } }
        public string Driver { get { return Field(4).Text; } }
    }

    /// <summary>
    /// The wave-out volume, as one level for both channels, and whether to play the sound.
    /// </summary>
    public class VolumeForm : FieldsForm
    {
        private TrackBar volumeTrkBr = new TrackBar();
        private CheckBox soundChkBx = new CheckBox();

        public VolumeForm(uint volume, bool playSound) : base("Set Volume")
        {
            volumeTrkBr.Maximum = 0xFFFF;
            volumeTrkBr.TickFrequency = 0x1000;
            // Only the low word of the packed wave-out value, one channel's level, sets the
            // slider.
            volumeTrkBr.Value = (int)(volume & 0xFFFF);
            AddRow("Volume:", volumeTrkBr);
            soundChkBx.Text = "Play sound";
            soundChkBx.Checked = playSound;
            AddRow("", soundChkBx);
        }

        public uint Volume
        {
            get
            {
                uint level = (uint)volumeTrkBr.Value;
                // Copies the level into both words, so 0x8000 gives 0x80008000 and both channels
                // get the same volume.
                return (level << 16) | level;
            }
        }

        public bool PlaySound { get { return soundChkBx.Checked; } }
    }
}
