/*
 * Looks up the pledger id for an envelope number in the configured year by querying the envelopes
 * table over ODBC. The connection string is read once when an instance is built, and the static
 * Converter property hands out one lazily created shared instance.
 */
using System;
using System.Data.Odbc;
using System.Windows.Forms;
using System.Data;

namespace Pledge
{
    public class IdConverter
    {
        private System.Data.Odbc.OdbcCommand odbcSelectCommand1;
        private System.Data.Odbc.OdbcDataAdapter odbcDataAdapter1;
        private System.Data.Odbc.OdbcConnection odbcConnection1;
        private static IdConverter _converter;

        public IdConverter()
        {
            // The connection is only constructed here; Fill opens and closes it for each lookup.
            String connectionStr = ConfigFile.DBConnect;
            this.odbcConnection1 = new System.Data.Odbc.OdbcConnection(connectionStr);

        }



        public String EnvelopId2PledgerId(string envId)
        {
            string id = "";
            // An empty envelope number returns an empty id without querying.
            if (envId == "")
                return id;
            string year = ConfigFile.Year;
            String cmdText = "SELECT pledgerId, envelopeNum FROM envelopes WHERE (year = ?) AND (envelopeNum = ?)";
            System.Data.Odbc.OdbcCommand select = new OdbcCommand();
            select.CommandText = cmdText;
            select.Connection = this.odbcConnection1;
            System.Data.Odbc.OdbcParameter param = select.Parameters.Add(new System.Data.Odbc.OdbcParameter("year", System.Data.Odbc.OdbcType.Int, 0, "year"));
            // Both parses run outside the try, so a non-numeric year or envelope number throws to
            // the caller.
            param.Value = System.Int32.Parse(year);
            param = select.Parameters.Add(new System.Data.Odbc.OdbcParameter("envelopeNum", System.Data.Odbc.OdbcType.Int, 0, "envelopeNum"));
            param.Value = System.Int32.Parse(envId);
            this.odbcDataAdapter1 = new System.Data.Odbc.OdbcDataAdapter(select);
            DataSet ds = new DataSet();
            try
            {
                this.odbcDataAdapter1.Fill(ds, "Envelopes");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception filling data adapter: " + ex.Message);
                // A failed query gives the same empty result as no match, after showing the
                // message.
                return id;
            }//catch
            if (ds.Tables["Envelopes"].Rows.Count > 0)
            {
                // Only the first matching row is used if several share the year and envelope
                // number.
                DataRow row = ds.Tables["Envelopes"].Rows[0];
                id = row["pledgerId"].ToString();

            }

            return id;
        }

        public static IdConverter Converter
        {
            get
            {
                // The shared instance is created on first access and reused afterwards.
                if (_converter == null)
                {
                    _converter = new IdConverter();
                }
                return _converter;
            }
        }

    }

}
