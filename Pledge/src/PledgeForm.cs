/*
 * Records donations against envelope numbers. The envelope text is converted to a donor id, Show
 * loads that one donor from pledgers into dataSet11, and Record inserts a pledgedonations row
 * through makeDonationsDataAdapter. The database id of each insert comes back through the
 * RowUpdated handler into _lastRecordedId, which drives the Repeat state, undo and the status
 * text. The constructor opens a payments list window and a currency display window beside this
 * form, and other handlers keep them in step with it; _cdForm becomes null once the display
 * closes. The amount comes from one checked box or from the typed text, and the handlers keep only
 * one of the two active.
 */
namespace Pledge
{
	using System;
	using System.Drawing;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Text;
	using System.Data;
	using System.Data.Odbc;
	using System.Threading;
	using System.IO;
	using System.Globalization;

	/// <summary>
	/// Implementing IPledgeForm lets other code start a recording through SetDonation, which runs
	/// the same path as the Record button.
	/// </summary>
	public class PledgeForm : System.Windows.Forms.Form, PledgeFormIntf.IPledgeForm
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button showBtn;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox idTxtBx;
		/// <summary>
		/// Shared by every designer-built command; the constructor replaces its connection string
		/// with ConfigFile.DBConnect when that is set.
		/// </summary>
		private System.Data.Odbc.OdbcConnection odbcConnection1;
		private System.Data.Odbc.OdbcCommand odbcInsertCommand1;
		/// <summary>
		/// Its pledgers table holds at most the one donor loaded by Show. New donation rows wait in
		/// its pledgedonations table until the adapter sends them.
		/// </summary>
		private DataSet1 dataSet11;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox amountTxtBx;
		private System.Data.Odbc.OdbcCommand odbcDeleteCommand1;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem recDonMenuItem;
		private System.Data.Odbc.OdbcCommand odbcUpdateCommand1;
		private System.Windows.Forms.MenuItem actionMenuItem;
		private System.Windows.Forms.MenuItem donorsMenuItem;
		private System.Windows.Forms.MenuItem listDonorsMenuItem;
		private System.Windows.Forms.MenuItem paymentsMenuItem;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.DateTimePicker donationDatePicker;
		private System.Windows.Forms.MenuItem listPayMnItm;
		/// <summary>
		/// Fills pledgers for one id and writes weeklyAmount changes back through an update command
		/// keyed on the row's original id.
		/// </summary>
		private System.Data.Odbc.OdbcDataAdapter selWithIdDataAdapter;
		private System.Data.Odbc.OdbcCommand selWithIdCommand;
		/// <summary>
		/// Inserts donation rows from dataSet11 and deletes them from donationsDataSet1; its select
		/// command reads every donation row.
		/// </summary>
		private System.Data.Odbc.OdbcDataAdapter makeDonationsDataAdapter;
		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.Button recordBtn;
		private System.Windows.Forms.MenuItem showDonorMnItm;
		private System.Windows.Forms.MenuItem SetWkAmtMenuItem;
		/// <summary>
		/// Used only by undo, which reloads all donations into it so one row can be found and
		/// deleted by key.
		/// </summary>
		private DonationsDataSet donationsDataSet1;
		private System.Windows.Forms.MenuItem unRecMenItm;
		private System.Data.Odbc.OdbcCommand odbcSelectCommand1;
		private System.Data.Odbc.OdbcCommand odbcInsertCommand2;
		private System.Data.Odbc.OdbcCommand odbcDeleteCommand2;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Id of the donation inserted most recently, set during the adapter update. Show and undo
		/// reset it to 0, which means there is nothing to repeat or undo.
		/// </summary>
		private int _lastRecordedId;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.MenuItem helpMnItm;
		private System.Windows.Forms.MenuItem aboutMnItm;
		private System.Windows.Forms.MenuItem hHelpMnItm;
		private System.Windows.Forms.HelpProvider helpProvider1;
		private System.Windows.Forms.Timer statusMessageTimer;
		private System.Windows.Forms.Label nameLbl;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem exitMenItm;
		private bool _pledgerAmt;
		/// <summary>
		/// The payments list window; it is refreshed with UpdateList after each recording, undo and
		/// year change.
		/// </summary>
		private ListPaymentsForm _lpForm;
		private System.Windows.Forms.Label yearLbl;
		private System.Windows.Forms.MenuItem yrMnItm;
		/// <summary>
		/// Year written into each new donation row; it is set through the Year property so the
		/// label stays in step.
		/// </summary>
		private int _year;
		private System.Windows.Forms.Timer currencyDisplayDelayTimer;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem setVolumeMenuItem;
		private System.Windows.Forms.MenuItem QBMenuItem;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.CheckedListBox amtChkListBx;
		private System.Windows.Forms.MenuItem setEnvelopeMenuItem;
		private System.Windows.Forms.MenuItem newDonorMenuItem;
		private System.Windows.Forms.MenuItem setDatabaseMenuItem;
		/// <summary>
		/// The currency display window, or null once it has closed, as set by its FormClosing
		/// handler.
		/// </summary>
		private CurrencyImageDisplay.DisplayForm _cdForm;		

		
		/// <summary>
		/// True from the first edit of the id box until Show succeeds; it decides whether Enter in
		/// the id box shows a donor or repeats a recording.
		/// </summary>
		private bool _enteringId;
		/// <summary>
		/// Text that the status timer writes once it fires; each amount edit sets it.
		/// </summary>
		private string _message;


		// named amounts
		//
		private Dictionary<int, int> _amtChkMap;


		 /// <summary>
		 /// Builds the controls, applies the configured connection string and year, then opens the
		 /// two companion windows. The list window has to be shown before the display is placed,
		 /// because the display's Top is taken from the list's Bottom.
		 /// </summary>
		 public PledgeForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Reset right after the designer code runs and before any other work.
			FixFPU.ResetFPU();

			// With no configured string the connection keeps the one set by the designer code.
			if(ConfigFile.DBConnect != null)
				odbcConnection1.ConnectionString = ConfigFile.DBConnect;

			// Going through the Year property also sets the label text and colour before the form
			// is first shown.
			Year = Convert.ToInt16(ConfigFile.Year);


