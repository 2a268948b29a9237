/*
 * Defines the typed in-memory tables the forms bind to, and the ODBC adapters that fill and change
 * them. Each DataSet subclass builds its tables in its constructor through TableBuilder.Add, and
 * RowTable lets a table hand out rows of a chosen DataRow subclass with typed properties. The
 * adapters derive from TableAdapter, which turns a SQL string with ? markers and a list of values
 * into an OdbcCommand. Fill loads a table from a SELECT, and Execute runs an INSERT or UPDATE on a
 * connection it opens and closes around the call.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Odbc;

namespace Pledge
{
    /// <summary>
    /// A table whose rows are of type TRow, listed with foreach and taken by index.
    /// </summary>
    public class RowTable<TRow> : DataTable, IEnumerable where TRow : DataRow
    {
        public RowTable(string name) : base(name) { }

        public TRow this[int index] { get { return (TRow)Rows[index]; } }

        public IEnumerator GetEnumerator() { return Rows.GetEnumerator(); }

        /// <summary>
        /// GetRowType and NewRowFromBuilder together make NewRow and an adapter's Fill build TRow
        /// objects, which the typed indexer's cast relies on.
        /// </summary>
        protected override Type GetRowType() { return typeof(TRow); }

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            // TRow needs a public constructor taking a DataRowBuilder, as the row classes below
            // have; without one, Activator throws when the first row is made.
            return (DataRow)Activator.CreateInstance(typeof(TRow), builder);
        }
    }

    /// <summary>Builds the tables of the data sets below.</summary>
    internal class TableBuilder
    {
        /// <summary>Adds columns given as name, type pairs; the first one given is the key.</summary>
        internal static void Add(DataSet ds, DataTable table, bool keyed, params object[] columns)
        {
            // The columns array must alternate a name and a Type, so an odd count reads past the
            // array's end.
            for (int i = 0; i < columns.Length; i += 2)
                table.Columns.Add((string)columns[i], (Type)columns[i + 1]);
            // With a key set, an adapter's Fill updates a row whose key is already present instead
            // of adding a second one.
            if (keyed)
                table.PrimaryKey = new DataColumn[] { table.Columns[0] };
            ds.Tables.Add(table);
        }
    }

    /// <summary>The donor shown in the main window and the donations recorded for it.</summary>
    public class DataSet1 : DataSet
    {
        public DataSet1()
        {
            TableBuilder.Add(this, new DataTable("pledgers"), true,
                "id", typeof(int), "name", typeof(string), "weeklyAmount", typeof(int));
            TableBuilder.Add(this, new DataTable("pledgedonations"), false,
                "id", typeof(int), "date", typeof(DateTime), "amount", typeof(int),
                "pledger", typeof(int), "year", typeof(int), "checkno", typeof(int));
        }
    }

    public class DonationsDataSet : DataSet
    {
        public DonationsDataSet()
        {
            TableBuilder.Add(this, new DataTable("pledgedonations"), true, "id", typeof(int));
        }
    }

    /// <summary>
    /// The donor DonorForm shows. weeklyAmount is held as text: under Mono a text box bound to an
    /// int column that holds NULL fails validation, and the form could then not be closed.
    /// </summary>
    public class dsDonor : DataSet
    {
        public dsDonor()
        {
            TableBuilder.Add(this, new DataTable("Table"), true, "id", typeof(int),
                "envelopeNum", typeof(int), "weeklyAmount", typeof(string), "qbname", typeof(string));
        }
    }

    public class donationsDS : DataSet
    {
        public donationsDS()
        {
            TableBuilder.Add(this, new DataTable("pledgedonations"), false,
                "id", typeof(int), "date", typeof(DateTime), "amount", typeof(int));
        }
    }

    public class PaymentDS : DataSet
    {
        public PaymentDS()
        {
            TableBuilder.Add(this, new DataTable("Table"), false, "id", typeof(int),
                "name", typeof(string), "number", typeof(int), "amount", typeof(int),
                "checkno", typeof(string), "date", typeof(DateTime));
        }
    }

    /// <summary>The years that have envelopes.</summary>
    public class yearsDataSet : DataSet
    {
        public class envelopesRow : DataRow
        {
            public envelopesRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// A direct cast, so reading a row whose year is NULL throws.
            /// </summary>
            public int year { get { return (int)this["year"]; } }
        }

        public yearsDataSet()
        {
            TableBuilder.Add(this, new RowTable<envelopesRow>("envelopes"), false, "year", typeof(int));
        }

        public RowTable<envelopesRow> envelopes
        {
            get { return (RowTable<envelopesRow>)Tables["envelopes"]; }
        }
    }

    /// <summary>Donors and the envelope each holds in a year.</summary>
    public class donorEnvDataSet : DataSet
    {
        public class pledgersRow : DataRow
        {
            public pledgersRow(DataRowBuilder builder) : base(builder) { }
            public int id { get { return (int)this["id"]; } }
            /// <summary>
            /// The as operator gives null for a DBNull value, while the int properties above throw
            /// on one.
            /// </summary>
            public string qbname { get { return this["qbname"] as string; } }
        }

        public class envelopesRow : DataRow
        {
            public envelopesRow(DataRowBuilder builder) : base(builder) { }
            public int pledgerId { get { return (int)this["pledgerId"]; } }
            public int envelopeNum { get { return (int)this["envelopeNum"]; } }
        }

        public donorEnvDataSet()
        {
            TableBuilder.Add(this, new RowTable<pledgersRow>("pledgers"), true,
                "id", typeof(int), "name", typeof(string), "qbname", typeof(string));
            TableBuilder.Add(this, new RowTable<envelopesRow>("envelopes"), false,
                "pledgerId", typeof(int), "envelopeNum", typeof(int), "year", typeof(int));
        }

        public RowTable<pledgersRow> pledgers
        {
            get { return (RowTable<pledgersRow>)Tables["pledgers"]; }
        }

        public RowTable<envelopesRow> envelopes
        {
            get { return (RowTable<envelopesRow>)Tables["envelopes"]; }
        }
    }

    /// <summary>Fills a table from one SELECT with parameters, clearing it first if asked.</summary>
    public class TableAdapter : System.ComponentModel.Component
    {
        private OdbcConnection _connection = new OdbcConnection();
        private bool _clearBeforeFill = true;

        public OdbcConnection Connection
        {
            get { return _connection; }
            set { _connection = value; }
        }

        public bool ClearBeforeFill
        {
            get { return _clearBeforeFill; }
            set { _clearBeforeFill = value; }
        }

        protected int Fill(DataTable table, string sql, params object[] values)
        {
            // When ClearBeforeFill is false, the new rows are added to those already held, or
            // merged by key where the table has one.
            if (_clearBeforeFill)
                table.Clear();
            // OdbcDataAdapter opens a closed connection for the fill and closes it again; the
            // result is the number of rows added or refreshed.
            return new OdbcDataAdapter(Command(sql, values)).Fill(table);
        }

        protected int Execute(string sql, params object[] values)
        {
            OdbcCommand command = Command(sql, values);
            // Opened here because ExecuteNonQuery, unlike the adapter, needs an open connection;
            // finally closes it even when the statement throws.
            _connection.Open();
            try
            {
                return command.ExecuteNonQuery();
            }
            finally
            {
                _connection.Close();
            }
        }

        private OdbcCommand Command(string sql, object[] values)
        {
            OdbcCommand command = new OdbcCommand(sql, _connection);
            // ODBC binds ? markers by position, so the values must come in the same order as the
            // markers. Every value is sent as an Int, which is all these statements pass.
            foreach (object value in values)
                command.Parameters.Add("", OdbcType.Int).Value = value;
            return command;
        }
    }
}

namespace Pledge.yearsDataSetTableAdapters
{
    public class envelopesTableAdapter : TableAdapter
    {
        public int Fill(DataTable table)
        {
            // DISTINCT gives each year once, in ascending order, since yearsDataSet's envelopes
            // table has no key to merge duplicates.
            return Fill(table, "SELECT DISTINCT year FROM envelopes ORDER BY year");
        }
    }
}

namespace Pledge.donorEnvDataSetTableAdapters
{
    public class pledgersTableAdapter : TableAdapter
    {
        public int Fill(DataTable table)
        {
            return Fill(table, "SELECT id, name, qbname FROM pledgers ORDER BY name");
        }
    }

    public class envelopesTableAdapter : TableAdapter
    {
        public int FillByYear(DataTable table, int year)
        {
            return Fill(table, "SELECT pledgerId, envelopeNum, year FROM envelopes WHERE year = ?", year);
        }

        public int Insert1(int pledgerId, int envelopeNum, int year)
        {
            return Execute("INSERT INTO envelopes (pledgerId, envelopeNum, year) VALUES (?, ?, ?)",
                pledgerId, envelopeNum, year);
        }

        public int Update1(int envelopeNum, int pledgerId, int year)
        {
            // The arguments run envelopeNum, pledgerId, year to match the SET marker and then the
            // two WHERE markers. The result is the count of matched rows, which is 0 when no row
            // matches.
            return Execute("UPDATE envelopes SET envelopeNum = ? WHERE pledgerId = ? AND year = ?",
                envelopeNum, pledgerId, year);
        }
    }
}
