/*
 * Shows one pledger at a time and lets the user update that pledger's record. The constructor
 * fills the name combo box with the pledgers who have an envelope for the ConfigFile year.
 * Choosing a name, or calling SetName or SetId, fills dsDonor1 with that pledger's row, which is
 * bound to the text boxes, and fills donationsDS1 with the year's donations for the grid and the
 * total. Modify writes the weekly amount and qbname back through donorDataAdapter. Print creates a
 * PrinterClass, which PrintPage then calls page by page.
 */
namespace Pledge
{
    using System;
    using System.Data;
    using System.Data.Odbc;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Drawing.Printing;
    /// <summary>
    /// Shows a pledger's details and donations for the configured year.
    /// </summary>
    public class DonorForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox nameCmbBx;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox idTxtBx;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox amtTxtBx;
        /// <summary>
        /// Its select command is filled with the year and the pledger id, and its update command
        /// writes weeklyAmount and qbname. Both commands share odbcConnection1.
        /// </summary>
        private System.Data.Odbc.OdbcDataAdapter donorDataAdapter;
        private System.Data.Odbc.OdbcCommand odbcSelectCommand1;
        private System.Data.Odbc.OdbcConnection odbcConnection1;
        /// <summary>
        /// Holds the selected pledger's row in the table named "Table". The id, amount, envelope
        /// and qbname boxes are bound to its columns, so clearing or refilling it changes what they
        /// show.
        /// </summary>
        private dsDonor dsDonor1;
        private System.Windows.Forms.Button modAmtBtn;
        private System.Data.Odbc.OdbcCommand odbcUpdateCommand1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.DataGrid donationsDataGrid;
        /// <summary>
        /// Maps the source table "Table" onto the "pledgedonations" table, which is the one that
        /// the grid, fillGrid and TotalAmount all read.
        /// </summary>
        private System.Data.Odbc.OdbcDataAdapter donationsDataAdapter;
        private donationsDS donationsDS1;
        private System.Data.Odbc.OdbcCommand odbcSelectCommand2;
        private System.Data.Odbc.OdbcCommand odbcInsertCommand1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox totalTxtBx;
        private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox envNumTxtBx;
        private System.Windows.Forms.Button prnBtn;
        private System.Drawing.Printing.PrintDocument printDocument1;
        private System.Windows.Forms.PrintDialog printDialog1;
        private System.Windows.Forms.TextBox qbNameTxtBx;
        private System.Windows.Forms.Label label7;
        private System.Data.Odbc.OdbcCommand odbcInsertCmd;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Stays null until the first Print click creates it, and printDocument1_PrintPage reads
        /// it.
        /// </summary>
        private PrinterClass dataGridPrinter1 = null;
        /// <summary>
        /// The steps run in order: the designer builds the controls first, then the configured
        /// connection string replaces the designer's one, then the grid is bound, and the names are
        /// loaded last.
        /// </summary>
        public DonorForm()
        {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();
            // Keeps the designer's connection string when no configured one exists.
            if ( ConfigFile.DBConnect != null )
                this.odbcConnection1.ConnectionString = ConfigFile.DBConnect;
            // Setting DataMember makes the grid show the pledgedonations table directly instead of
            // a list of the dataset's tables.
            donationsDataGrid.DataMember = "pledgedonations";
            this.donationsDataGrid.DataSource = this.donationsDS1;

            // A separate connection for the name list; the reader's CloseConnection closes it once
            // the reader closes.
            OdbcConnection conn = new OdbcConnection(this.odbcConnection1.ConnectionString);
            //populate name combo box
            String year = ConfigFile.Year;
            // The query returns one row for each envelope row in the year. A pledger with two
            // envelopes for the same year is therefore listed twice.
            string cmd = @"SELECT envelopes.pledgerId, name
				FROM pledgers, envelopes
				WHERE envelopes.pledgerId = id AND envelopes.year = ?;";
            OdbcCommand rdrCmd = new OdbcCommand( cmd);
            rdrCmd.Connection = conn;
            // ODBC binds "?" markers by position, so this parameter fills the only marker whatever
            // its name.
            OdbcParameter parm = rdrCmd.Parameters.Add(new OdbcParameter( "year", OdbcType.Int,0,"year"));
            // The configured year must parse as an integer, or the form fails to construct.
            parm.Value = int.Parse( year);

            conn.Open();
            OdbcDataReader rdr = rdrCmd.ExecuteReader(CommandBehavior.CloseConnection);
            this.PopulateNames(rdr);
            rdr.Close();
            conn.Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DonorForm));
            this.nameCmbBx = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.idTxtBx = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.amtTxtBx = new System.Windows.Forms.TextBox();
            this.donorDataAdapter = new System.Data.Odbc.OdbcDataAdapter();
            this.odbcSelectCommand1 = new System.Data.Odbc.OdbcCommand();
            this.odbcConnection1 = new System.Data.Odbc.OdbcConnection();
            this.odbcUpdateCommand1 = new System.Data.Odbc.OdbcCommand();
            this.modAmtBtn = new System.Windows.Forms.Button();
            this.donationsDataGrid = new System.Windows.Forms.DataGrid();
            this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
            this.label4 = new System.Windows.Forms.Label();
            this.donationsDataAdapter = new System.Data.Odbc.OdbcDataAdapter();
            this.odbcInsertCommand1 = new System.Data.Odbc.OdbcCommand();
            this.odbcSelectCommand2 = new System.Data.Odbc.OdbcCommand();
            this.label5 = new System.Windows.Forms.Label();
            this.totalTxtBx = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.envNumTxtBx = new System.Windows.Forms.TextBox();
            this.prnBtn = new System.Windows.Forms.Button();
            this.printDocument1 = new System.Drawing.Printing.PrintDocument();
            this.printDialog1 = new System.Windows.Forms.PrintDialog();
            this.qbNameTxtBx = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.dsDonor1 = new dsDonor();
            this.donationsDS1 = new donationsDS();
            this.odbcInsertCmd = new System.Data.Odbc.OdbcCommand();
            ((System.ComponentModel.ISupportInitialize)(this.donationsDataGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsDonor1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.donationsDS1)).BeginInit();
            this.SuspendLayout();
            // 
            // nameCmbBx
            // 
            this.nameCmbBx.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nameCmbBx.Location = new System.Drawing.Point(56, 48);
            this.nameCmbBx.Name = "nameCmbBx";
            this.nameCmbBx.Size = new System.Drawing.Size(280, 21);
            this.nameCmbBx.TabIndex = 0;
            this.nameCmbBx.SelectedIndexChanged += new System.EventHandler(this.nameCmbBx_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 48);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(40, 23);
            this.label1.TabIndex = 1;
            this.label1.Text = "Name:";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(240, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(32, 23);
            this.label2.TabIndex = 2;
            this.label2.Text = "Id:";
            // 
            // idTxtBx
            // 
            this.idTxtBx.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.dsDonor1, "Table.id", true));
            this.idTxtBx.Location = new System.Drawing.Point(272, 16);
            this.idTxtBx.Name = "idTxtBx";
            this.idTxtBx.Size = new System.Drawing.Size(48, 20);
            this.idTxtBx.TabIndex = 3;
            this.idTxtBx.TextChanged += new System.EventHandler(this.idTxtBx_TextChanged);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(40, 88);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 32);
            this.label3.TabIndex = 4;
            this.label3.Text = "Weekly Amount:";
            // 
            // amtTxtBx
            // 
            this.amtTxtBx.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.dsDonor1, "Table.weeklyAmount", true));
            this.amtTxtBx.Location = new System.Drawing.Point(96, 88);
            this.amtTxtBx.Name = "amtTxtBx";
            this.amtTxtBx.Size = new System.Drawing.Size(120, 20);
            this.amtTxtBx.TabIndex = 5;
            // 
            // donorDataAdapter
            // 
            this.donorDataAdapter.InsertCommand = this.odbcInsertCmd;
            this.donorDataAdapter.SelectCommand = this.odbcSelectCommand1;
            this.donorDataAdapter.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
                                                                                                        new System.Data.Common.DataTableMapping("Table", "Table", new System.Data.Common.DataColumnMapping[0])});
            this.donorDataAdapter.UpdateCommand = this.odbcUpdateCommand1;
            // 
            // odbcSelectCommand1
            // 
            this.odbcSelectCommand1.CommandText = resources.GetString("odbcSelectCommand1.CommandText");
            this.odbcSelectCommand1.Connection = this.odbcConnection1;
            this.odbcSelectCommand1.Parameters.AddRange(new System.Data.Odbc.OdbcParameter[] {
                                                                                                  new System.Data.Odbc.OdbcParameter("year", System.Data.Odbc.OdbcType.Int, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "year", System.Data.DataRowVersion.Current, ""),
                                                                                                  new System.Data.Odbc.OdbcParameter("id", System.Data.Odbc.OdbcType.Int, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "id", System.Data.DataRowVersion.Current, "")});
            // 
            // odbcConnection1
            // 
            this.odbcConnection1.ConnectionString = "Dsn=localdbsource;database=quavania;option=0;pwd=PASSWORD_PLACEHOLDER;port=0;server=localhos" +
                "t;uid=root";
            // 
            // odbcUpdateCommand1
            // 
            this.odbcUpdateCommand1.CommandText = @"UPDATE    pledgers
