/*
 * Lists pledge donations read over ODBC in a read-only grid, filtered by a date range and a year,
 * and lets the user delete one, view its donor, see totals or print the list. Every reload goes
 * through fillGrid, which clears paymentDS1, loads the two picker dates and _year into the select
 * command's positional parameters, and refills the set the grid reads through tableBindingSource.
 * The radio buttons and pickers choose the range; code that sets picker text detaches the
 * ValueChanged handlers first, so those handlers do not switch the selection to Custom. Totals
 * come from the nested CalcTotal, which walks the table's rows again each time a total is shown, a
 * row changes or the list is printed. Column widths are stretched so the grid fills its client
 * width.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Data.Odbc;

namespace Pledge
{
    /// <summary>
    /// Works on the rows of paymentDS1, which DonationsTable reaches through the grid's DataSource
    /// binding rather than through the field.
    /// </summary>
    public class ListPaymentsForm : System.Windows.Forms.Form
	{
        private System.Windows.Forms.Button closeBtn;
        /// <summary>
        /// Its SelectCommand takes three positional parameters, which fillGrid fills in order. Its
        /// DeleteCommand removes a row by the id taken from the row's Original version.
        /// </summary>
        private System.Data.Odbc.OdbcDataAdapter donationOdbcDataAdapter;
        private System.Data.Odbc.OdbcCommand odbcSelectCommand1;
        /// <summary>
        /// The constructor replaces the designer connection string with ConfigFile.DBConnect
        /// whenever that value is not null.
        /// </summary>
        private System.Data.Odbc.OdbcConnection odbcConnection1;
        private System.Windows.Forms.RadioButton yrDonRdBtn;
        private System.Windows.Forms.Button deleteBtn;
        private System.Data.Odbc.OdbcCommand odbcDelCommand1;
        private System.Windows.Forms.Button totalBtn;
        private System.Windows.Forms.RadioButton todayRdBtn;
        private System.Windows.Forms.Button donorBtn;
        private System.Windows.Forms.RadioButton specRdBtn;
        private System.Windows.Forms.DateTimePicker specDatePk;
        /// <summary>
        /// The data set the grid displays; fillGrid clears and refills it on every reload.
        /// </summary>
        private PaymentDS paymentDS1;
        private System.Windows.Forms.Button printBtn;
        private System.Drawing.Printing.PrintDocument printDocument1;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PrintDialog printDialog1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DateTimePicker toDateTimePicker;
        /// <summary>
        /// Flags the pickers when the from date is later than the to date; it only marks them and
        /// does not block a reload.
        /// </summary>
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Shows CalcTotal.Total and is rewritten after each fill and on every RowChanged event of
        /// the table.
        /// </summary>
        private System.Windows.Forms.TextBox totalTxtBx;
        private System.Windows.Forms.DataGridView donationsDataGrid;
        private System.Windows.Forms.BindingSource donationsDataSetBindingSource;
        private DonationsDataSet donationsDataSet;
        private System.Windows.Forms.BindingSource tableBindingSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn idDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn numberDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn amountDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn checkno;
        private System.Windows.Forms.DataGridViewTextBoxColumn dateDataGridViewTextBoxColumn;

        //Integer for the year to display payments.
        private int _year;
        /// <summary>
        /// Only stores the value; the grid keeps its rows until the next fillGrid call, which reads
        /// _year.
        /// </summary>
        public int Year{
            set{ _year=value;}
        }

        public ListPaymentsForm()
		{
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // This must run before fillGrid below, because that call opens the connection with
            // whatever string is set at that point.
            if(ConfigFile.DBConnect!=null)
                odbcConnection1.ConnectionString = ConfigFile.DBConnect; 

            Cursor currCursor = this.Cursor;
            string dateStr = DateTime.Now.ToShortDateString();
            // The handlers are detached while the text is set, because they set specRdBtn.Checked,
            // which would turn off the default Today selection.
            specDatePk.ValueChanged -= new EventHandler(specDatePk_ValueChanged);
            toDateTimePicker.ValueChanged -= new EventHandler(toDateTimePicker_ValueChanged);
            specDatePk.Text = dateStr;
            toDateTimePicker.Text = dateStr;
            specDatePk.ValueChanged += new EventHandler(specDatePk_ValueChanged);
            toDateTimePicker.ValueChanged += new EventHandler(toDateTimePicker_ValueChanged);
            // Convert.ToInt32 returns 0 for a null string and throws FormatException for
            // non-numeric text, so a bad config value stops construction here.
            _year = Convert.ToInt32(ConfigFile.Year);
            fillGrid();
            // Sums row header, column widths and borders to get the width the grid needs. With the
            // designer columns this is 40+170+40+40+50+70 = 410 plus the header, plus twice the
            // border width.
            int TableWidth = 0;
            // Calculate width of row header
            TableWidth += donationsDataGrid.RowHeadersWidth;
            foreach (DataGridViewColumn col in donationsDataGrid.Columns)
            {
                TableWidth += col.Width;
            }

            // Add the width of the borders of the table also
            int border = 0;
            switch (donationsDataGrid.BorderStyle)
            {

                case BorderStyle.Fixed3D:
                    border = SystemInformation.Border3DSize.Width;
                    break;
                case BorderStyle.FixedSingle:
                    border = SystemInformation.BorderSize.Width;
                    break;

            }
            TableWidth += (border * 2);
            // Adjust width of last column to avoid horizontal scrollbar.
            bool ScrollbarNeeded = false;
            // Example: a row height of 22 with 8 rows gives 9 × 22 = 198, plus a 17 pixel
            // horizontal scrollbar makes 215, which is more than the 213 pixel grid height, so
            // room for a vertical scrollbar is reserved.
            int numbRows = DonationsTable.Rows.Count+1; // add extra row so user can enter new donation.
            int TableHeight = donationsDataGrid.RowTemplate.Height * numbRows;
            TableHeight += SystemInformation.HorizontalScrollBarHeight;

           if (TableHeight > donationsDataGrid.Height)
               ScrollbarNeeded = true;

           if (ScrollbarNeeded)
                TableWidth += SystemInformation.VerticalScrollBarWidth;

            // Index 1 is the Name column, which takes up all of the spare width.
            int adjCol = 1;
            int presentWidth = donationsDataGrid.ClientSize.Width;

            // The column only grows: if the client area is narrower than the table, nothing is
            // shrunk and a horizontal scrollbar can appear.
            if (presentWidth > TableWidth)
            {
                // Example: a client width of 470 against a table width of 455 adds 15 pixels, so
                // the Name column goes from 170 to 185.
                int addWidth = presentWidth - TableWidth;
                DataGridViewColumn col = donationsDataGrid.Columns[adjCol];
                col.Width += addWidth;
            }

            // Add Row Changed Event Handler
            // The textbox total is recomputed on every row change, so it stays in step after
            // deletes.
            DonationsTable.RowChanged += new DataRowChangeEventHandler(rowChangeEventHandler);
            // Hooks the Validating event, so the handler runs before focus leaves the from picker.
            specDatePk.Validating+=new CancelEventHandler(specDatePk_Validated);
            this.Cursor = currCursor;
		}

        /// <summary>
        /// Builds the form and tries once more if construction throws NullReferenceException. When
        /// the flag DatagridExceptionDialog is "yes" the user is asked first, and answering No
        /// rethrows. Any other flag value retries silently.
        /// </summary>
        public static ListPaymentsForm Create()
        {
            ListPaymentsForm f = null;
            try
            {
                f = new ListPaymentsForm();
            }
            catch (NullReferenceException e)
            {
                string useDialog = ConfigFile.NamedFlags["DatagridExceptionDialog"];
                DialogResult dr;

                if (useDialog == "yes")
                {
                        dr = MessageBox.Show("NullReferenceException: Retry?","Exception",MessageBoxButtons.YesNo,MessageBoxIcon.Question);

                        if (dr == DialogResult.No)
                            throw e;
                }
                // This second attempt is outside the try, so a repeat failure propagates to the
                // caller.
                f = new ListPaymentsForm();
            }

            return f;
        }


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposing the container releases the components registered with it in
			// InitializeComponent, which are the error provider and the binding sources.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ListPaymentsForm));
            this.closeBtn = new System.Windows.Forms.Button();
            this.donationOdbcDataAdapter = new System.Data.Odbc.OdbcDataAdapter();
            this.odbcDelCommand1 = new System.Data.Odbc.OdbcCommand();
            this.odbcConnection1 = new System.Data.Odbc.OdbcConnection();
            this.odbcSelectCommand1 = new System.Data.Odbc.OdbcCommand();
            this.yrDonRdBtn = new System.Windows.Forms.RadioButton();
            this.todayRdBtn = new System.Windows.Forms.RadioButton();
            this.deleteBtn = new System.Windows.Forms.Button();
            this.totalBtn = new System.Windows.Forms.Button();
            this.donorBtn = new System.Windows.Forms.Button();
            this.specRdBtn = new System.Windows.Forms.RadioButton();
            this.specDatePk = new System.Windows.Forms.DateTimePicker();
            this.printBtn = new System.Windows.Forms.Button();
            this.printDocument1 = new System.Drawing.Printing.PrintDocument();
            this.printDialog1 = new System.Windows.Forms.PrintDialog();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.toDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.label3 = new System.Windows.Forms.Label();
            this.totalTxtBx = new System.Windows.Forms.TextBox();
            this.donationsDataGrid = new System.Windows.Forms.DataGridView();
            this.idDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.numberDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.amountDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.checkno = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dateDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tableBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.paymentDS1 = new Pledge.PaymentDS();
            this.donationsDataSet = new Pledge.DonationsDataSet();
            this.donationsDataSetBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.donationsDataGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.paymentDS1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.donationsDataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.donationsDataSetBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // closeBtn
            // 
            this.closeBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.closeBtn.Location = new System.Drawing.Point(490, 272);
            this.closeBtn.Name = "closeBtn";
            this.closeBtn.Size = new System.Drawing.Size(75, 23);
            this.closeBtn.TabIndex = 1;
            this.closeBtn.Text = "Close";
            this.closeBtn.Click += new System.EventHandler(this.closeBtn_Click);
            // 
            // donationOdbcDataAdapter
            // 
            this.donationOdbcDataAdapter.DeleteCommand = this.odbcDelCommand1;
            this.donationOdbcDataAdapter.SelectCommand = this.odbcSelectCommand1;
            // 
            // odbcDelCommand1
            // 
            this.odbcDelCommand1.CommandText = "DELETE FROM pledgedonations WHERE (id = ?)";
            this.odbcDelCommand1.Connection = this.odbcConnection1;
            this.odbcDelCommand1.Parameters.AddRange(new System.Data.Odbc.OdbcParameter[] {
            new System.Data.Odbc.OdbcParameter("id", System.Data.Odbc.OdbcType.Int, 0, System.Data.ParameterDirection.Input, false, ((byte)(0)), ((byte)(0)), "id", System.Data.DataRowVersion.Original, null)});
            // 
            // odbcConnection1
            // 
            this.odbcConnection1.ConnectionString = "STMT=;OPTION=3;DSN=quavania;UID=appuser;PASSWORD=<PASSWORD>;SOCKET=;DESC=MySQL ODBC " +
                "3.51 Driver DSN;DATABASE=quavania;SERVER=localhost;PORT=3306";
            // 
            // odbcSelectCommand1
            // 
            this.odbcSelectCommand1.CommandText = resources.GetString("odbcSelectCommand1.CommandText");
            this.odbcSelectCommand1.Connection = this.odbcConnection1;
            this.odbcSelectCommand1.Parameters.AddRange(new System.Data.Odbc.OdbcParameter[] {
            new System.Data.Odbc.OdbcParameter("Parameter1", System.Data.Odbc.OdbcType.DateTime, 10, System.Data.ParameterDirection.Input, false, ((byte)(0)), ((byte)(0)), "", System.Data.DataRowVersion.Current, "2008-1-1"),
            new System.Data.Odbc.OdbcParameter("Parameter2", System.Data.Odbc.OdbcType.DateTime, 10, System.Data.ParameterDirection.Input, false, ((byte)(0)), ((byte)(0)), "", System.Data.DataRowVersion.Current, "2008-12-31"),
            new System.Data.Odbc.OdbcParameter("Parameter3", System.Data.Odbc.OdbcType.Int, 4, System.Data.ParameterDirection.Input, false, ((byte)(0)), ((byte)(0)), "", System.Data.DataRowVersion.Current, "2008")});
            // 
            // yrDonRdBtn
            // 
            this.yrDonRdBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.yrDonRdBtn.Location = new System.Drawing.Point(8, 232);
            this.yrDonRdBtn.Name = "yrDonRdBtn";
            this.yrDonRdBtn.Size = new System.Drawing.Size(72, 24);
            this.yrDonRdBtn.TabIndex = 3;
            this.yrDonRdBtn.Text = "This Year";
            this.yrDonRdBtn.CheckedChanged += new System.EventHandler(this.yrDonRdBtn_CheckedChanged);
            // 
            // todayRdBtn
            // 
            this.todayRdBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.todayRdBtn.Checked = true;
            this.todayRdBtn.Location = new System.Drawing.Point(8, 256);
            this.todayRdBtn.Name = "todayRdBtn";
            this.todayRdBtn.Size = new System.Drawing.Size(64, 24);
            this.todayRdBtn.TabIndex = 4;
            this.todayRdBtn.TabStop = true;
            this.todayRdBtn.Text = "Today";
            this.todayRdBtn.CheckedChanged += new System.EventHandler(this.todayRdBtn_CheckedChanged);
            // 
            // deleteBtn
            // 
            this.deleteBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.deleteBtn.Location = new System.Drawing.Point(490, 24);
            this.deleteBtn.Name = "deleteBtn";
            this.deleteBtn.Size = new System.Drawing.Size(75, 23);
            this.deleteBtn.TabIndex = 5;
            this.deleteBtn.Text = "Delete";
            this.deleteBtn.Click += new System.EventHandler(this.deleteBtn_Click);
            // 
            // totalBtn
            // 
            this.totalBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.totalBtn.Location = new System.Drawing.Point(490, 120);
            this.totalBtn.Name = "totalBtn";
            this.totalBtn.Size = new System.Drawing.Size(75, 23);
            this.totalBtn.TabIndex = 6;
            this.totalBtn.Text = "Total";
            this.totalBtn.Click += new System.EventHandler(this.totalBtn_Click);
            // 
            // donorBtn
            // 
            this.donorBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.donorBtn.Location = new System.Drawing.Point(490, 72);
            this.donorBtn.Name = "donorBtn";
            this.donorBtn.Size = new System.Drawing.Size(75, 23);
            this.donorBtn.TabIndex = 7;
            this.donorBtn.Text = "View donor";
            this.donorBtn.Click += new System.EventHandler(this.donorBtn_Click);
            // 
            // specRdBtn
            // 
            this.specRdBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.specRdBtn.Location = new System.Drawing.Point(8, 280);
            this.specRdBtn.Name = "specRdBtn";
            this.specRdBtn.Size = new System.Drawing.Size(64, 24);
            this.specRdBtn.TabIndex = 8;
            this.specRdBtn.Text = "Custom";
            this.specRdBtn.CheckedChanged += new System.EventHandler(this.specRdBtn_CheckedChanged);
            // 
            // specDatePk
            // 
            this.specDatePk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.specDatePk.Location = new System.Drawing.Point(136, 240);
            this.specDatePk.Name = "specDatePk";
            this.specDatePk.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.specDatePk.Size = new System.Drawing.Size(192, 20);
            this.specDatePk.TabIndex = 9;
            this.specDatePk.ValueChanged += new System.EventHandler(this.specDatePk_ValueChanged);
            this.specDatePk.CloseUp += new System.EventHandler(this.specDatePk_CloseUp);
            this.specDatePk.Leave += new System.EventHandler(this.specDatePk_CloseUp);
            // 
            // printBtn
            // 
            this.printBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.printBtn.Location = new System.Drawing.Point(490, 168);
            this.printBtn.Name = "printBtn";
            this.printBtn.Size = new System.Drawing.Size(75, 23);
            this.printBtn.TabIndex = 10;
            this.printBtn.Text = "Print";
            this.printBtn.Click += new System.EventHandler(this.printBtn_Click);
            // 
            // printDocument1
            // 
            this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
            // 
            // printDialog1
            // 
            this.printDialog1.Document = this.printDocument1;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.Location = new System.Drawing.Point(88, 240);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(40, 23);
            this.label1.TabIndex = 11;
            this.label1.Text = "From:";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.Location = new System.Drawing.Point(88, 280);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(24, 16);
            this.label2.TabIndex = 12;
            this.label2.Text = "To:";
            // 
            // toDateTimePicker
            // 
            this.toDateTimePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.toDateTimePicker.Location = new System.Drawing.Point(136, 280);
            this.toDateTimePicker.Name = "toDateTimePicker";
            this.toDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.toDateTimePicker.Size = new System.Drawing.Size(192, 20);
            this.toDateTimePicker.TabIndex = 13;
            this.toDateTimePicker.ValueChanged += new System.EventHandler(this.toDateTimePicker_ValueChanged);
            this.toDateTimePicker.CloseUp += new System.EventHandler(this.toDateTimePicker_CloseUp);
            this.toDateTimePicker.Leave += new System.EventHandler(this.toDateTimePicker_CloseUp);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.Location = new System.Drawing.Point(402, 232);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(72, 23);
            this.label3.TabIndex = 14;
            this.label3.Text = "Total:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // totalTxtBx
            // 
            this.totalTxtBx.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.totalTxtBx.Location = new System.Drawing.Point(402, 256);
            this.totalTxtBx.Name = "totalTxtBx";
            this.totalTxtBx.Size = new System.Drawing.Size(72, 20);
            this.totalTxtBx.TabIndex = 15;
            // 
            // donationsDataGrid
            // 
            this.donationsDataGrid.AllowUserToAddRows = false;
            this.donationsDataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.donationsDataGrid.AutoGenerateColumns = false;
            this.donationsDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.donationsDataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.idDataGridViewTextBoxColumn,
            this.nameDataGridViewTextBoxColumn,
            this.numberDataGridViewTextBoxColumn,
            this.amountDataGridViewTextBoxColumn,
            this.checkno,
            this.dateDataGridViewTextBoxColumn});
            this.donationsDataGrid.DataSource = this.tableBindingSource;
            this.donationsDataGrid.Location = new System.Drawing.Point(13, 13);
            this.donationsDataGrid.Name = "donationsDataGrid";
            this.donationsDataGrid.ReadOnly = true;
            this.donationsDataGrid.Size = new System.Drawing.Size(461, 213);
            this.donationsDataGrid.TabIndex = 16;
            this.donationsDataGrid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.donationsDataGrid_CellFormatting);
            this.donationsDataGrid.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.donationsDataGrid_RowsAdded);
            this.donationsDataGrid.Resize += new System.EventHandler(this.donationsDataGrid_SizeChanged);
            // 
            // idDataGridViewTextBoxColumn
            // 
            this.idDataGridViewTextBoxColumn.DataPropertyName = "id";
            this.idDataGridViewTextBoxColumn.HeaderText = "ID";
            this.idDataGridViewTextBoxColumn.Name = "idDataGridViewTextBoxColumn";
            this.idDataGridViewTextBoxColumn.ReadOnly = true;
            this.idDataGridViewTextBoxColumn.ToolTipText = "ID of payment";
            this.idDataGridViewTextBoxColumn.Width = 40;
            // 
            // nameDataGridViewTextBoxColumn
            // 
            this.nameDataGridViewTextBoxColumn.DataPropertyName = "name";
            this.nameDataGridViewTextBoxColumn.HeaderText = "Name";
            this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            this.nameDataGridViewTextBoxColumn.ReadOnly = true;
            this.nameDataGridViewTextBoxColumn.ToolTipText = "Name of donor";
            this.nameDataGridViewTextBoxColumn.Width = 170;
            // 
            // numberDataGridViewTextBoxColumn
            // 
            this.numberDataGridViewTextBoxColumn.DataPropertyName = "number";
            this.numberDataGridViewTextBoxColumn.HeaderText = "Env.";
            this.numberDataGridViewTextBoxColumn.Name = "numberDataGridViewTextBoxColumn";
            this.numberDataGridViewTextBoxColumn.ReadOnly = true;
            this.numberDataGridViewTextBoxColumn.ToolTipText = "Number on envelope";
            this.numberDataGridViewTextBoxColumn.Width = 40;
            // 
            // amountDataGridViewTextBoxColumn
            // 
            this.amountDataGridViewTextBoxColumn.DataPropertyName = "amount";
            this.amountDataGridViewTextBoxColumn.HeaderText = "Amt.";
            this.amountDataGridViewTextBoxColumn.Name = "amountDataGridViewTextBoxColumn";
            this.amountDataGridViewTextBoxColumn.ReadOnly = true;
            this.amountDataGridViewTextBoxColumn.ToolTipText = "Amount of donation";
            this.amountDataGridViewTextBoxColumn.Width = 40;
            // 
            // checkno
            // 
            this.checkno.DataPropertyName = "checkno";
            this.checkno.HeaderText = "Check";
            this.checkno.Name = "checkno";
            this.checkno.ReadOnly = true;
            this.checkno.ToolTipText = "Number of check (-1 if cash)";
            this.checkno.Width = 50;
            // 
            // dateDataGridViewTextBoxColumn
            // 
            this.dateDataGridViewTextBoxColumn.DataPropertyName = "date";
            this.dateDataGridViewTextBoxColumn.HeaderText = "Date";
            this.dateDataGridViewTextBoxColumn.Name = "dateDataGridViewTextBoxColumn";
            this.dateDataGridViewTextBoxColumn.ReadOnly = true;
            this.dateDataGridViewTextBoxColumn.ToolTipText = "Date donation was entered";
            this.dateDataGridViewTextBoxColumn.Width = 70;
            // 
            // tableBindingSource
            // 
            this.tableBindingSource.DataMember = "Table";
            this.tableBindingSource.DataSource = this.paymentDS1;
            // 
            // paymentDS1
            // 
            this.paymentDS1.DataSetName = "PaymentDS";
            this.paymentDS1.Locale = new System.Globalization.CultureInfo("en-US");
            this.paymentDS1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // donationsDataSet
            // 
            this.donationsDataSet.DataSetName = "DonationsDataSet";
            this.donationsDataSet.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // donationsDataSetBindingSource
            // 
            this.donationsDataSetBindingSource.DataSource = this.donationsDataSet;
            this.donationsDataSetBindingSource.Position = 0;
            // 
            // ListPaymentsForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(578, 309);
            this.Controls.Add(this.donationsDataGrid);
            this.Controls.Add(this.totalTxtBx);
            this.Controls.Add(this.todayRdBtn);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.toDateTimePicker);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.printBtn);
            this.Controls.Add(this.specDatePk);
            this.Controls.Add(this.specRdBtn);
            this.Controls.Add(this.donorBtn);
            this.Controls.Add(this.totalBtn);
            this.Controls.Add(this.deleteBtn);
            this.Controls.Add(this.yrDonRdBtn);
            this.Controls.Add(this.closeBtn);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ListPaymentsForm";
            this.Text = "Donations";
            this.Load += new System.EventHandler(this.ListPaymentsForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.donationsDataGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.paymentDS1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.donationsDataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.donationsDataSetBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion


		private void closeBtn_Click(object sender, System.EventArgs e)
		{
            // Closing a form that was not shown modally disposes it.
            Close();
		}

		/// <summary>
		/// Runs for both check and uncheck, so the body acts only on the button that became
		/// checked.
		/// </summary>
		private void todayRdBtn_CheckedChanged(object sender, System.EventArgs e)
		{
			// Show donations received today
			if(todayRdBtn.Checked == true)
			{
				Cursor currCursor = this.Cursor;
                this.Cursor = Cursors.WaitCursor;
				// fillGrid clears the set again; this early clear also empties the grid before the
				// wait.
				paymentDS1.Clear();
                string dateStr = DateTime.Now.ToShortDateString();
                specDatePk.ValueChanged -= new EventHandler(specDatePk_ValueChanged);
                toDateTimePicker.ValueChanged -= new EventHandler(toDateTimePicker_ValueChanged);
                specDatePk.Text = dateStr;
                toDateTimePicker.Text = dateStr;
                specDatePk.ValueChanged += new EventHandler(specDatePk_ValueChanged);
                toDateTimePicker.ValueChanged += new EventHandler(toDateTimePicker_ValueChanged);

                fillGrid();
                this.Cursor = currCursor;
			}
		}

		private void yrDonRdBtn_CheckedChanged(object sender, System.EventArgs e)
		{
			// Show donations received this year.
			if(yrDonRdBtn.Checked == true)
			{
                int year;
                // If ConfigFile.Year does not parse, year stays 0 and the DateTime constructor
                // below throws ArgumentOutOfRangeException.
                int.TryParse(ConfigFile.Year, out year);
                DateTime dt = new DateTime(year,1,1);
                specDatePk.ValueChanged -= new EventHandler(specDatePk_ValueChanged);
                toDateTimePicker.ValueChanged -= new EventHandler(toDateTimePicker_ValueChanged);
                // Sets the range from 1 January to 31 December of the configured year; handlers
                // are detached so the selection stays on This Year.
                specDatePk.Text = dt.ToShortDateString();
                toDateTimePicker.Text = new DateTime(year, 12, 31).ToShortDateString();
                specDatePk.ValueChanged += new EventHandler(specDatePk_ValueChanged);
                toDateTimePicker.ValueChanged += new EventHandler(toDateTimePicker_ValueChanged);
                fillGrid();
			}
		}

		private void deleteBtn_Click(object sender, System.EventArgs e)
		{
            // Delete selected donation.
            int index = donationsDataGrid.CurrentRow == null ? -1 : donationsDataGrid.CurrentRow.Index;
            // A selected row takes precedence over the current row when choosing the index that
            // gates the delete.
            if (donationsDataGrid.SelectedRows.Count > 0)
                index = donationsDataGrid.SelectedRows[0].Index;

            if (index >= 0)
            {
                // The id itself comes from the currency manager's current item, not from the index
                // found above.
                CurrencyManager currManager = donationsDataGrid.BindingContext[donationsDataGrid.DataSource] as CurrencyManager;
                DataRowView row = currManager.Current as DataRowView;
                // The cast requires the id column to hold Int32 values.
                int id = (int)row.Row["id"];
                DialogResult dr = MessageBox.Show("Are you sure you want to delete donation #" + id.ToString() + "?", "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (dr == DialogResult.No)
                    return;

                row.Delete();
                // Update sends odbcDelCommand1 for the deleted row; AcceptChanges then removes it
                // from the set so it no longer appears as pending.
                donationOdbcDataAdapter.Update(paymentDS1);
                paymentDS1.AcceptChanges();
            }
            else
                MessageBox.Show("No row selected");

		}

		private void totalBtn_Click(object sender, System.EventArgs e)
		{
            CalcTotal ct = new CalcTotal(this.DonationsTable);
            // Counts every row in the table, cash and check alike.
            int total = this.DonationsTable.Rows.Count;
            MessageBox.Show("Total amount = " + ct.Total + "\nCheck total = " + ct.CheckTotal +
                "; (Number of checks = " + ct.NumChecks + ")\nCash total = " + ct.CashTotal +
                "; (Number of cash donations = " + ct.NumbCash + ")" +
                "\nNumber of donations = " + Convert.ToString(total), "Total");
		}

		/// <summary>
		/// Wired to the grid's Resize event and repeats the width fitting from the constructor, so
		/// the Name column keeps filling any new spare width.
		/// </summary>
		private void donationsDataGrid_SizeChanged(object sender, System.EventArgs e)
		{
			// Calculate the total width of the width of grid.
			// Calculate width of row header
			int TableWidth = 0;
			TableWidth += donationsDataGrid.RowHeadersWidth;
			// Add column widths
            foreach (DataGridViewColumn col in donationsDataGrid.Columns)
			{
				TableWidth += col.Width;
			}
			// Add the width of the borders of the table also
			int border = 0;
			switch (donationsDataGrid.BorderStyle)
			{

				case BorderStyle.Fixed3D:
					border = SystemInformation.Border3DSize.Width;
					break;
				case BorderStyle.FixedSingle:
					border = SystemInformation.BorderSize.Width;
					break;
			}

			TableWidth += (border * 2);
			// Adjust width of last column to avoid horizontal scrollbar.
			bool ScrollbarNeeded = false;
			int numbRows = DonationsTable.Rows.Count+1; // add extra row to allow user to enter new donations.
			int TableHeight = donationsDataGrid.RowTemplate.Height * numbRows;
			TableHeight += SystemInformation.HorizontalScrollBarHeight;
			if(TableHeight > donationsDataGrid.Height)
				ScrollbarNeeded = true;
			if(ScrollbarNeeded)
				TableWidth += SystemInformation.VerticalScrollBarWidth;

			int adjCol = 1; // we will adjust width of second column.
            int presentWidth = donationsDataGrid.ClientSize.Width;
			if(presentWidth > TableWidth)
			{
				int addWidth = presentWidth - TableWidth;
                DataGridViewColumn col = donationsDataGrid.Columns[adjCol];
				col.Width += addWidth;
			}
		}

		private void specRdBtn_CheckedChanged(object sender, System.EventArgs e)
		{
			if(specRdBtn.Checked == true)
			{
				// Specify date range
			}
		}

		/// <summary>
		/// Sets the error on the from picker when its date is later than the to date, and clears
		/// both errors otherwise; comparing .Date ignores the time part.
		/// </summary>
		private void specDatePk_ValueChanged(object sender, System.EventArgs e)
		{
            // Make sure valid date range
            if (specDatePk.Value.Date > toDateTimePicker.Value.Date)
            {
                errorProvider1.SetError(specDatePk, "Must be greater than from date.");
            }
            else
            {
                errorProvider1.SetError(toDateTimePicker, "");
                errorProvider1.SetError(specDatePk, "");
            }
			// When the picker raises this event the sender is always a DateTimePicker, so no
			// reload happens here. The grid reloads on CloseUp, when focus leaves a picker, or through
			// the radio buttons.
			if(!(sender is DateTimePicker))
				fillGrid();
			// Any value change made while the handler is attached, including one typed by the
			// user, selects Custom.
			specRdBtn.Checked = true;
		}

		private void toDateTimePicker_ValueChanged(object sender, System.EventArgs e)
		{
            // Make sure valid date range
            if (specDatePk.Value.Date > toDateTimePicker.Value.Date)
            {
                errorProvider1.SetError(toDateTimePicker, "Must be greater than from date.");
            }
            else
            {
                errorProvider1.SetError(toDateTimePicker, "");
                errorProvider1.SetError(specDatePk, "");
            }
			// Same rule as the from picker: a change raised by the picker itself does not reload
			// here.
			if(!(sender is DateTimePicker))
				fillGrid();
			specRdBtn.Checked = true;
		}
        /// <summary>
        /// Update the data in the donations table and
        /// display the result in the data grid.
        /// </summary>
        public void UpdateList()
        {
            // Update table block.
            fillGrid();
        }

		/// <summary>
		/// Unlike delete, only an explicitly selected row counts here; the current cell's row alone
		/// is not enough.
		/// </summary>
		private void donorBtn_Click(object sender, System.EventArgs e)
		{
            // This button displays info for the donor of the currently 
            // selected donation.
            // Once a row is selected, the donor form is made and filled with that donation's name.
            int index = -1; // index of the currently selected row in the donations table
            if (donationsDataGrid.SelectedRows.Count > 0)
                index = donationsDataGrid.SelectedRows[0].Index;
            if (index < 0)
            {
                MessageBox.Show("No donation record selected","Error",MessageBoxButtons.OK,MessageBoxIcon.Stop);
                return;
            }
            // Retrieve the name from the current selected row.
            DataRow row = ((DataRowView)donationsDataGrid.Rows[index].DataBoundItem).Row;
            // The cast requires a string; a row whose name is DBNull throws here.
            string donorsname = (string)row["name"];
            // Set the name on the donor form and fill it. 
            DonorForm df = new DonorForm();
            df.SetName(donorsname);
            df.ShowDialog();
            // ShowDialog does not dispose the form, so it is disposed here once the dialog
            // returns.
            df.Dispose();
        }

        private void printBtn_Click(object sender, System.EventArgs e)
        {
            CalcTotal calT = new CalcTotal(this.DonationsTable);
            string TotalStr = "Total: " + Convert.ToString(calT.Total);
            // A new printer object is made on each click with the current total as both title and
            // end note, so a print always reflects the rows shown at that moment.
            dataGridPrinter1 = new DataGridViewPrinter(donationsDataGrid, printDocument1, false, false, TotalStr, new Font("Tahoma", 18, FontStyle.Bold, GraphicsUnit.Point), Color.Black, true);
            dataGridPrinter1.EndNote = TotalStr;
            if (printDialog1.ShowDialog() == DialogResult.OK)
            {
                printDocument1.Print();
            }
        }

        /// <summary>
        /// Stays null until Print is clicked; the PrintPage handler relies on printBtn_Click having
        /// set it.
        /// </summary>
        private DataGridViewPrinter dataGridPrinter1 = null;

        private void printDocument1_PrintPage(object sender, PrintPageEventArgs e)
        {
            // The print document raises PrintPage again for as long as HasMorePages is set, so
            // paging continues until the printer reports no more rows.
            bool more = dataGridPrinter1.DrawDataGridView(e.Graphics);
            if (more == true)
            {
                e.HasMorePages = true;
            }
        }

        private void drawTopLabel(Graphics g)
        {
            int topMargin = printDocument1.DefaultPageSettings.Margins.Top;

        }
        /// <summary>
        /// Return the table of donations.
        /// </summary>
        private DataTable DonationsTable
        {
            get
            {
                DataTable dt;
                // Checks the three source kinds in order and takes the first table of a data set
                // rather than the named DataMember.
                if (donationsDataGrid.DataSource is DataSet)
                {
                    DataSet ds = donationsDataGrid.DataSource as DataSet;
                    dt = ds.Tables[0];
                }
                else if (donationsDataGrid.DataSource is System.Data.DataTable)
                    dt = donationsDataGrid.DataSource as DataTable;
                else if (donationsDataGrid.DataSource is System.Windows.Forms.BindingSource)
                {
                    // With the designer wiring this branch is the one taken: tableBindingSource
                    // wraps paymentDS1, so Tables[0] is its first table.
                    BindingSource bs = donationsDataGrid.DataSource as BindingSource;
                    DataSet ds = bs.DataSource as DataSet;
                    dt = ds.Tables[0];
                }
                else
                {
                    MessageBox.Show("DataSource not recognized");
                    // An unrecognized source shows a message and then throws, so callers such as
                    // CalcTotal never get a null table.
                    throw (new Exception("DataSource not recognized"));
                }
                return dt;
            }
        }
        /// <summary>
        /// This event handler is called when there is a row change on the table
        /// which should only occur when a new row is added or a row is deleted.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rowChangeEventHandler(object sender, DataRowChangeEventArgs e)
        {
            // calculate the sum.
            CalcTotal calT = new CalcTotal(this.DonationsTable);
            // Recomputes from all rows rather than adjusting by the changed row's amount.
            totalTxtBx.Text = calT.Total.ToString();
        }
        /// <summary>
        /// This event handler is called when someone attempts to validate the starting date.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void specDatePk_Validated(object sender, CancelEventArgs e)
        {
            if (specDatePk.Value > toDateTimePicker.Value)
            {
            }
        }

        /// <summary>
        /// Fill grid with the current data using the current dates and the current year.
        /// </summary>
        private void fillGrid()
        {
            // The wait cursor stays until the end of the method, even when the fill fails.
            Cursor currCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
 
            paymentDS1.Clear();
            // load parameters
            // The dates are passed as the current culture's short date strings. Parameter 3 is the
            // year held in _year.
            donationOdbcDataAdapter.SelectCommand.Parameters[0].Value = specDatePk.Value.ToShortDateString();
            // The parameters are positional, so their order must match the placeholders in the
            // select text: from date, to date, then year.
            donationOdbcDataAdapter.SelectCommand.Parameters[1].Value = toDateTimePicker.Value.ToShortDateString();
            donationOdbcDataAdapter.SelectCommand.Parameters[2].Value = _year;
            try
            {
                // Fill reopens and closes the connection itself, and the total below is computed
                // only when the fill succeeds.
                donationOdbcDataAdapter.Fill(paymentDS1);
                CalcTotal ct = new CalcTotal(this.DonationsTable);
                totalTxtBx.Text = ct.Total.ToString();

            }
            catch (Exception e)
            {
                // A failed fill leaves the set empty, since it was cleared before the query ran.
                MessageBox.Show("Exception filling payments grid: " + e.Message);
            }
            this.Cursor = currCursor;
        }

        private void ListPaymentsForm_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Also wired to the Leave event, so the grid reloads both when the calendar closes and
        /// when focus leaves the picker.
        /// </summary>
        private void specDatePk_CloseUp(object sender, System.EventArgs e)
        {
            fillGrid();
        }

        private void toDateTimePicker_CloseUp(object sender, System.EventArgs e)
        {
            fillGrid();
        }

        private void donationsDataGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Only string values are examined, so "-5" shows as cash while a value that is not a
            // string, or is not numeric, is shown unchanged.
            if (donationsDataGrid.Columns[e.ColumnIndex].Name.Equals("checkno"))
            {
                // Replace negative numbers with the word 'cash'
                int val;
                string valStr = e.Value as string;
                if (valStr != null && int.TryParse(valStr, out val) && val < 0)
                {

                    e.Value = "cash";
                }
            }
        }

        // Scroll so data grid shows the bottom rows- where the new pledges are entered.
        private void donationsDataGrid_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // With one row or none there is nothing to scroll, so the index is left alone.
            if (donationsDataGrid.Rows.Count > 1)
                donationsDataGrid.FirstDisplayedScrollingRowIndex = donationsDataGrid.Rows.Count - 1;
        }

        /// <summary>
        /// This class is used to calculate both cash and check total of pledges in the table.
        /// </summary>
        class CalcTotal
        {
            /// <summary>
            /// All counters start at zero and are set only by the constructor, so a table with no
            /// rows yields zero everywhere.
            /// </summary>
            private int _total;
            private int _checkTotal;
            private int _cashTotal;
            private int _numChecks;
            private int _numCash;
            // public properties
            public int Total { get { return _total; } }
            public int CheckTotal { get { return _checkTotal; } }
            public int CashTotal { get { return _cashTotal; } }
            public int NumChecks { get { return _numChecks; } }
            public int NumbCash { get { return _numCash; } }

            /// <summary>
            /// One pass over the rows adds each amount to the overall total and to either the cash
            /// or the check total. Example: amounts 20 with checkno "-1" and 30 with checkno "101"
            /// give Total 50, CashTotal 20 and CheckTotal 30.
            /// </summary>
            public CalcTotal(DataTable dt)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // get amount of donation.
                    int donAmount = (int)dr["amount"];
                    _total += donAmount;
                    // A null checkno or the exact string "-1" counts as cash; any other value,
                    // including other negative strings, counts as a check.
                    if ((dr.IsNull("checkno") == true) || ((string)dr["checkno"] == "-1"))
                    {
                        _cashTotal += donAmount;
                        _numCash++;
                    }
                    else
                    {
                        _checkTotal += donAmount;
                        _numChecks++;
                    }
                }
            }
        }

    }
}
