/*
 * Shows donors for the configured year in a list view, filtered by the Show All box, with name
 * search, a detail view and printing. Populate reads envelope number, name and weekly amount
 * through ODBC. It gets each donor's yearly total either from a stored procedure's fourth column
 * or from one SUM query per row, then sorts the list numerically by envelope number. Search, View
 * and the Selected properties read the first two subitems of the selected row. Printing walks the
 * list items page by page, using _curListViewRow as a cursor shared between PrintPage calls.
 */
namespace Pledge 
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;

	using System.Data;
	using System.Data.Odbc;

	/// <summary>
	/// Summary description for ListDonorsForm.
	/// </summary>
	public class ListDonorsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button closeBtn;
		private System.Windows.Forms.Button srchBtn;
		private System.Windows.Forms.TextBox srchTxtBx;
		private System.Windows.Forms.ListView donorsListVw;
		private System.Windows.Forms.Button vwBtn;
		private System.Windows.Forms.Button prBtn;
		private System.Drawing.Printing.PrintDocument printDocument1;
		private System.Windows.Forms.PrintDialog printDialog1;

		/// <summary>
		/// Serves both the donor query and the per-row total queries in Populate; the constructor
		/// replaces its designer connection string when the config supplies one.
		/// </summary>
		private OdbcConnection odbcConnection1;
		private System.Windows.Forms.ColumnHeader idCol;
		private System.Windows.Forms.ColumnHeader nameCol;
		private System.Windows.Forms.ColumnHeader amtCol;
		private System.Windows.Forms.ColumnHeader totalCol;
		private OdbcConnection odbcConnection2;
		private System.Windows.Forms.CheckBox allChkBx;


		// keep the index of the next row to be printed. 
		private int _curListViewRow;


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ListDonorsForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// A null config value keeps the connection string set in InitializeComponent.
			if (ConfigFile.DBConnect != null)
				odbcConnection1.ConnectionString = ConfigFile.DBConnect;
			
			// Installing the comparer makes the Sort call at the end of Populate order rows by
			// envelope number as integers, so "9" comes before "10".
			donorsListVw.ListViewItemSorter = new ListViewItemComparer();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ListDonorsForm));
			this.closeBtn = new System.Windows.Forms.Button();
			this.srchBtn = new System.Windows.Forms.Button();
			this.srchTxtBx = new System.Windows.Forms.TextBox();
			this.donorsListVw = new System.Windows.Forms.ListView();
			this.idCol = new System.Windows.Forms.ColumnHeader();
			this.nameCol = new System.Windows.Forms.ColumnHeader();
			this.amtCol = new System.Windows.Forms.ColumnHeader();
			this.totalCol = new System.Windows.Forms.ColumnHeader();
			this.vwBtn = new System.Windows.Forms.Button();
			this.prBtn = new System.Windows.Forms.Button();
			this.printDocument1 = new System.Drawing.Printing.PrintDocument();
			this.printDialog1 = new System.Windows.Forms.PrintDialog();
			this.odbcConnection1 = new System.Data.Odbc.OdbcConnection();
			this.odbcConnection2 = new System.Data.Odbc.OdbcConnection();
			this.allChkBx = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// closeBtn
			// 
			this.closeBtn.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.closeBtn.Location = new System.Drawing.Point(352, 273);
			this.closeBtn.Name = "closeBtn";
			this.closeBtn.TabIndex = 1;
			this.closeBtn.Text = "Close";
			this.closeBtn.Click += new System.EventHandler(this.closeBtn_Click);
			// 
			// srchBtn
			// 
			this.srchBtn.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.srchBtn.Location = new System.Drawing.Point(16, 241);
			this.srchBtn.Name = "srchBtn";
			this.srchBtn.Size = new System.Drawing.Size(56, 23);
			this.srchBtn.TabIndex = 2;
			this.srchBtn.Text = "Search";
			this.srchBtn.Click += new System.EventHandler(this.srchBtn_Click);
			// 
			// srchTxtBx
			// 
			this.srchTxtBx.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this.srchTxtBx.Location = new System.Drawing.Point(80, 241);
			this.srchTxtBx.Name = "srchTxtBx";
			this.srchTxtBx.Size = new System.Drawing.Size(248, 20);
			this.srchTxtBx.TabIndex = 3;
			this.srchTxtBx.Text = "";
			// 
			// donorsListVw
			// 
			this.donorsListVw.Anchor = (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.donorsListVw.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							this.idCol,
																							this.nameCol,
																							this.amtCol,
																							this.totalCol});
			this.donorsListVw.FullRowSelect = true;
			this.donorsListVw.GridLines = true;
			this.donorsListVw.Location = new System.Drawing.Point(16, 8);
			this.donorsListVw.MultiSelect = false;
			this.donorsListVw.Name = "donorsListVw";
			this.donorsListVw.Size = new System.Drawing.Size(408, 225);
			this.donorsListVw.TabIndex = 4;
			this.donorsListVw.View = System.Windows.Forms.View.Details;
			// 
			// idCol
			// 
			this.idCol.Text = "Number";
			// 
			// nameCol
			// 
			this.nameCol.Text = "Name";
			this.nameCol.Width = 204;
			// 
			// amtCol
			// 
			this.amtCol.Text = "Weekly";
			this.amtCol.Width = 49;
			// 
			// totalCol
			// 
			this.totalCol.Text = "Total";
			this.totalCol.Width = 62;
			// 
			// vwBtn
			// 
			this.vwBtn.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.vwBtn.Location = new System.Drawing.Point(32, 272);
			this.vwBtn.Name = "vwBtn";
			this.vwBtn.TabIndex = 5;
			this.vwBtn.Text = "View";
			this.vwBtn.Click += new System.EventHandler(this.vwBtn_Click);
			// 
			// prBtn
			// 
			this.prBtn.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.prBtn.Location = new System.Drawing.Point(136, 272);
			this.prBtn.Name = "prBtn";
			this.prBtn.TabIndex = 6;
			this.prBtn.Text = "Print";
			this.prBtn.Click += new System.EventHandler(this.prBtn_Click);
			// 
			// printDocument1
			// 
			this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
			// 
			// odbcConnection1
			// 
			this.odbcConnection1.ConnectionString = @"STMT=;OPTION=3;DSN=quavania;UID=pledgeuser;PASSWORD=<PASSWORD>;SOCKET=;DESC=MySQL ODBC 3.51 Driver DSN;DATABASE=quavania;SERVER=localhost;PORT=3306";
			// 
			// odbcConnection2
			// 
			this.odbcConnection2.ConnectionString = @"STMT=;OPTION=3;DSN=quavania;UID=pledgeuser;PASSWORD=<PASSWORD>;SOCKET=;DESC=MySQL ODBC 3.51 Driver DSN;DATABASE=quavania;SERVER=localhost;PORT=3306";
			// 
			// allChkBx
			// 
			this.allChkBx.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.allChkBx.Checked = true;
			this.allChkBx.CheckState = System.Windows.Forms.CheckState.Checked;
			this.allChkBx.Location = new System.Drawing.Point(360, 240);
			this.allChkBx.Name = "allChkBx";
			this.allChkBx.Size = new System.Drawing.Size(72, 24);
			this.allChkBx.TabIndex = 7;
			this.allChkBx.Text = "Show All";
			this.allChkBx.CheckedChanged += new System.EventHandler(this.allChkBx_CheckedChanged);
			// 
			// ListDonorsForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(440, 302);
			this.Controls.Add(this.allChkBx);
			this.Controls.Add(this.prBtn);
			this.Controls.Add(this.vwBtn);
			this.Controls.Add(this.donorsListVw);
			this.Controls.Add(this.srchTxtBx);
			this.Controls.Add(this.srchBtn);
			this.Controls.Add(this.closeBtn);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "ListDonorsForm";
			this.Text = "List Donors";
			this.ResumeLayout(false);

		}
		#endregion

		///<summary>Close this form</summary>
		private void closeBtn_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		///<summary>Populate the list view with records from the database.
		///Lists all donors, unless the allChkBx checkbox is unchecked,
		///in which case only donors with a total for this year are listed</summary>
		public void Populate()
		{
			string yr = ConfigFile.Year;

			// build a query from the donor and envelope tables
			string sql1 = @"SELECT envelopes.envelopeNum, name, weeklyAmount
				FROM pledgers, envelopes
				WHERE envelopes.pledgerId = id AND envelopes.year = ?;";

			// When used, the procedure must return the same first three columns plus the total as
			// a fourth, which is read below.
			if (UseStoredProcedure)
				sql1 = "CALL ListDonorTotals(?)";

			OdbcCommand odbcCmd1 = new OdbcCommand(sql1, odbcConnection1);
			// ODBC binds ? placeholders by position, so the parameter name is empty; the year
			// string must parse as an int or Convert throws.
			odbcCmd1.Parameters.Add("", OdbcType.Int).Value = Convert.ToInt32(yr);

			odbcConnection1.Open();
			// CloseConnection ties the connection to the reader; the explicit Close after the loop
			// also closes it.
			OdbcDataReader reader = odbcCmd1.ExecuteReader(CommandBehavior.CloseConnection);
			Cursor.Current = Cursors.WaitCursor;
			donorsListVw.BeginUpdate();
			while (reader.Read())
			{
				string envelopeNo = reader.GetString(0);
				string name = reader.GetString(1);
				ListViewItem lvi = new ListViewItem();
				lvi.SubItems[0].Text	= envelopeNo;
				lvi.SubItems.Add(name);
				object o = reader.GetValue(2);
				string weeklyAmount;
				// Any value that is not an int, such as a database null, shows as an empty weekly
				// amount.
				if (o is int)
					weeklyAmount = o.ToString();
				else
					weeklyAmount = "";
				lvi.SubItems.Add(weeklyAmount);

				// now calculate the total pledged this year
				string sql3 = @"SELECT SUM(amount)
									FROM `pledgedonations`
									WHERE (pledger = ?) AND (year = ?)";
				string total = "";
				if (UseStoredProcedure)
				{	object o2 = reader.GetValue(3);
					if (o2 is int)
						total = o2.ToString();
					else
						total = "";
				}
				else
				{
					OdbcCommand odbcCmd3 = new OdbcCommand(sql3, odbcConnection1);
					// An empty result means the envelope has no pledger; that row is reported and
					// skipped entirely, so it never reaches the list.
					string donorId = IdConverter.Converter.EnvelopId2PledgerId(envelopeNo);
					if (donorId == "")
					{
						MessageBox.Show("Couldn't find donor for envelope number " + envelopeNo);
						continue;
					}
					// Parameter order must match the placeholders: pledger first, then year.
					odbcCmd3.Parameters.Add("", OdbcType.VarChar).Value = donorId;
					odbcCmd3.Parameters.Add("", OdbcType.Int).Value = Convert.ToInt32(ConfigFile.Year);
					object res = odbcCmd3.ExecuteScalar();
					// SUM over no rows yields a database null, whose ToString is empty, so a donor
					// with no donations this year gets an empty total.
					total = res.ToString();
				}
				lvi.SubItems.Add(total);

				// With Show All unchecked, only rows with a non-empty total are kept; for example,
				// a donor whose SUM is null is dropped.
				if ((allChkBx.Checked) || (total != ""))
					donorsListVw.Items.Add(lvi);
			} // end while

			donorsListVw.EndUpdate();
			odbcConnection1.Close();
			// Sorting after EndUpdate relies on the comparer set in the constructor.
			donorsListVw.Sort();
			Cursor.Current = Cursors.Default;

		} // end populate

		///<summary>Search for name</summary>
		private void srchBtn_Click(object sender, System.EventArgs e)
		{
			// Matching is a case-insensitive substring test on the name column only; an empty
			// search text matches the first row examined.
			string s1 = srchTxtBx.Text.ToUpper();
			donorsListVw.Focus();
			int start = 0;

			// Searching resumes after the selected row, so repeated clicks step through matches.
			// It does not wrap: with row 3 selected, only rows 4 onward are checked, and a match
			// above the selection reports not found.
			if (donorsListVw.SelectedIndices.Count > 0)
			{ // search starts after the current value
				start = donorsListVw.SelectedIndices[0];
				start ++; // the next object
			} // end if

			for (int cur = start; cur < donorsListVw.Items.Count; cur ++)
			{ // search for the first one
				ListViewItem lvi = donorsListVw.Items[cur];
				string s2 = lvi.SubItems[1].Text.ToUpper();
				int i1 = s2.IndexOf(s1);
				if (i1 != -1)
				{	
					lvi.Selected = true;
					donorsListVw.EnsureVisible(lvi.Index);
					return;
				} // end if
			} // end for
			MessageBox.Show("Couldn't find string \"" + s1 + "\"");
		} // end search

		private void donorsLstBx_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		///<summary>Open a Donor form for the selected donor.</summary>
		private void vwBtn_Click(object sender, System.EventArgs e)
		{
			string DonorName = SelectedName;
			string DonorId = SelectedId;
			
			// SelectedName is empty when no row is selected, which is the check used here.
			if (DonorName == "")
			{// nothing is selected
				MessageBox.Show("Select a donor for viewing", "Error",
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else
			{	
				DonorForm frm;
				try
				{ frm = new DonorForm();
				}
				catch(NullReferenceException)
				{
					frm = new DonorForm();
				}
				// The list shows envelope numbers, while DonorForm takes a pledger id, hence the
				// conversion.
				string pledgerId = IdConverter.Converter.EnvelopId2PledgerId(DonorId);
				if (pledgerId == "")
				{
					MessageBox.Show("Couldn't find donor for envelope number " + DonorId);
					frm.Dispose();
					return;
				}
				frm.SetId(pledgerId);
				frm.ShowDialog();
				frm.Dispose();
			} // end if
		} // end vwBtn__Click

		///<summary>Return the ID of the donor that was selected</summary>
		public string SelectedId
		{
			get
			{
				// Stays empty when nothing is selected; MultiSelect is off, so at most one item
				// can be selected.
				string id = "";
				if (donorsListVw.SelectedItems.Count > 0)
				{
					ListViewItem olvi = donorsListVw.SelectedItems[0];
					id = olvi.SubItems[0].Text;
				}
				return id;
			} // end get
		} // end id property

		///<summary>Return the name of the donor that was selected</summary>
		public string SelectedName
		{
			get
			{
				// Same selection rule as SelectedId, reading the name column instead.
				string name = "";
				if (donorsListVw.SelectedItems.Count > 0)
				{
					ListViewItem olvi = donorsListVw.SelectedItems[0];
					name = olvi.SubItems[1].Text;
				}
				return name;
			} // end get
		} // end SelectedName property

		///<summary>Print the results</summary>
		private void prBtn_Click(object sender, EventArgs e)
		{
			printDialog1.Document = printDocument1;
			if (printDialog1.ShowDialog() == DialogResult.OK) 
			{
				// The cursor must be reset before each print job, since PrintPage continues from
				// wherever the previous job left it.
				_curListViewRow = 0;
				printDocument1.Print();
			} // end user clicked OK
		} // end prBtn_Click

		////<summary>Handle the print page events for printing the donor list</summary>
		private void printDocument1_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs ev)
		{
			float yPos = 0;
			int count = 0;
			float leftMargin = ev.MarginBounds.Left;
			float topMargin = ev.MarginBounds.Top;
			Font font1 = donorsListVw.Font;
			SolidBrush myBrush = new SolidBrush(Color.Black);
			float lineHeight = font1.GetHeight(ev.Graphics);
			// add a fifth's height of the font to the height of a line
			// to allow for descenders
			lineHeight += lineHeight/5;
			// For example, a font height of 15 becomes 18 after the descender allowance, and a
			// 900-unit margin height then gives 50 rows per page.
			float linesPerPage = ev.MarginBounds.Height / lineHeight;

			while(count < linesPerPage && _curListViewRow < donorsListVw.Items.Count)
			{ // print each record
				ListView.ListViewItemCollection itemsColl = donorsListVw.Items;
				// Post-increment advances the shared cursor, so the next page starts at the
				// following row.
				int cur = _curListViewRow ++;
				ListViewItem lvi = itemsColl[cur];
				string s0 = lvi.SubItems[0].Text;
				string s1 = lvi.SubItems[1].Text;
				string s2 = lvi.SubItems[2].Text;
				string s3 = lvi.SubItems[3].Text;

				yPos = topMargin + (count * lineHeight);
				// Text is inset inside each cell box by half the font size horizontally and a
				// tenth of the row height vertically.
				float dx = font1.Size/2;
				float dy = lineHeight / 10;
				ev.Graphics.DrawString(s0, font1, myBrush, leftMargin + dx, yPos + dy, new StringFormat());
				// Column widths are multiples of the font size (8, 30, 8 and 8), laid left to
				// right from the left margin.
				float colWidth1 = font1.Size * 8;
				ev.Graphics.DrawRectangle(new Pen(Color.Black), leftMargin, yPos, colWidth1, lineHeight);
				float xCol2 = leftMargin + colWidth1;
				float colWidth2 = font1.Size * 30;
				ev.Graphics.DrawString(s1, font1, myBrush, xCol2 + dx, yPos + dy, new StringFormat());
				ev.Graphics.DrawRectangle(new Pen(Color.Black), xCol2, yPos, colWidth2, lineHeight);
				float xCol3 = xCol2 + colWidth2;
				float colWidth3 = font1.Size * 8;
				ev.Graphics.DrawString(s2, font1, myBrush, xCol3 + dx, yPos + dy, new StringFormat());
				ev.Graphics.DrawRectangle(new Pen(Color.Black), xCol3, yPos, colWidth3, lineHeight);
				float xCol4 = xCol3 + colWidth3;
				float columnWid4 = font1.Size * 8;
				ev.Graphics.DrawString(s3, font1, myBrush, xCol4 + dx, yPos + dy, new StringFormat());
				ev.Graphics.DrawRectangle(new Pen(Color.Black), xCol4, yPos, columnWid4, lineHeight);
				count ++;
			} // end while printing 

			// Another page is requested while rows remain, and the next call resumes at
			// _curListViewRow.
			if (_curListViewRow < donorsListVw.Items.Count)
				ev.HasMorePages = true;
			else
				ev.HasMorePages = false;
			myBrush.Dispose();
		} // end printDocument1_PrintPage

		private void allChkBx_CheckedChanged(object sender, System.EventArgs e)
		{
			// Populate appends without clearing, so the list must be emptied first or rows would
			// repeat.
			donorsListVw.Items.Clear();
			Populate();			
		} // end allChkBx

		// ascertain whether we can and should use stored procedure when accessing DB
		private bool UseStoredProcedure
		{
			get
			{
				bool canUse = false;
				
				// The config flag must be exactly "yes" and the server must also report support.
				if ((ConfigFile.NamedFlags["UseStoredProceduresIfAvailable"] == "yes")
					&&(ServerInfo.Current.SupportStoredProcedures))
						canUse = true;

				return canUse;
			} // end get
		} // end UseStoredProcedure - readonly

		/// <summary>
		/// Implements the manual sorting of items by columns.
		/// </summary>
		class ListViewItemComparer : IComparer 
		{
			private int col;
			public ListViewItemComparer() 
			{
				col = 0;
			}
			public int Compare(object x, object y) 
			{
				// Every item's first column must parse as an int, or int.Parse throws during Sort;
				// col is always 0, so only the envelope number is compared.
				int ix = int.Parse(((ListViewItem)x).SubItems[col].Text);
				int iy = int.Parse(((ListViewItem)y).SubItems[col].Text);
				if ( ix < iy )
					return (-1);
				else if (ix == iy)
					return 0;
				else
					return 1;
			} // end Compare
		} // end ListViewItemComparer

	} // end ListDonorsForm
} // end namespace