SET              weeklyAmount = ?, qbname = ?
WHERE     (id = ?)";
            this.odbcUpdateCommand1.Connection = this.odbcConnection1;
            this.odbcUpdateCommand1.Parameters.AddRange(new System.Data.Odbc.OdbcParameter[] {
                                                                                                  new System.Data.Odbc.OdbcParameter("weeklyAmount", System.Data.Odbc.OdbcType.Int, 0, "weeklyAmount"),
                                                                                                  new System.Data.Odbc.OdbcParameter("qbname", System.Data.Odbc.OdbcType.NVarChar, 0, "qbname"),
																								  new System.Data.Odbc.OdbcParameter("Original_id", System.Data.Odbc.OdbcType.Int, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "id", System.Data.DataRowVersion.Original, null)});
            // 
            // modAmtBtn
            // 
            this.modAmtBtn.Location = new System.Drawing.Point(224, 88);
            this.modAmtBtn.Name = "modAmtBtn";
            this.modAmtBtn.Size = new System.Drawing.Size(75, 23);
            this.modAmtBtn.TabIndex = 6;
            this.modAmtBtn.Text = "Modify";
            this.modAmtBtn.Click += new System.EventHandler(this.modAmtBtn_Click);
            // 
            // donationsDataGrid
            // 
            this.donationsDataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.donationsDataGrid.DataMember = "";
            this.donationsDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.donationsDataGrid.Location = new System.Drawing.Point(16, 181);
            this.donationsDataGrid.Name = "donationsDataGrid";
            this.donationsDataGrid.Size = new System.Drawing.Size(316, 186);
            this.donationsDataGrid.TabIndex = 7;
            this.donationsDataGrid.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
                                                                                                           this.dataGridTableStyle1});
            this.donationsDataGrid.Navigate += new System.Windows.Forms.NavigateEventHandler(this.donationsDataGrid_Navigate);
            // 
            // dataGridTableStyle1
            // 
            this.dataGridTableStyle1.DataGrid = this.donationsDataGrid;
            this.dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(16, 154);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(56, 16);
            this.label4.TabIndex = 8;
            this.label4.Text = "Donations";
            // 
            // donationsDataAdapter
            // 
            this.donationsDataAdapter.InsertCommand = this.odbcInsertCommand1;
            this.donationsDataAdapter.SelectCommand = this.odbcSelectCommand2;
            this.donationsDataAdapter.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
                                                                                                            new System.Data.Common.DataTableMapping("Table", "pledgedonations", new System.Data.Common.DataColumnMapping[] {
                                                                                                                                                                                                                new System.Data.Common.DataColumnMapping("id", "id"),
                                                                                                                                                                                                                new System.Data.Common.DataColumnMapping("date", "date"),
                                                                                                                                                                                                                new System.Data.Common.DataColumnMapping("amount", "amount")})});
            this.donationsDataAdapter.RowUpdated += new System.Data.Odbc.OdbcRowUpdatedEventHandler(this.donationsDataAdapter_RowUpdated);
            // 
            // odbcInsertCommand1
            // 
            this.odbcInsertCommand1.CommandText = "INSERT INTO pledgedonations(`date`, amount, year) VALUES (?, ?, ?)";
            this.odbcInsertCommand1.Connection = this.odbcConnection1;
            this.odbcInsertCommand1.Parameters.AddRange(new System.Data.Odbc.OdbcParameter[] {
                                                                                                  new System.Data.Odbc.OdbcParameter("date", System.Data.Odbc.OdbcType.Date, 0, "date"),
                                                                                                  new System.Data.Odbc.OdbcParameter("amount", System.Data.Odbc.OdbcType.Int, 0, "amount"),
                                                                                                  new System.Data.Odbc.OdbcParameter("year", System.Data.Odbc.OdbcType.Int, 0, "year")});
            // 
            // odbcSelectCommand2
            // 
            this.odbcSelectCommand2.CommandText = "SELECT id, `date`, amount FROM pledgedonations WHERE (pledger = ?) AND (year = ?)" +
                "";
            this.odbcSelectCommand2.Connection = this.odbcConnection1;
            this.odbcSelectCommand2.Parameters.AddRange(new System.Data.Odbc.OdbcParameter[] {
                                                                                                  new System.Data.Odbc.OdbcParameter("pledger", System.Data.Odbc.OdbcType.Int, 0, "pledger"),
                                                                                                  new System.Data.Odbc.OdbcParameter("year", System.Data.Odbc.OdbcType.Int, 0, "year")});
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.Location = new System.Drawing.Point(104, 154);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(36, 16);
            this.label5.TabIndex = 9;
            this.label5.Text = "Total:";
            // 
            // totalTxtBx
            // 
            this.totalTxtBx.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.totalTxtBx.Location = new System.Drawing.Point(144, 154);
            this.totalTxtBx.Name = "totalTxtBx";
            this.totalTxtBx.Size = new System.Drawing.Size(72, 20);
            this.totalTxtBx.TabIndex = 10;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(16, 16);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(104, 16);
            this.label6.TabIndex = 11;
            this.label6.Text = "Envelope Number:";
            // 
            // envNumTxtBx
            // 
            this.envNumTxtBx.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.dsDonor1, "Table.envelopeNum", true));
            this.envNumTxtBx.Location = new System.Drawing.Point(120, 16);
            this.envNumTxtBx.Name = "envNumTxtBx";
            this.envNumTxtBx.Size = new System.Drawing.Size(56, 20);
            this.envNumTxtBx.TabIndex = 12;
            // 
            // prnBtn
            // 
            this.prnBtn.Location = new System.Drawing.Point(257, 154);
            this.prnBtn.Name = "prnBtn";
            this.prnBtn.Size = new System.Drawing.Size(75, 23);
            this.prnBtn.TabIndex = 13;
            this.prnBtn.Text = "Print";
            this.prnBtn.Click += new System.EventHandler(this.prnBtn_Click);
            // 
            // printDocument1
            // 
            this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
            // 
            // printDialog1
            // 
            this.printDialog1.Document = this.printDocument1;
            // 
            // qbNameTxtBx
            // 
            this.qbNameTxtBx.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.dsDonor1, "Table.qbname", true));
            this.qbNameTxtBx.Location = new System.Drawing.Point(67, 123);
            this.qbNameTxtBx.Name = "qbNameTxtBx";
            this.qbNameTxtBx.Size = new System.Drawing.Size(214, 20);
            this.qbNameTxtBx.TabIndex = 15;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(1, 122);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(74, 32);
            this.label7.TabIndex = 14;
            this.label7.Text = "Quickbooks \r\nName:";
            // 
            // dsDonor1
            // 
            this.dsDonor1.DataSetName = "dsDonor";
            this.dsDonor1.EnforceConstraints = false;
            this.dsDonor1.Locale = new System.Globalization.CultureInfo("en-US");
            this.dsDonor1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // donationsDS1
            // 
            this.donationsDS1.DataSetName = "donationsDS";
            this.donationsDS1.Locale = new System.Globalization.CultureInfo("en-US");
            this.donationsDS1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // odbcInsertCmd
            // 
            this.odbcInsertCmd.CommandText = @"INSERT INTO pledgers
                      (name)