			// Left and Top only take effect with a manual start position; this form opens at
			// 10,10.
			StartPosition = FormStartPosition.Manual;
			Left = 10;
			Top = 10;
			_lpForm = ListPaymentsForm.Create();
			_lpForm.StartPosition = FormStartPosition.Manual;
			// Right is this form's right edge, so the list window sits against it at the same
			// height.
			_lpForm.Left = Right;
			_lpForm.Top = Top;
			_lpForm.Show();
			_cdForm = new CurrencyImageDisplay.DisplayForm(this);
			_cdForm.StartPosition = FormStartPosition.Manual;
			// The display sits under the list window and shares its left edge.
			_cdForm.Top = _lpForm.Bottom;
			_cdForm.Left = Right;
			_cdForm.Show();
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PledgeForm));
			this.idTxtBx = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.showBtn = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.odbcConnection1 = new System.Data.Odbc.OdbcConnection();
			this.selWithIdDataAdapter = new System.Data.Odbc.OdbcDataAdapter();
			this.odbcDeleteCommand1 = new System.Data.Odbc.OdbcCommand();
			this.odbcInsertCommand1 = new System.Data.Odbc.OdbcCommand();
			this.selWithIdCommand = new System.Data.Odbc.OdbcCommand();
			this.odbcUpdateCommand1 = new System.Data.Odbc.OdbcCommand();
			this.label3 = new System.Windows.Forms.Label();
			this.amountTxtBx = new System.Windows.Forms.TextBox();
			this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
			this.actionMenuItem = new System.Windows.Forms.MenuItem();
			this.recDonMenuItem = new System.Windows.Forms.MenuItem();
			this.unRecMenItm = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.setVolumeMenuItem = new System.Windows.Forms.MenuItem();
			this.setDatabaseMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.exitMenItm = new System.Windows.Forms.MenuItem();
			this.donorsMenuItem = new System.Windows.Forms.MenuItem();
			this.listDonorsMenuItem = new System.Windows.Forms.MenuItem();
			this.showDonorMnItm = new System.Windows.Forms.MenuItem();
			this.SetWkAmtMenuItem = new System.Windows.Forms.MenuItem();
			this.setEnvelopeMenuItem = new System.Windows.Forms.MenuItem();
			this.newDonorMenuItem = new System.Windows.Forms.MenuItem();
			this.paymentsMenuItem = new System.Windows.Forms.MenuItem();
			this.listPayMnItm = new System.Windows.Forms.MenuItem();
			this.yrMnItm = new System.Windows.Forms.MenuItem();
			this.QBMenuItem = new System.Windows.Forms.MenuItem();
			this.helpMnItm = new System.Windows.Forms.MenuItem();
			this.aboutMnItm = new System.Windows.Forms.MenuItem();
			this.hHelpMnItm = new System.Windows.Forms.MenuItem();
			this.makeDonationsDataAdapter = new System.Data.Odbc.OdbcDataAdapter();
			this.odbcDeleteCommand2 = new System.Data.Odbc.OdbcCommand();
			this.odbcInsertCommand2 = new System.Data.Odbc.OdbcCommand();
			this.odbcSelectCommand1 = new System.Data.Odbc.OdbcCommand();
			this.label4 = new System.Windows.Forms.Label();
			this.donationDatePicker = new System.Windows.Forms.DateTimePicker();
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.recordBtn = new System.Windows.Forms.Button();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.statusMessageTimer = new System.Windows.Forms.Timer(this.components);
			this.nameLbl = new System.Windows.Forms.Label();
			this.dataSet11 = new Pledge.DataSet1();
			this.yearLbl = new System.Windows.Forms.Label();
			this.currencyDisplayDelayTimer = new System.Windows.Forms.Timer(this.components);
			this.label5 = new System.Windows.Forms.Label();
			this.amtChkListBx = new System.Windows.Forms.CheckedListBox();
			this.donationsDataSet1 = new Pledge.DonationsDataSet();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet11)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.donationsDataSet1)).BeginInit();
			this.SuspendLayout();
			// 
			// idTxtBx
			// 
			this.idTxtBx.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.idTxtBx.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.idTxtBx.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.idTxtBx.ForeColor = System.Drawing.Color.Red;
			this.idTxtBx.Location = new System.Drawing.Point(241, 20);
			this.idTxtBx.Name = "idTxtBx";
			this.idTxtBx.Size = new System.Drawing.Size(71, 20);
			this.idTxtBx.TabIndex = 0;
			this.idTxtBx.TextChanged += new System.EventHandler(this.idTxtBx_TextChanged);
			this.idTxtBx.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.idTxtBx_KeyPress);
			this.idTxtBx.Enter += new System.EventHandler(this.idTxtBx_Enter);
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label1.CausesValidation = false;
			this.label1.ForeColor = System.Drawing.Color.Red;
			this.label1.Location = new System.Drawing.Point(232, 4);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(97, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Envelope Number";
			// 
			// showBtn
			// 
			this.showBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.showBtn.BackColor = System.Drawing.Color.Lime;
			this.showBtn.Location = new System.Drawing.Point(249, 44);
			this.showBtn.Name = "showBtn";
			this.showBtn.Size = new System.Drawing.Size(56, 23);
			this.showBtn.TabIndex = 2;
			this.showBtn.TabStop = false;
			this.showBtn.Text = "Show";
			this.showBtn.UseVisualStyleBackColor = false;
			this.showBtn.Click += new System.EventHandler(this.showBtn_Click);
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label2.Font = new System.Drawing.Font("Georgia", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.Location = new System.Drawing.Point(16, 302);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(56, 22);
			this.label2.TabIndex = 4;
			this.label2.Text = "Name";
			// 
			// odbcConnection1
			// 
			this.odbcConnection1.ConnectionString = "STMT=;OPTION=3;DSN=quavania;UID=pledgeuser;PASSWORD=<password>;SOCKET=;DESC=MySQL ODBC 3" +
				".51 Driver DSN;DATABASE=quavania;SERVER=localhost;PORT=3306";
			// 
			// selWithIdDataAdapter
			// 
			this.selWithIdDataAdapter.DeleteCommand = this.odbcDeleteCommand1;
			this.selWithIdDataAdapter.InsertCommand = this.odbcInsertCommand1;
			this.selWithIdDataAdapter.SelectCommand = this.selWithIdCommand;
			this.selWithIdDataAdapter.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
																											new System.Data.Common.DataTableMapping("Table", "pledgers", new System.Data.Common.DataColumnMapping[] {
																																																						new System.Data.Common.DataColumnMapping("id", "id"),
																																																						new System.Data.Common.DataColumnMapping("name", "name"),
																																																						new System.Data.Common.DataColumnMapping("weeklyAmount", "weeklyAmount")})});
			this.selWithIdDataAdapter.UpdateCommand = this.odbcUpdateCommand1;
			// 
			// odbcInsertCommand1
			// 
			this.odbcInsertCommand1.CommandText = "INSERT INTO pledgers(id, name, weeklyAmount) VALUES (?, ?, ?)";
			this.odbcInsertCommand1.Connection = this.odbcConnection1;
			this.odbcInsertCommand1.Parameters.AddRange(new System.Data.Odbc.OdbcParameter[] {
																								 new System.Data.Odbc.OdbcParameter("id", System.Data.Odbc.OdbcType.Int, 0, "id"),
																								 new System.Data.Odbc.OdbcParameter("name", System.Data.Odbc.OdbcType.VarChar, 100, "name"),
																								 new System.Data.Odbc.OdbcParameter("weeklyAmount", System.Data.Odbc.OdbcType.Decimal, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "weeklyAmount", System.Data.DataRowVersion.Current, null)});
			// 
			// selWithIdCommand
			// 
			this.selWithIdCommand.CommandText = "SELECT id, name, weeklyAmount FROM pledgers WHERE (id = ?)";
			this.selWithIdCommand.Connection = this.odbcConnection1;
			this.selWithIdCommand.Parameters.AddRange(new System.Data.Odbc.OdbcParameter[] {
																								new System.Data.Odbc.OdbcParameter("id", System.Data.Odbc.OdbcType.Int, 0, "id")});
			// 
			// odbcUpdateCommand1
			// 
			this.odbcUpdateCommand1.CommandText = "UPDATE pledgers SET weeklyAmount = ? WHERE (id = ?)";
			this.odbcUpdateCommand1.Connection = this.odbcConnection1;
			this.odbcUpdateCommand1.Parameters.AddRange(new System.Data.Odbc.OdbcParameter[] {
																								  new System.Data.Odbc.OdbcParameter("weeklyAmount", System.Data.Odbc.OdbcType.Int, 0, "weeklyAmount"),
																								  new System.Data.Odbc.OdbcParameter("Original_id", System.Data.Odbc.OdbcType.Int, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "id", System.Data.DataRowVersion.Original, null)});
			// 
			// label3
			// 
			this.label3.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.label3.Font = new System.Drawing.Font("Georgia", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.Location = new System.Drawing.Point(66, 270);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(71, 24);
			this.label3.TabIndex = 5;
			this.label3.Text = "Other  $";
			// 
			// amountTxtBx
			// 
			this.amountTxtBx.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.amountTxtBx.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.amountTxtBx.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.amountTxtBx.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.amountTxtBx.Location = new System.Drawing.Point(137, 264);
			this.amountTxtBx.Name = "amountTxtBx";
			this.amountTxtBx.Size = new System.Drawing.Size(95, 29);
			this.amountTxtBx.TabIndex = 1;
			this.amountTxtBx.TextChanged += new System.EventHandler(this.amountTxtBx_TextChanged);
			this.amountTxtBx.KeyDown += new System.Windows.Forms.KeyEventHandler(this.amountTxtBx_KeyDown);
			this.amountTxtBx.Leave += new System.EventHandler(this.amountTxtBx_Leave);
			this.amountTxtBx.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.amountTxtBx_KeyPress);
			this.amountTxtBx.Enter += new System.EventHandler(this.amountTxtBx_Enter);
			this.amountTxtBx.Validating += new System.ComponentModel.CancelEventHandler(this.amountTxtBx_Validating);
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.actionMenuItem,
																					  this.donorsMenuItem,
																					  this.paymentsMenuItem,
																					  this.helpMnItm});
			// 
			// actionMenuItem
			// 
			this.actionMenuItem.Index = 0;
			this.actionMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.recDonMenuItem,
																						   this.unRecMenItm,
																						   this.menuItem3,
																						   this.setVolumeMenuItem,
																						   this.setDatabaseMenuItem,
																						   this.menuItem4,
																						   this.exitMenItm});
			this.actionMenuItem.Text = "&Action";
			// 
			// recDonMenuItem
			// 
			this.recDonMenuItem.Index = 0;
			this.recDonMenuItem.Text = "&Record Donation";
			this.recDonMenuItem.Click += new System.EventHandler(this.recDonMenuItem_Click);
			// 
			// unRecMenItm
			// 
			this.unRecMenItm.Index = 1;
			this.unRecMenItm.Text = "UnrecordDonation";
			this.unRecMenItm.Click += new System.EventHandler(this.unRecMenItm_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 2;
			this.menuItem3.Text = "-";
			// 
			// setVolumeMenuItem
			// 
			this.setVolumeMenuItem.Index = 3;
			this.setVolumeMenuItem.Text = "Set Volume";
			this.setVolumeMenuItem.Click += new System.EventHandler(this.setVolumeMenuItem_Click);
			// 
			// setDatabaseMenuItem
			// 
			this.setDatabaseMenuItem.Index = 4;
			this.setDatabaseMenuItem.Text = "Set Database";
			this.setDatabaseMenuItem.Click += new System.EventHandler(this.setDatabaseMenuItem_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 5;
			this.menuItem4.Text = "-";
			// 
			// exitMenItm
			// 
			this.exitMenItm.Index = 6;
			this.exitMenItm.Text = "E&xit";
			this.exitMenItm.Click += new System.EventHandler(this.exitMenItm_Click);
			// 
			// donorsMenuItem
			// 
			this.donorsMenuItem.Index = 1;
			this.donorsMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.listDonorsMenuItem,
																						   this.showDonorMnItm,
																						   this.SetWkAmtMenuItem,
																						   this.setEnvelopeMenuItem,
																						   this.newDonorMenuItem});
			this.donorsMenuItem.Text = "&Donors";
			// 
			// listDonorsMenuItem
			// 
			this.listDonorsMenuItem.Index = 0;
			this.listDonorsMenuItem.Text = "&List";
			this.listDonorsMenuItem.Click += new System.EventHandler(this.listDonorsMenuItem_Click);
			// 
			// showDonorMnItm
			// 
			this.showDonorMnItm.Index = 1;
			this.showDonorMnItm.Text = "&Show";
			this.showDonorMnItm.Click += new System.EventHandler(this.showDonorMnItm_Click);
			// 
			// SetWkAmtMenuItem
			// 
			this.SetWkAmtMenuItem.Index = 2;
			this.SetWkAmtMenuItem.Text = "Set &Weekly Amount";
			this.SetWkAmtMenuItem.Click += new System.EventHandler(this.SetWkAmtMenuItem_Click);
			// 
			// setEnvelopeMenuItem
			// 
			this.setEnvelopeMenuItem.Index = 3;
			this.setEnvelopeMenuItem.Text = "Set Envelope...";
			this.setEnvelopeMenuItem.Click += new System.EventHandler(this.setEnvelopeMenuItem_Click);
			// 
			// newDonorMenuItem
			// 
			this.newDonorMenuItem.Index = 4;
			this.newDonorMenuItem.Text = "New Donor...";
			this.newDonorMenuItem.Click += new System.EventHandler(this.newDonorMenuItem_Click);
			// 
			// paymentsMenuItem
			// 
			this.paymentsMenuItem.Index = 2;
			this.paymentsMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.listPayMnItm,
																					  this.yrMnItm,
																					  this.QBMenuItem});
			this.paymentsMenuItem.Text = "&Payments";
			// 
			// listPayMnItm
			// 
			this.listPayMnItm.Index = 0;
			this.listPayMnItm.Text = "&List";
			this.listPayMnItm.Click += new System.EventHandler(this.listPayMnItm_Click);
			// 
			// yrMnItm
			// 
			this.yrMnItm.Index = 1;
			this.yrMnItm.Text = "&Year";
			this.yrMnItm.Click += new System.EventHandler(this.yrMnItm_Click);
			// 
			// QBMenuItem
			// 
			this.QBMenuItem.Index = 2;
			this.QBMenuItem.Text = "&Quickbooks";
			this.QBMenuItem.Click += new System.EventHandler(this.QBMenuItem_Click);
			// 
			// helpMnItm
			// 
			this.helpMnItm.Index = 3;
			this.helpMnItm.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.aboutMnItm,
																					  this.hHelpMnItm});
			this.helpMnItm.Text = "&Help";
			this.helpMnItm.Click += new System.EventHandler(this.helpMnItm_Click);
			// 
			// aboutMnItm
			// 
			this.aboutMnItm.Index = 0;
			this.aboutMnItm.Text = "&About";
			this.aboutMnItm.Click += new System.EventHandler(this.aboutMnItm_Click);
			// 
			// hHelpMnItm
			// 
			this.hHelpMnItm.Index = 1;
			this.hHelpMnItm.Text = "&Help";
			this.hHelpMnItm.Click += new System.EventHandler(this.hHelpMnItm_Click);
			// 
			// makeDonationsDataAdapter
			// 
			this.makeDonationsDataAdapter.DeleteCommand = this.odbcDeleteCommand2;
			this.makeDonationsDataAdapter.InsertCommand = this.odbcInsertCommand2;
			this.makeDonationsDataAdapter.SelectCommand = this.odbcSelectCommand1;
			this.makeDonationsDataAdapter.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
																											   new System.Data.Common.DataTableMapping("Table", "pledgedonations", new System.Data.Common.DataColumnMapping[] {
																																																								 new System.Data.Common.DataColumnMapping("id", "id"),
																																																								 new System.Data.Common.DataColumnMapping("date", "date"),
																																																								 new System.Data.Common.DataColumnMapping("amount", "amount"),
																																																								 new System.Data.Common.DataColumnMapping("pledger", "pledger"),
																																																								 new System.Data.Common.DataColumnMapping("checkno", "checkno")})});
			this.makeDonationsDataAdapter.RowUpdated += new System.Data.Odbc.OdbcRowUpdatedEventHandler(this.makeDonationsDataAdapter_RowUpdated);
			// 
			// odbcDeleteCommand2
			// 
			this.odbcDeleteCommand2.CommandText = "DELETE FROM pledgedonations WHERE (id = ?)";
			this.odbcDeleteCommand2.Connection = this.odbcConnection1;
			this.odbcDeleteCommand2.Parameters.AddRange(new System.Data.Odbc.OdbcParameter[] {
																								 new System.Data.Odbc.OdbcParameter("id", System.Data.Odbc.OdbcType.Int, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "id", System.Data.DataRowVersion.Original, null)});
			// 
			// odbcInsertCommand2
			// 
			this.odbcInsertCommand2.CommandText = "INSERT INTO pledgedonations(`date`, amount, pledger, year, checkno) VALUES (?, ?," +
				" ?, ?, ?)";
			this.odbcInsertCommand2.Connection = this.odbcConnection1;
			this.odbcInsertCommand2.Parameters.AddRange(new System.Data.Odbc.OdbcParameter[] {
																								 new System.Data.Odbc.OdbcParameter("date", System.Data.Odbc.OdbcType.Date, 0, "date"),
																								 new System.Data.Odbc.OdbcParameter("amount", System.Data.Odbc.OdbcType.Int, 0, "amount"),
																								 new System.Data.Odbc.OdbcParameter("pledger", System.Data.Odbc.OdbcType.Int, 0, "pledger"),
																								 new System.Data.Odbc.OdbcParameter("year", System.Data.Odbc.OdbcType.Int, 0, "year"),
																								 new System.Data.Odbc.OdbcParameter("checkno", System.Data.Odbc.OdbcType.Int, 0, "checkno")});
			// 
			// odbcSelectCommand1
			// 
			this.odbcSelectCommand1.CommandText = "SELECT id, `date`, amount, pledger FROM pledgedonations";
			this.odbcSelectCommand1.Connection = this.odbcConnection1;
			// 
			// label4
			// 
			this.label4.ForeColor = System.Drawing.Color.Red;
			this.label4.Location = new System.Drawing.Point(96, 4);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(40, 16);
			this.label4.TabIndex = 8;
			this.label4.Text = "Date";
			// 
			// donationDatePicker
			// 
			this.donationDatePicker.Location = new System.Drawing.Point(16, 20);
			this.donationDatePicker.Name = "donationDatePicker";
			this.donationDatePicker.Size = new System.Drawing.Size(200, 20);
			this.donationDatePicker.TabIndex = 9;
			this.donationDatePicker.TabStop = false;
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point(0, 329);
			this.statusBar.Name = "statusBar";
			this.statusBar.Size = new System.Drawing.Size(352, 21);
			this.statusBar.TabIndex = 10;
			// 
			// recordBtn
			// 
			this.recordBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.recordBtn.BackColor = System.Drawing.Color.Lime;
			this.recordBtn.Location = new System.Drawing.Point(265, 270);
			this.recordBtn.Name = "recordBtn";
			this.recordBtn.Size = new System.Drawing.Size(75, 23);
			this.recordBtn.TabIndex = 11;
			this.recordBtn.TabStop = false;
			this.recordBtn.Text = "Record";
			this.recordBtn.UseVisualStyleBackColor = false;
			this.recordBtn.Click += new System.EventHandler(this.recordBtn_Click);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(72, 68);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(217, 168);
			this.pictureBox1.TabIndex = 12;
			this.pictureBox1.TabStop = false;
			// 
			// helpProvider1
			// 
			this.helpProvider1.HelpNamespace = "PledgeForm.chm";
			// 
			// statusMessageTimer
			// 
			this.statusMessageTimer.Interval = 5000;
			this.statusMessageTimer.Tick += new System.EventHandler(this.statusMessageTimer_Tick);
			// 
			// nameLbl
			// 
			this.nameLbl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.nameLbl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.nameLbl.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.dataSet11, "pledgers.name", true));
			this.nameLbl.Location = new System.Drawing.Point(80, 302);
			this.nameLbl.Name = "nameLbl";
			this.nameLbl.Size = new System.Drawing.Size(225, 22);
			this.nameLbl.TabIndex = 13;
			// 
			// dataSet11
			// 
			this.dataSet11.DataSetName = "DataSet1";
			this.dataSet11.EnforceConstraints = false;
			this.dataSet11.Locale = new System.Globalization.CultureInfo("en-US");
			this.dataSet11.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
			// 
			// yearLbl
			// 
			this.yearLbl.Font = new System.Drawing.Font("Palatino Linotype", 14.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.yearLbl.Location = new System.Drawing.Point(16, 64);
			this.yearLbl.Name = "yearLbl";
			this.yearLbl.Size = new System.Drawing.Size(56, 32);
			this.yearLbl.TabIndex = 14;
			this.yearLbl.Text = "2006";
			// 
			// currencyDisplayDelayTimer
			// 
			this.currencyDisplayDelayTimer.Interval = 500;
			this.currencyDisplayDelayTimer.Tick += new System.EventHandler(this.currencyDisplayDelayTimer_Tick);
			// 
			// label5
			// 
			this.label5.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.label5.AutoSize = true;
			this.label5.Font = new System.Drawing.Font("Georgia", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label5.Location = new System.Drawing.Point(129, 240);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(96, 18);
			this.label5.TabIndex = 15;
			this.label5.Text = "Stewardship";
			// 
			// amtChkListBx
			// 
			this.amtChkListBx.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.amtChkListBx.CheckOnClick = true;
			this.amtChkListBx.ColumnWidth = 50;
			this.amtChkListBx.FormattingEnabled = true;
			this.amtChkListBx.Items.AddRange(new object[] {
															  "5",
															  "10",
															  "15",
															  "20",
															  "25",
															  "30"});
			this.amtChkListBx.Location = new System.Drawing.Point(20, 264);
			this.amtChkListBx.MultiColumn = true;
			this.amtChkListBx.Name = "amtChkListBx";
			this.amtChkListBx.Size = new System.Drawing.Size(300, 0);
			this.amtChkListBx.TabIndex = 16;
			this.amtChkListBx.SelectedIndexChanged += new System.EventHandler(this.amtChkListBx_SelectedIndexChanged);
			this.amtChkListBx.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.amtChkListBx_ItemCheck);
			this.amtChkListBx.Click += new System.EventHandler(this.amtChkListBx_Click);
			// 
			// donationsDataSet1
			// 
			this.donationsDataSet1.DataSetName = "DonationsDataSet";
			this.donationsDataSet1.Locale = new System.Globalization.CultureInfo("en-US");
			this.donationsDataSet1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
			// 
			// PledgeForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(352, 350);
			this.Controls.Add(this.amtChkListBx);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.yearLbl);
			this.Controls.Add(this.nameLbl);
			this.Controls.Add(this.showBtn);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.recordBtn);
			this.Controls.Add(this.statusBar);
			this.Controls.Add(this.donationDatePicker);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.amountTxtBx);
			this.Controls.Add(this.idTxtBx);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Menu = this.mainMenu1;
			this.Name = "PledgeForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Pledges";
			this.Load += new System.EventHandler(this.PledgeForm_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PledgeForm_KeyDown);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet11)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.donationsDataSet1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// A second instance shows a warning and leaves before any form is created.
			if(DetectProcess.AlreadyRunning)
			{
				MessageBox.Show("PledgeForm already running", "Warning", 
								MessageBoxButtons.OK, MessageBoxIcon.Warning);
				Application.Exit();
				return;
			}
			// The config is saved only after the main form has closed, so changes made during the
			// session, such as sound or database settings, are written once.
			Application.Run(new PledgeForm());

			ConfigFile.Save();
		}

		#region Private code

		/// <summary>
		/// Converts the envelope number to a donor id and loads that single donor into dataSet11.
		/// An empty string back from the converter means no such envelope. It then fills in the
		/// stored weekly amount, if there is one, and resets the repeat state so the next Record is
		/// a fresh entry.
		/// </summary>
		private void showBtn_Click(object sender, System.EventArgs e)
		{
			// The previous cursor is kept so that each exit path can put it back.
			Cursor cursor = Cursor;
			Cursor = Cursors.WaitCursor;

			string result;
			string id;
			try
			{	
				id = idTxtBx.Text;
				// The converter turns the envelope text into a donor id string; an empty result
				// means no match.
				result = IdConverter.Converter.EnvelopId2PledgerId(id);
				if(result == "") 
				{
					idTxtBx.SelectAll();
					MessageBox.Show("Couldn't find donor for envelope number " + id);
					Cursor = cursor;
					return;
				}
				selWithIdDataAdapter.SelectCommand.Parameters["id"].Value = result;
				// Clearing first leaves only this donor in pledgers. Recording and the
				// weekly-amount command both depend on there being exactly that one row.
				dataSet11.Clear();
				// Fill returns the number of rows added. Zero means the converter gave an id that
				// has no pledgers row.
				int nrows = selWithIdDataAdapter.Fill(dataSet11);
				if (nrows == 0) {
					idTxtBx.SelectAll();
					MessageBox.Show("Couldn't find donor for id " + id, "Error", 
						MessageBoxButtons.OK, MessageBoxIcon.Stop);
					Cursor = cursor;
					return;
				}
			}
			catch(System.Exception ex)
			{
				MessageBox.Show("Exception: " + ex.Message);
				Cursor = cursor;
				return;
			}
			Cursor = cursor;

			DataTable table = dataSet11.Tables["pledgers"];
			if (table.Rows.Count != 1) {
				MessageBox.Show("Haven't selected donor -- Click \"Show\"", 
					"Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}
			int intId = System.Convert.ToInt32(result);
			// Find searches dataSet11 by the pledgers primary key, which is the donor id here.
			DataRow row = table.Rows.Find(intId);
			if (row == null) {
				MessageBox.Show("Couldn't find donor id", 
					"Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}
			if(row["weeklyAmount"] != DBNull.Value)
			{
				// A stored 20 checks the 20 box through the Amount setter; a stored 12 matches no
				// box and goes into the text box instead.
				Amount = (int) row["weeklyAmount"];
			}
			else
				Amount = -1;
			// _pledgerAmt records whether the donor came with a stored amount. If so, Enter
			// records it right away; if not, recording later saves the amount entered as the
			// donor's weekly amount.
			_pledgerAmt = row["weeklyAmount"] != DBNull.Value;

			// Unlocks the amount box and renames the button back to Record.
			markNotRecorded(false);
			amountTxtBx.Focus();
			if(_pledgerAmt)
				statusBar.Text = "Hit \"Enter\" to record donation";
			else
				statusBar.Text = "Type donation amount";
			// With _enteringId false, Enter in the id box no longer reruns Show. With
			// _lastRecordedId at 0, the next recording counts as new and undo has nothing to
			// delete. Stopping the timer keeps a pending message from overwriting the prompt just
			// set.
			_enteringId = false;
			statusMessageTimer.Enabled = false;
			_lastRecordedId = 0;
		}

		/// <summary>
		/// A checked amount box takes priority over the typed text. Text that does not parse as an
		/// integer gives 0, which the record step rejects. Setting -1 clears the boxes. Setting a
		/// value that matches a box (5, 10 … 30) checks that box; any other value is written to the
		/// text box.
		/// </summary>
		internal int Amount
		{
			get
			{
				int amt = 0;
				int boxAmount = checkBoxAmount;
				if(-1 != boxAmount)
					amt = boxAmount;
				else
				{
					checkBoxAmount = -1;
					// Unparsable text gives 0, so "12" reads as 12 while "12.5" or "abc" read as
					// 0.
					if(!int.TryParse(amountTxtBx.Text, out amt))
						amt = 0;
				}
				return amt;
			}
			set
			{
				if(-1 == value)
				{
					checkBoxAmount = -1;
					return;
				}

				int index = getCheckBox(value);
				if(index != -1)
				{
					// yes check box
					checkBoxAmount = value;
				}
				else
				{
					amountTxtBx.Text = value.ToString();
				}
			}
		}

		/// <summary>
		/// Maps the index of each item in amtChkListBx to its dollar value. It must match the item
		/// order set in the designer: index 0 is 5, up to index 5, which is 30.
		/// </summary>
		private Dictionary<int, int> AmountCheckMap
		{
			get
			{
				if(_amtChkMap == null)
				{
					_amtChkMap = new Dictionary<int, int>();
					_amtChkMap[0] = 5;
					_amtChkMap[1] = 10;
					_amtChkMap[2] = 15;
					_amtChkMap[3] = 20;
					_amtChkMap[4] = 25;
					_amtChkMap[5] = 30;
				}
				return _amtChkMap;
			}
		}

		/// <summary>
		/// Throws KeyNotFoundException for an index outside 0 to 5.
		/// </summary>
		private int getCheckedAmount(int idx)
		{
			return AmountCheckMap[idx];
		}

		/// <summary>
		/// Searches the six entries in turn and returns the box index for an amount: 15 gives 2,
		/// and 12 gives -1.
		/// </summary>
		private int getCheckBox(int amount)
		{
			int result = -1; // a 'no'
			foreach(KeyValuePair<int, int> pair in AmountCheckMap)
			{
				if(amount.Equals(pair.Value))
				{
					result = pair.Key;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Get returns the value of the first checked box, or -1 if none is checked. Set checks the
		/// box whose value equals the one given and unchecks all the others, so -1, or any value
		/// not in the list, clears them all.
		/// </summary>
		private int checkBoxAmount
		{
			get
			{
				int amt = -1; // 'no' amount given
				if(amtChkListBx.CheckedIndices.Count > 0)
				{
					// CheckedIndices[0] is the lowest checked index; the ItemCheck handler keeps
					// at most one box checked.
					int index = amtChkListBx.CheckedIndices[0];
					amt = AmountCheckMap[index];
				}
				return amt;
			}
			set
			{
				foreach(KeyValuePair<int, int> pair in AmountCheckMap)
				{
					if(value.Equals(pair.Value))
					{
						// Checking an item fires ItemCheck, which clears the amount text, so
						// setting a box amount also empties the text box.
						amtChkListBx.SetItemChecked(pair.Key, true);
					}
					else
					{
						amtChkListBx.SetItemChecked(pair.Key, false);
					}
				}
			}
		}

		/// <summary>
		/// Puts the form in its after-record state: amount locked, id box tinted, button renamed
		/// Repeat. The status shows _lastRecordedId, which RowUpdated has already set during the
		/// update.
		/// </summary>
		private void markRecorded(bool repeat)
		{
			string str;
			if(!repeat)
				str = "Recorded";
			else
				str = "Repeated";
			str += " -- donation id: " + _lastRecordedId.ToString();
			statusBar.Text = str;
			amountTxtBx.ReadOnly = true;
			idTxtBx.BackColor = Color.LightCyan;
			recordBtn.Text = "Repeat";
		}

		/// <summary>
		/// Reverses markRecorded. With unrecorded true it reports _lastRecordedId, which is why
		/// undo calls it before resetting that id.
		/// </summary>
		private void markNotRecorded(bool unrecorded)
		{
			if(unrecorded)
				statusBar.Text = "Unrecorded donation id: " + _lastRecordedId;
			else
				statusBar.Text = "";				
			amountTxtBx.ReadOnly = false;
			idTxtBx.BackColor = Color.FromArgb(192, 255, 192);
			recordBtn.Text = "Record";
		}		

		private void listDonorsMenuItem_Click(object sender, System.EventArgs e)
		{
			// An empty SelectedId after the modal list closes means no donor was chosen.
			ListDonorsForm form = new ListDonorsForm();
			form.Populate();
			form.ShowDialog();
			string id = form.SelectedId;
			if(id != "")
			{
				// Setting the text fires TextChanged, which clears the old amount and name before
				// showBtn_Click loads the chosen donor.
				idTxtBx.Text = id;
				idTxtBx.SelectAll();
				showBtn_Click(null, null);
			}
		}

		

		private void listPayMnItm_Click(object sender, System.EventArgs e)
		{			
			try
			{				
				// A new list window is made each time. It is placed to the right only if it fits
				// on the primary screen: with Right at 362, a width of 400 and a screen right edge
				// of 1024, 762 fits. Otherwise it uses its default start position.
				_lpForm = ListPaymentsForm.Create();
				Rectangle screen = Screen.PrimaryScreen.Bounds;
				int rightEnd = Right + _lpForm.Width;
				if(rightEnd <= screen.Right)
				{
					// put right
					_lpForm.StartPosition = FormStartPosition.Manual;
					_lpForm.Top = Top;
					_lpForm.Left = Right;
				}
				_lpForm.Show();
			}
			catch(System.Exception xception)
			{
				throw xception;
			}
		}

		private void recordBtn_Click(object sender, System.EventArgs e)
		{
			// Equivalent to pressing Record in "Action" menu
			recDonMenuItem_Click(null, null);
		}

		/// <summary>
		/// The shared record path, reached from the button, the Enter keys, Ctrl+B and SetDonation.
		/// It checks the amount, check number, envelope and loaded donor, inserts one donation row,
		/// may save a weekly amount, and then switches the form to the Repeat state.
		/// </summary>
		private void recDonMenuItem_Click(object sender, System.EventArgs e)
		{
			DataTable table = dataSet11.Tables["pledgedonations"];
			// The row is dated with today's date.
			DateTime date = DateTime.Today;
			string strAmount = amountTxtBx.Text;
			// Amount returns 0 for unparsable text, so an entry such as "abc" stops here.
			int amount = Amount;
			if (amount <= 0) 
			{
				MessageBox.Show("Amount must be set.", "Warning", 
								MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// Stays -1 when the display has closed; the accounting export treats a negative check
			// number as cash.
			int checkNumber = -1;
			try
			{
				if(_cdForm != null)
					checkNumber = _cdForm.CheckNumber;
			}
			catch(System.Exception exception)
			{
				MessageBox.Show("Illegal amount entry: " + strAmount, "Warning", 
								MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// warn if we get check number 0
			if(checkNumber == 0)
			{
				DialogResult result = 
					MessageBox.Show("Entering check with non number, allow?", "Warning", 
						MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
				if(result != DialogResult.Yes) 
					return;
			}
			String id = idTxtBx.Text;

			if(id == "")
			{
				MessageBox.Show("You need to enter a donor id", "Error", 
					MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}
			// A positive _lastRecordedId means a donation was already recorded for this donor
			// since Show, so this entry is labelled "Repeated" in the status bar. The insert below
			// still adds a new row; nothing is replaced.
			bool repeat = _lastRecordedId > 0;
			try
			{
				DataTable pledgers = dataSet11.Tables["pledgers"];
				// Show must have loaded exactly one donor before anything can be recorded.
				if (pledgers.Rows.Count != 1) {
					MessageBox.Show("Haven't selected donor -- Click \"Show\"", "Error", 
							MessageBoxButtons.OK, MessageBoxIcon.Stop);					
					return;
				}
				int pledger = 0;
				// The envelope is converted again from the current text. If a different envelope
				// was typed without Show, the loaded row does not match and Find below returns
				// null.
				string result = IdConverter.Converter.EnvelopId2PledgerId(id);
				if(result == "")
				{
					MessageBox.Show("Couldn't find donor for envelope number " + id, "Error", 
							MessageBoxButtons.OK, MessageBoxIcon.Stop);
					return;
				}
				pledger = System.Convert.ToInt32(result);
				DataRow prow = pledgers.Rows.Find(pledger);
				if (prow == null) {
					MessageBox.Show("Couldn't find donor id", "Error", 
							MessageBoxButtons.OK, MessageBoxIcon.Stop);					
					return;
				}
				Cursor cursor = this.Cursor;
				this.Cursor = Cursors.WaitCursor;
				// The null is the id column, which the insert command does not send, so the
				// database assigns it. The values follow the column order of the pledgedonations
				// table in dataSet11: id, date, amount, pledger, year, checkno.
				DataRow newrow = table.Rows.Add(new object[] { 
								  null, date, amount, pledger, _year, checkNumber });
				// Sends the added row through the insert command. RowUpdated sets _lastRecordedId
				// before Update returns, so markRecorded can show the new id.
				makeDonationsDataAdapter.Update(dataSet11, "pledgedonations");

				// Only when the donor had no stored weekly amount is the amount just given saved
				// as their new weekly amount. A donor who already has one keeps it.
				if(!_pledgerAmt)
				{		
					prow.BeginEdit();
					prow["weeklyAmount"] = amount;
					prow.EndEdit();
					// With no table name, Update uses the source table "Table", which the adapter
					// maps to pledgers, so the changed donor row goes out through the weeklyAmount
					// update command.
					selWithIdDataAdapter.Update(dataSet11); 
				}
				
				// AcceptChanges runs only after both updates, so a failed update leaves the row
				// marked as pending and shows the exception instead.
				dataSet11.AcceptChanges();
				if(ConfigFile.PlaySound)
					Win32.Winmm.PlayWavResource("ka-ching.wav");
				// Refreshes the payments window so it shows the new donation.
				if(_lpForm != null)
					_lpForm.UpdateList();
				this.Cursor = cursor;
			}
			catch(System.Exception exception)
			{
				MessageBox.Show("Exception adding row to pledgers: " + exception.Message);
				this.Cursor = Cursors.Default;
				return;		
			}
			
			markRecorded(repeat);
			// Writing the amount into the text fires TextChanged, which unchecks the boxes. A
			// checked 20 thus becomes the text "20", and a later Repeat or Ctrl+B reads the same
			// amount from the text.
			amountTxtBx.Text = amount.ToString();
			// Focus runs idTxtBx_Enter, which turns the box yellow, so the recorded tint is set
			// again afterwards. SelectAll lets the next digit typed replace the envelope number
			// and start a new lookup.
			idTxtBx.Focus();
			idTxtBx.SelectAll();
			idTxtBx.BackColor = Color.LightCyan;
		}

		private void showDonorMnItm_Click(object sender, System.EventArgs e)
		{
			// Construction is retried once after a NullReferenceException. When the
			// DatagridExceptionDialog flag is "yes" the user may decline, and the exception is
			// then rethrown; if the second attempt fails, that exception propagates.
			DonorForm df;
			try
			{
				df = new DonorForm();
			}
			catch(System.NullReferenceException exception)
			{
				string display =
					ConfigFile.NamedFlags["DatagridExceptionDialog"];
				if(display == "yes")
				{
					DialogResult res = 
						MessageBox.Show("NullReferenceException: Retry?", "Exception", 
										MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if(res == DialogResult.No)
						throw exception;
				}

				df = new DonorForm();
			}

			string envid = idTxtBx.Text;
			string search = IdConverter.Converter.EnvelopId2PledgerId(envid);
			
			if(search == "")
			{
				MessageBox.Show("Couldn't find donor for envelope number " + envid, "Error", 
					MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}
			// SetId receives the converted donor id, not the envelope number.
			df.SetId(search);
			df.ShowDialog();

		}

		/// <summary>
		/// Deletes only the donation recorded last, found by _lastRecordedId. Afterwards the id is
		/// reset to 0, so a second undo does nothing. Find returns null if another user already
		/// deleted the row; the Delete call then throws and the error is shown.
		/// </summary>
		private void unRecMenItm_Click(object sender, System.EventArgs e)
		{
			int id = 1;
			// Nothing has been recorded since the last Show or undo, so there is nothing to
			// delete.
			if(_lastRecordedId < 1)
				return;
			id = _lastRecordedId;
			
			Cursor cursor = this.Cursor;
			this.Cursor = Cursors.WaitCursor;
			try
			{
				// Fill reloads every pledgedonations row into donationsDataSet1, so that Find can
				// locate the row by its primary key before it is deleted.
				makeDonationsDataAdapter.Fill(donationsDataSet1);
				DataTable rows = 
					donationsDataSet1.Tables["pledgedonations"];
				DataRow row = rows.Rows.Find(id);
				row.Delete();
				// Sends the deleted row through the delete command, which takes the row's original
				// id.
				makeDonationsDataAdapter.Update(donationsDataSet1, "pledgedonations");
				donationsDataSet1.AcceptChanges();
			}
			catch(System.Exception exception)
			{
				System.Console.WriteLine("Exception removing row from pledgedonations: " + exception.Message);
				this.Cursor = cursor;
				MessageBox.Show("Exception removing row from pledgedonations: " + exception.Message);
				return;
			}

			
			// Called before the reset so that the status text can still report the removed id.
			markNotRecorded(true);
			_lastRecordedId = 0;
			if(_lpForm != null)
				_lpForm.UpdateList();
			this.Cursor = cursor;
		}

		/// <summary>
		/// After each insert, reads the id the database just assigned and stores it in
		/// _lastRecordedId; undo, repeat and the status text all depend on this value. It runs on
		/// odbcConnection1, the same connection the adapter used, because LAST_INSERT_ID() reports
		/// only that connection's own last insert.
		/// </summary>
		private void makeDonationsDataAdapter_RowUpdated(object sender, System.Data.Odbc.OdbcRowUpdatedEventArgs e)
		{
			// Deletes also raise this event; only inserts produce a new id.
			if (e.StatementType == StatementType.Insert) {
				System.Data.Odbc.OdbcCommand com = 
					new OdbcCommand("SELECT LAST_INSERT_ID()", odbcConnection1);
				object lastInsertId = com.ExecuteScalar();
				_lastRecordedId = System.Convert.ToInt32(lastInsertId);
			}
		}

		/// <summary>
		/// Typing in the id box starts a new lookup: _enteringId makes Enter run Show, and the old
		/// amount and name are cleared.
		/// </summary>
		private void idTxtBx_TextChanged(object sender, System.EventArgs e)
		{
			_enteringId = true;
			if(idTxtBx.Text == "")
			{
				statusBar.Text = "Enter donor id";				
			}	
			else
				statusBar.Text = "Hit \"Enter\" to show donor";				
			idTxtBx.BackColor = Color.Yellow;
			amountTxtBx.Text = "";
			// nameLbl is bound to pledgers.name in dataSet11. Clearing its text changes only the
			// display, and the loaded donor row stays until the next Show.
			nameLbl.Text = "";
		}

		/// <summary>
		/// Character 0x02 (Ctrl+B) repeats the last donation, but only after a recording and while
		/// no new id is being typed. Enter shows the donor while an id is being typed; otherwise,
		/// after a recording, it records the same donation again.
		/// </summary>
		private void idTxtBx_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar == '\x02')
			{
				if(!_enteringId && _lastRecordedId >= 1 && amountTxtBx.Text != "")
				{
					recDonMenuItem_Click(null, null);
				}
			}
			else if(e.KeyChar == (char)13)
			{
				if(_enteringId)
				{
					showBtn_Click(null, e);
				}
				else
				{
					// When nothing has been recorded yet and no new id is being typed, Enter does
					// nothing but is still marked handled.
					if(_lastRecordedId >= 1)
					{
						recDonMenuItem_Click(null, null);
					}

				}
				// Marking Enter as handled keeps the TextBox from beeping and keeps the key from
				// reaching any default button.
				e.Handled = true;
			}
		}

		private void amountTxtBx_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Enter in the amount box records straight away, whether or not the donor had a stored
			// amount.
			if(e.KeyChar == '\x0d')
			{
				recDonMenuItem_Click(null, null);
			}
			else if(e.KeyChar == '\x09' && _cdForm != null)
			{
				_cdForm.Focus();
			}
		}

		/// <summary>
		/// Saves the current amount as the loaded donor's weekly amount. The donor must already be
		/// loaded by Show for this envelope, because Find searches only dataSet11. A typed 12 is
		/// saved as 12, and the next Show puts 12 in the text box, while a saved 15 checks the 15
		/// box.
		/// </summary>
		private void SetWkAmtMenuItem_Click(object sender, System.EventArgs e)
		{
			DataTable table = dataSet11.Tables["pledgers"];
			int intid = 0;

			if(idTxtBx.Text == "")
			{
				MessageBox.Show("Must have an donor id set", "Error", 
					MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}
			string envid = idTxtBx.Text;
			string id = IdConverter.Converter.EnvelopId2PledgerId(envid);
			if(id == "")
			{
				MessageBox.Show("Couldn't find donor for envelope number " + envid, "Error", 
					MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;				
			}
			intid = System.Convert.ToInt32(id);
			DataRow row = table.Rows.Find(intid);
			if (row == null) {
				MessageBox.Show("Couldn't find donor for id " + idTxtBx.Text, "Error", 
					MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}
			// The checked box or the typed amount, as recording takes it; 0 when neither is set.
			int amount = Amount;
			if(amount <= 0)
			{
				MessageBox.Show("Amount must be set.", "Warning", 
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			row.BeginEdit();
			row["weeklyAmount"] = amount;
			row.EndEdit();
			// Only the modified row is sent, keyed on its original id. AcceptChanges then marks it
			// unchanged so it is not sent again.
			selWithIdDataAdapter.Update(dataSet11);
			dataSet11.AcceptChanges();		
		}

		private void aboutMnItm_Click(object sender, System.EventArgs e)
		{
			AboutForm af = new AboutForm();
			af.ShowDialog();
		}

		private void idTxtBx_Enter(object sender, System.EventArgs e)
		{
			// The prompt appears only when the box is empty; the yellow tint marks the box as
			// focused until Show or a recording changes it.
			if(idTxtBx.Text == "")
				statusBar.Text = "Enter ID of donor";				
			idTxtBx.BackColor = Color.Yellow;
		}

		private void hHelpMnItm_Click(object sender, System.EventArgs e)
		{
	
			try
			{
				// The help file path is built from the program folder and the provider's
				// HelpNamespace, "PledgeForm.chm".
				Help.ShowHelp(this, Application.StartupPath + "\\" + helpProvider1.HelpNamespace);
			}		
			catch(System.Exception exception)
			{
				MessageBox.Show("Couldn't find help", "Error", 
					MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}	
		}

		/// <summary>
		/// Shows the pending message 5 s after the last amount edit, then turns itself off.
		/// </summary>
		private void statusMessageTimer_Tick(object sender, System.EventArgs e)
		{
			if(_message != null && _message != "")
				statusBar.Text = _message;
			statusMessageTimer.Enabled = false;
		}

		private void amountTxtBx_TextChanged(object sender, System.EventArgs e)
		{
			_message = "Hit \"Enter\" to record donation";			
			statusMessageTimer.Enabled = true;
			
			TextBox txtbox = sender as TextBox;
			if(txtbox != null)
			{
				// The text turns bold while being edited; Leave sets it back to regular.
				txtbox.Font = new Font(txtbox.Font, (FontStyle.Bold));
				// Typing 7 while the 20 box is checked unchecks 20, so Amount then reads 7 from
				// the text.
				if("" != txtbox.Text)
					checkBoxAmount = -1;
			}
			// Stopping and restarting the timer delays the currency display until typing has
			// paused for 500 ms. It is skipped once the display form has closed, because _cdForm
			// is then null.
			if(_cdForm != null)
			{
				currencyDisplayDelayTimer.Stop();
				currencyDisplayDelayTimer.Enabled = true;
			}
		}

		private void amountTxtBx_Enter(object sender, System.EventArgs e)
		{
			amountTxtBx.BackColor = Color.Yellow;
		}

		/// <summary>
		/// Restores the unfocused tint and font, then redraws the currency display from the typed
		/// text.
		/// </summary>
		private void amountTxtBx_Leave(object sender, System.EventArgs e)
		{
			amountTxtBx.BackColor = Color.FromArgb(192, 255, 192);
			TextBox txtbox = sender as TextBox;
			if(txtbox != null)
			{
				txtbox.Font = new Font(txtbox.Font, (FontStyle.Regular));
			}

			if(_cdForm != null)
			{
				// Only typed text is shown here. A checked box reaches the display through the
				// delay timer instead.
				_cdForm.Clear();
				if(amountTxtBx.Text != "")
				{
					string strnumber = amountTxtBx.Text;
					// Only the part before the decimal point is shown. For example, "25.75" is
					// displayed as 25.
					int indexOfDot = strnumber.IndexOf('.');
					if(indexOfDot != -1)
						strnumber = strnumber.Substring(0, indexOfDot);
					_cdForm.SetName(nameLbl.Text);
					int number;
					if(int.TryParse(strnumber, out number))
						_cdForm.Display(number);
				}
			}
		}

		private void exitMenItm_Click(object sender, System.EventArgs e)
		{
			// Closing the application makes Application.Run return in Main, which then saves the
			// config.
			Application.Exit();
		}

		private void helpMnItm_Click(object sender, System.EventArgs e)
		{
			
		}

		/// <summary>
		/// A new year affects later donations and the payments list. ConfigFile.Year, which the
		/// accounting export reads, is left unchanged.
		/// </summary>
		private void yrMnItm_Click(object sender, System.EventArgs e)
		{
			YearForm yf = new YearForm();
			DialogResult result = yf.ShowDialog();
			if(result == DialogResult.OK)
			{
				int yr = yf.Year;
				Year = yr;
				if(_lpForm != null)
				{
					_lpForm.Year = yr;
					_lpForm.UpdateList();
				}
			}
		}

		private void currencyDisplayDelayTimer_Tick(object sender, System.EventArgs e)
		{
			 // Stopping the timer at once makes it fire once per pause in typing.
			 currencyDisplayDelayTimer.Stop();

			_cdForm.Clear();
			// Amount gives the checked box value or the parsed text, so unparsable text is shown
			// as 0.
			if(Amount != -1)
			{
				_cdForm.SetName(nameLbl.Text);
				_cdForm.Display(Amount);
			}
		}

		private void setVolumeMenuItem_Click(object sender, System.EventArgs e)
		{
			uint oldVol = Win32.Winmm.GetVolume();
			// The dialog starts with the current system volume and sound flag, and only OK applies
			// its choices. PlaySound lives in ConfigFile, which Main saves at exit.
			VolumeForm form = new VolumeForm(oldVol, ConfigFile.PlaySound);
			DialogResult result = form.ShowDialog();
			if(result == DialogResult.OK)
			{
				ConfigFile.PlaySound = form.PlaySound;
				uint volume = form.Volume;
				Win32.Winmm.SetVolume(volume);
			}	
		}

		/// <summary>
		/// Colours the year label by how far the chosen year is from the current one. Two or more
		/// years back is orange with a border, last year is red, this year is black, and a later
		/// year is green.
		/// </summary>
		private int Year
		{
			set
			{
				_year = value;
				yearLbl.Text = value.ToString();
				DateTime now = DateTime.Now;
				int thisYear = now.Year;
				if(thisYear - 1 > value)
				{
					yearLbl.ForeColor = Color.Orange;
					yearLbl.BorderStyle = BorderStyle.FixedSingle;
				}
				else if(thisYear - 1 == value)
				{
					yearLbl.ForeColor = Color.Red;
					yearLbl.BorderStyle = BorderStyle.None;
				}
				else if(thisYear == value)
				{
					yearLbl.ForeColor = Color.Black;
					yearLbl.BorderStyle = BorderStyle.None;
				}
				else if(thisYear < value)
				{
					yearLbl.ForeColor = Color.Green;
					yearLbl.BorderStyle = BorderStyle.None;
				}
			}
		}

		/// <summary>
		/// Sends each donation whose qbtrans is 0 to the accounting software as a sales receipt,
		/// then writes the returned transaction id into qbtrans so it is not sent again. A negative
		/// check number is entered as cash. The year comes from ConfigFile, not from the year
		/// chosen in the menu.
		/// </summary>
		private void QBMenuItem_Click(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			// Uses its own connection built from ConfigFile.DBConnect, not odbcConnection1.
			OdbcConnection conn = new OdbcConnection(ConfigFile.DBConnect);
			int iYear = System.Convert.ToInt32(ConfigFile.Year);
			string sql =
					"SELECT pledgedonations.id, pledgers.qbname, pledgedonations.amount, "
					+ "pledgedonations.checkno, pledgedonations.date\r\n"
					+ "\t\t\t\tFROM pledgers, pledgedonations\r\n"
					+ "\t\t\t\tWHERE pledgers.id = pledgedonations.pledger "
					+ "AND pledgedonations.qbtrans = 0;";
			OdbcCommand command = new OdbcCommand(sql);
			command.Connection = conn;
			conn.Open();
			// CloseConnection makes closing the reader close conn as well.
			OdbcDataReader reader =
				command.ExecuteReader(CommandBehavior.CloseConnection);
			while(reader.Read())
			{
				int id = reader.GetInt32(0);
				string customer = reader.GetString(1);
				int amount = reader.GetInt32(2);
				int chkno = reader.GetInt32(3);
				DateTime date = reader.GetDate(4);
				QBLib.SalesReceipt.PaymentMethodType pmt;
				pmt = QBLib.SalesReceipt.PaymentMethodType.Check;
				if(chkno < 0)
					pmt = QBLib.SalesReceipt.PaymentMethodType.Cash;		

				QBLib.SalesReceipt sales = 
					new QBLib.SalesReceipt(customer, amount, pmt, chkno, date, iYear);
				int txnid = sales.Enter();
				// A return of -1 means the entry failed. Choosing "No" skips this donation and
				// leaves its qbtrans at 0, so it is tried again on the next run.
				if(txnid == -1)
				{
					DialogResult result =
						MessageBox.Show("Couldn't enter donation\nAbort?", 
										"PledgeForm error", MessageBoxButtons.YesNo);
					// Yes stops the loop and leaves the remaining unsent donations for the next
					// run.
					if(result == DialogResult.Yes)
						break;
					continue;
				}
			
				string sqlupdate = 
					"UPDATE pledgedonations\r\n"
					+ "                                    SET qbtrans = ?\r\n"
					+ "                                    WHERE id = ?;";

				// The update runs on the same connection while the reader is still open on it, so
				// the driver must allow a second statement during an open reader.
				OdbcCommand updateCom = new OdbcCommand(sqlupdate);
				OdbcParameter param =
					updateCom.Parameters.Add(
					new OdbcParameter("qbtrans", OdbcType.Int, 0, "qbtrans"));
				param.Value = txnid;
				OdbcParameter param2 =
					updateCom.Parameters.Add(
					new OdbcParameter("id", OdbcType.Int, 0, "id"));
				param2.Value = id;
				updateCom.Connection = conn;
				int nrows = updateCom.ExecuteNonQuery();
				// Since id is the key, exactly one row is expected to change.
				if(nrows != 1)
				{
					DialogResult result =
						MessageBox.Show("Couldn't set qbtrans field in pledgedonations "
											+ "for donation #" + id.ToString() + "\nAbort?",
											"PledgeForm Error", MessageBoxButtons.YesNo);
					if(result == DialogResult.Yes)
						break;				
				}
			}
			
			// Reached after the loop ends normally or through a break.
			reader.Close();
			conn.Close();
		
			Cursor.Current = Cursors.Default;
		}

		private void PledgeForm_Load(object sender, System.EventArgs e)
		{
			// Hooks the display's closing so that _cdForm is cleared. The display was created in
			// the constructor, so it exists by the time Load runs.
			if(_cdForm != null)
			{
				_cdForm.FormClosing +=
					new FormClosingEventHandler(_cdForm_FormClosing);
			}
		}

		/// <summary>
		/// Ctrl+S switches between cash and check on the currency display and brings this form back
		/// to the front when cash is chosen. Tab in the amount box moves focus to the currency
		/// display. The messages 0x100 and 0x104 are WM_KEYDOWN and WM_SYSKEYDOWN.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if(keyData == (Keys.S | Keys.Control) && _cdForm != null)
			{
				_cdForm.TogglePaymentMethod();
				if(_cdForm.IsCash)
					Activate();
				// Returning true consumes Ctrl+S so that no control receives it.
				return true;
			}
			else if(amountTxtBx.Focused)
			{
				if(msg.Msg == 0x100 || msg.Msg == 0x104)
				{
					if(keyData == Keys.Tab && _cdForm != null)
					{
						_cdForm.Focus();
						return true;
					}
				}						
			}
			return false;
		}

		/// <summary>
		/// Clearing the reference tells the other handlers that the display window is gone, since
		/// they all check _cdForm for null.
		/// </summary>
		private void _cdForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			_cdForm = null;
		}

		private void setEnvelopeMenuItem_Click(object sender, System.EventArgs e)
		{
			SetEnvelope se = new SetEnvelope();
			se.ShowDialog();
		}

		/// <summary>
		/// Adds a donor with only a name and a name for the accounting software. The database
		/// supplies the id, and any other columns get their defaults.
		/// </summary>
		private void newDonorMenuItem_Click(object sender, System.EventArgs e)
		{
			NewDonorForm ndf = new NewDonorForm();
			DialogResult result = ndf.ShowDialog();
			if(result == DialogResult.OK)
			{
				OdbcCommand command = new OdbcCommand();
				command.CommandText = "insert into pledgers "
									+ "(name, qbname) values (?, ?)";
				// ODBC binds "?" markers by position, so the parameters must be added in the
				// column order of the SQL; their names are only labels.
				OdbcParameter param1 = 
					command.Parameters.Add(new OdbcParameter("@name", OdbcType.VarChar, 100, "name"));
				param1.Value = ndf.DonorName;
				param1 = 
					command.Parameters.Add(new OdbcParameter("@qbname", OdbcType.VarChar, 100, "qbname"));
				param1.Value = ndf.QBName;

				command.Connection = new OdbcConnection(ConfigFile.DBConnect);
				try
				{
					command.Connection.Open();
					command.ExecuteNonQuery();
				}
				catch(Exception exception)
				{
					MessageBox.Show("Exception inserting new donor: " + exception.Message);
				}
				finally
				{
					// The connection is closed whether the insert succeeds or fails.
					command.Connection.Close();
				}
			}
		}

		/// <summary>
		/// Only ConfigFile.DBConnect changes. odbcConnection1 keeps the string it got in the
		/// constructor, while the export and new-donor commands build their connections from
		/// ConfigFile.DBConnect and use the new string at once.
		/// </summary>
		private void setDatabaseMenuItem_Click(object sender, System.EventArgs e)
		{
			DBConnectString conStr = new DBConnectString(ConfigFile.DBConnect);
			SetDbParmsForm sdf = new SetDbParmsForm(conStr);
			DialogResult res = sdf.ShowDialog();
			if(res == DialogResult.OK)
			{
				conStr = new DBConnectString(sdf.Server, sdf.Database, sdf.User, sdf.Password, sdf.Driver);
				ConfigFile.DBConnect = conStr.ToString();
			}
		}

		private void amtChkListBx_Click(object sender, System.EventArgs e)
		{
			
		}

		/// <summary>
		/// Minimizes and restores the list and currency windows together with this form.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			if(WindowState == FormWindowState.Minimized)
			{
				if(_cdForm != null)
					_cdForm.WindowState = FormWindowState.Minimized;
				if(_lpForm != null)
					_lpForm.WindowState = FormWindowState.Minimized;
			}
			else if(WindowState == FormWindowState.Normal)
			{
				if(_cdForm != null)
					_cdForm.WindowState = FormWindowState.Normal;
				if(_lpForm != null)
					_lpForm.WindowState = FormWindowState.Normal;
			}
			
			base.OnSizeChanged (e);
		}

		/// <summary>
		/// ItemCheck fires before the new state takes effect, so CheckedIndices still holds the old
		/// checks. Clearing every index except e.Index keeps at most one box checked.
		/// </summary>
		private void amtChkListBx_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			// make sure is single check only
			// so uncheck others
			amtChkListBx.ClearSelected();
			// The uncheck is applied immediately; the box that was clicked receives e.NewValue
			// after this handler returns.
			foreach(int index in amtChkListBx.CheckedIndices)
			{
				if(index != e.Index)
				{
					amtChkListBx.SetItemCheckState(index, CheckState.Unchecked);
				}
			}

			// get rid of amount text when checking a box
			if(e.NewValue == CheckState.Checked)
			{
				// A checked box replaces the typed amount. Clearing the text here, and clearing
				// the boxes when text is typed, keeps only one source of the amount active.
				amountTxtBx.Text = "";
				if(_cdForm != null)
				{
					currencyDisplayDelayTimer.Stop();
					currencyDisplayDelayTimer.Enabled = true;
				}
			}

		}

		private void amtChkListBx_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			
		}

		private void amountTxtBx_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
		}

		void PledgeFormIntf.IPledgeForm.SetDonation()
		{
			// Runs the same path as the Record button, with its checks and message boxes.
			recDonMenuItem_Click(null, null);
		}

		private void PledgeForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
		}

		/// <summary>
		/// Cuts anything from the decimal point onward when focus leaves the box, so "40.50"
		/// becomes "40". Amounts are stored as whole dollars.
		/// </summary>
		private void amountTxtBx_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			string output = amountTxtBx.Text;
			int indexOfDot = output.IndexOf('.');
			if(indexOfDot != -1)
			{
				output = output.Substring(0, indexOfDot);
				amountTxtBx.Text = output;
			}
		}
		#endregion
	}
}