VALUES     (?)";
            this.odbcInsertCmd.Connection = this.odbcConnection1;
            this.odbcInsertCmd.Parameters.AddRange(new System.Data.Odbc.OdbcParameter[] {
																							 new System.Data.Odbc.OdbcParameter("nameParm", System.Data.Odbc.OdbcType.NVarChar)});
            // 
            // DonorForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(344, 380);
            this.Controls.Add(this.qbNameTxtBx);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.prnBtn);
            this.Controls.Add(this.envNumTxtBx);
            this.Controls.Add(this.totalTxtBx);
            this.Controls.Add(this.amtTxtBx);
            this.Controls.Add(this.idTxtBx);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.donationsDataGrid);
            this.Controls.Add(this.modAmtBtn);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.nameCmbBx);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "DonorForm";
            this.Text = "Donor";
            // Loads the donations again once shown: Mono's DataGrid filled before then draws only
            // its first row.
            this.Shown += new System.EventHandler(this.idTxtBx_TextChanged);
            ((System.ComponentModel.ISupportInitialize)(this.donationsDataGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsDonor1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.donationsDS1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Reads column 0 as an int id and column 1 as a string name, so the query must return them
        /// in that order. The caller owns the reader and closes it afterwards.
        /// </summary>
        public void PopulateNames( OdbcDataReader dtReader)
        {
            try
            {
                while ( dtReader.Read() )
                {
                    int id = dtReader.GetInt32( 0);
                    // A null name makes GetString throw, which stops the list at that row.
                    string name = dtReader.GetString( 1);
                    this.nameCmbBx.Items.Add( new DonorItem( id, name));
                    // Set on each pass but only needs setting once; each item shows its name.
                    this.nameCmbBx.DisplayMember = "DisplayName";
                }
            }
            catch ( Exception ex)
            {
                // A read failure keeps the names already added and shows a message instead of
                // aborting the form.
                MessageBox.Show( "Exception populating names: " + ex.Message);
            }
        }
        /// <summary>
        /// Runs whenever the selection changes, including changes made by SetName and SetId.
        /// </summary>
        private void nameCmbBx_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            DonorItem selDi = (DonorItem)(this.nameCmbBx.SelectedItem);
            int id = selDi.Id;
            // Setting the id raises idTxtBx_TextChanged, which already reloads the grid before the
            // donor row is filled; the fillGrid call below loads it a second time.
            this.idTxtBx.Text = id.ToString();
            // Parameter lookup by name is case-insensitive, so "Id" and "Year" match the "id" and
            // "year" parameters.
            this.donorDataAdapter.SelectCommand.Parameters["Id"].Value = id;
            // The select command needs both the year and the id, so the donor row matches the same
            // year as the names list.
            this.donorDataAdapter.SelectCommand.Parameters["Year"].Value = int.Parse( ConfigFile.Year);
            // Fill appends rows, so without the Clear the previous pledger's row would stay bound
            // to the text boxes.
            this.dsDonor1.Clear();
            this.donorDataAdapter.Fill( this.dsDonor1);
            // Any exception from this fillGrid call is not caught here, unlike the one in
            // idTxtBx_TextChanged.
            if ( this.idTxtBx.Text != "" ) fillGrid( idTxtBx.Text);
        }
        /// <summary>
        /// Loads the donations for one pledger id and the configured year, then refreshes the
        /// total. Fill exceptions reach the caller, so the callers decide whether a bad id is
        /// silent.
        /// </summary>
        private void fillGrid( string donorId)
        {
            // The values are bound as text and the ODBC driver converts them to the Int
            // parameters.
            donationsDataAdapter.SelectCommand.Parameters["pledger"].Value = donorId;
            donationsDataAdapter.SelectCommand.Parameters["year"].Value = ConfigFile.Year;
            // Clears old donations so the grid and total hold only this pledger's rows for the
            // year.
            donationsDS1.Clear();
            donationsDataAdapter.Fill( donationsDS1);
            // Sums every row in the table, so it matches the grid only because Clear ran first;
            // with rows 20, 35 and 15 the box shows 70.
            totalTxtBx.Text = TotalAmount.ToString();
        }

        /// <summary>
        /// Adds up the amount column of every pledgedonations row. An empty table gives 0. fillGrid
        /// reads it for the total box, and prnBtn_Click reads it for the printed end note.
        /// </summary>
        private int TotalAmount
        {
            get
            {
                int total = 0;
                DataTable grid = this.donationsDS1.Tables["pledgedonations"];
                foreach ( DataRow row in grid.Rows)
                {
                    // Unboxes straight to int, so the column must be typed Int32; a null amount
                    // throws here.
                    total += (int)row["amount"];
                }
                return total;
            }
        }
        /// <summary>
        /// Pairs a pledger id with its name as one combo box item. The box shows the name through
        /// DisplayMember, and SetId and the selection handler read the id back.
        /// </summary>
        private class DonorItem
        {
            //private variables
            private int _id;
            private string _name;

            //constructor
            public DonorItem( int id, string name)
            {
                _id = id;
                _name = name;
            }

            //property
            public string DisplayName
            {
                get { return _name; }
            }

            //property
            public int Id
            {
                get { return _id; }
            }
        }

        /// <summary>
        /// Writes the typed weekly amount and qbname into the loaded pledger row, then saves only
        /// that change.
        /// </summary>
        private void modAmtBtn_Click(object sender, System.EventArgs e)
        {
            DataTable tb = this.dsDonor1.Tables["Table"];
            int id = 0;
            // Text that is not a number leaves id at 0.
            int.TryParse( this.idTxtBx.Text, out id);
            // Find needs a primary key on the table and returns null when no row has this id.
            DataRow row = tb.Rows.Find( id);
            // Drops everything after the first dot without rounding: "12.75" stores 12, and "12"
            // passes through unchanged.
            string integer = amtTxtBx.Text; //may contain fractional part
            int dotIndex = integer.IndexOf( '.');
            if ( dotIndex != -1)
                integer = integer.Substring( 0, dotIndex);
            // No donor loaded, an empty box or text that is not a whole number before the dot is
            // refused before the row is edited.
            int amtInt;
            if ( row == null || !int.TryParse( integer, out amtInt))
            {
                MessageBox.Show( "Select a donor and type the weekly amount");
                return;
            }
            // BeginEdit and EndEdit apply both column changes as one edit, so the row becomes
            // Modified and Update sends it.
            row.BeginEdit();
            row["weeklyAmount"] = amtInt;
            row["qbname"] = this.qbNameTxtBx.Text;
            row.EndEdit();
            // The update command binds the amount and name from the current row version and the id
            // from the original version, so the WHERE clause still matches after the edit.
            this.donorDataAdapter.Update( this.dsDonor1);
            // Marks the rows unchanged so a later Update does not send them again.
            this.dsDonor1.AcceptChanges();
        }
        /// <summary>
        /// Lets a caller pick a pledger by exact display name instead of by clicking.
        /// </summary>
        public void SetName( String name)
        {
            // Gives -1 when no name matches exactly, which clears the selection.
            int index = nameCmbBx.FindStringExact( name);
            nameCmbBx.SelectedIndex = index;
        }
        /// <summary>
        /// Sets the id box first, which already reloads the grid through TextChanged.
        /// Convert.ToInt32 then throws FormatException for non-numeric text.
        /// </summary>
        public void SetId( string idStr)
        {
            this.idTxtBx.Text = idStr;
            int id = Convert.ToInt32( idStr);
            // Selecting the item raises SelectedIndexChanged, which loads the donor row and
            // donations; with no matching id only the id box changes.
            foreach ( DonorItem di in this.nameCmbBx.Items)
            {
                // Stops at the first item with this id. A pledger listed twice is always selected
                // through its first entry.
                if ( id == di.Id)
                {
                    nameCmbBx.SelectedItem = di;
                    break;
                }
            }
        }
        /// <summary>
        /// Returns the bound envelope text exactly as shown, without parsing it.
        /// </summary>
        public string EnvelopeNumber
        {
            get
            {
                return envNumTxtBx.Text;
            }
        }
        private void idTxtBx_TextChanged(object sender, System.EventArgs e)
        {
            // Also runs whenever the bound id changes or the user types in the box, so partial or
            // non-numeric text must not throw; any failure leaves the previous grid and total.
            if ( idTxtBx.Text != "" ) try{ fillGrid( idTxtBx.Text);} catch ( System.Exception){}
        }

        private void donationsDataGrid_Navigate(object sender, System.Windows.Forms.NavigateEventArgs ne)
        {
        }

        private void donationsDataAdapter_RowUpdated(object sender, System.Data.Odbc.OdbcRowUpdatedEventArgs e)
        {
        }

        /// <summary>
        /// Builds the printer and its end note before the dialog opens. Nothing prints unless the
        /// dialog returns OK, and any printer chosen there applies because the dialog's Document is
        /// printDocument1.
        /// </summary>
        private void prnBtn_Click(object sender, System.EventArgs e)
        {
            // A fresh printer per click, so each print job starts from the first page and carries
            // the current total.
            this.dataGridPrinter1 = new PrinterClass( printDocument1, donationsDataGrid);
            this.dataGridPrinter1.EndNote = "Total: " + Convert.ToString( TotalAmount);
            if (printDialog1.ShowDialog() == DialogResult.OK) 
            {
                // Print raises PrintPage once for each page until HasMorePages stays false.
                printDocument1.Print();
            }
        }

        private void printDocument1_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            // Returns true while rows remain, which asks PrintDocument for another page.
            bool morePage = dataGridPrinter1.Print( e.Graphics);
            // HasMorePages starts false on each page, so setting it only when rows remain is what
            // ends the job.
            if (morePage) {
                e.HasMorePages = true;
            }
        }
    }
}
