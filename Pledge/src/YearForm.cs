/*
 * A modal dialog for picking the donation year. On load it fills the envelopes table from the
 * database, adds the extra years saved in ConfigFile, and binds the combo box to that table so
 * each row's year is listed. The New Year button passes the same table to NewYearForm and adds any
 * year not yet listed, both to the table and to the saved extra years. OK stores the box text in
 * ConfigFile.Year, and Cancel only sets the dialog result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Collections;

namespace Pledge
{
    public class YearForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button okBtn;
        private System.Windows.Forms.Button cancelBtn;
        private ComboBox yearCmbBx;
        /// <summary>
        /// Holds the envelopes table shared by the combo box, the load merge and NewYearForm. This
        /// form never calls Update, so rows it adds stay in memory only.
        /// </summary>
        private yearsDataSet yearsDataSet;
        private BindingSource envelopesBindingSource;
        private yearsDataSetTableAdapters.envelopesTableAdapter envelopesTableAdapter;
        private Button newYrBtn;
        private System.ComponentModel.IContainer components=null;

        public YearForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Replaces the designer's connection string with the configured one, when one is set.
            // This must happen before the Fill in YearForm_Load.
            if (global::Pledge.ConfigFile.DBConnect != null)
                envelopesTableAdapter.Connection.ConnectionString =
                    global::Pledge.ConfigFile.DBConnect;

        }

        /// <summary>
        /// Reads the live box text rather than ConfigFile.Year, so it reflects the selection even
        /// before OK is pressed.
        /// </summary>
        public int Year
        {
            get
            {
                // Throws when the box text is empty, not a whole number, or outside Int16 range.
                return Convert.ToInt16(yearCmbBx.Text);
            }
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container owns the binding source, so disposing it releases that too.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }


        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(YearForm));
            this.label1 = new System.Windows.Forms.Label();
            this.okBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.yearCmbBx = new System.Windows.Forms.ComboBox();
            this.envelopesBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.yearsDataSet = new yearsDataSet();
            this.envelopesTableAdapter = new yearsDataSetTableAdapters.envelopesTableAdapter();
            this.newYrBtn = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.envelopesBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.yearsDataSet)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(10, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(71, 36);
            this.label1.TabIndex = 0;
            this.label1.Text = "Year of Donations:";
            // 
            // okBtn
            // 
            this.okBtn.Location = new System.Drawing.Point(184, 88);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(72, 24);
            this.okBtn.TabIndex = 1;
            this.okBtn.Text = "OK";
            this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.Location = new System.Drawing.Point(32, 88);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(72, 24);
            this.cancelBtn.TabIndex = 2;
            this.cancelBtn.Text = "Cancel";
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // yearCmbBx
            // 
            this.yearCmbBx.Location = new System.Drawing.Point(91, 34);
            this.yearCmbBx.Name = "yearCmbBx";
            this.yearCmbBx.Size = new System.Drawing.Size(86, 21);
            this.yearCmbBx.TabIndex = 3;
            // 
            // envelopesBindingSource
            // 
            this.envelopesBindingSource.DataMember = "envelopes";
            this.envelopesBindingSource.DataSource = this.yearsDataSet;
            // 
            // yearsDataSet
            // 
            this.yearsDataSet.DataSetName = "yearsDataSet";
            this.yearsDataSet.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // envelopesTableAdapter
            // 
            this.envelopesTableAdapter.ClearBeforeFill = true;
            // 
            // newYrBtn
            // 
            this.newYrBtn.Location = new System.Drawing.Point(205, 33);
            this.newYrBtn.Name = "newYrBtn";
            this.newYrBtn.Size = new System.Drawing.Size(75, 23);
            this.newYrBtn.TabIndex = 4;
            this.newYrBtn.Text = "New Year";
            this.newYrBtn.UseVisualStyleBackColor = true;
            this.newYrBtn.Click += new System.EventHandler(this.newYrBtn_Click);
            // 
            // YearForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(292, 134);
            this.Controls.Add(this.newYrBtn);
            this.Controls.Add(this.yearCmbBx);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "YearForm";
            this.Text = "Year";
            this.Load += new System.EventHandler(this.YearForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.envelopesBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.yearsDataSet)).EndInit();
            this.ResumeLayout(false);

        }

        private void okBtn_Click(object sender, System.EventArgs e)
        {
            // Setting DialogResult closes the modal dialog. The chosen text becomes
            // ConfigFile.Year, the year IdConverter queries.
            this.DialogResult = DialogResult.OK;
            // The dialog closes only after this handler returns, so this assignment still runs.
            ConfigFile.Year = yearCmbBx.Text;
        }

        private void cancelBtn_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void YearForm_Load(object sender, EventArgs e)
        {
            // ClearBeforeFill is true, so the table is emptied first and a second load would not
            // duplicate rows.
            this.envelopesTableAdapter.Fill(this.yearsDataSet.envelopes);

            // Adds each saved extra year that no envelope row already has, so each year is listed
            // once.
            foreach (int I in ConfigFile.ExtraYears)
            {
                // Each row is cast to envelopesRow, so this only works while table 0 is the
                // envelopes table.
                DataTable T = yearsDataSet.Tables[0];
                bool found = false;
                foreach (yearsDataSet.envelopesRow r in T.Rows)
                {
                    if (r.year == I)
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    continue;
                }
                DataRow row = T.NewRow();
                // Column 0 is taken to be the year.
                row[0] = I;
                T.Rows.Add(row);
            }
            // Binding comes after all rows are added. Text is set last because binding selects the
            // first row.
            yearCmbBx.DataSource = yearsDataSet.envelopes;
            yearCmbBx.DisplayMember = "year";
            yearCmbBx.Text = ConfigFile.Year;
        }
        IEnumerable<int> YearsList
        {
            get
            {
                yield return (int)yearsDataSet.envelopes[0].year;
            }
        }

        private void newYrBtn_Click(object sender, EventArgs e)
        {
            // The dialog gets the live table, so it sees the saved extra years as well as the
            // years from the database.
            NewYearForm NYF = new NewYearForm(yearsDataSet.Tables[0]);
            DialogResult NYD=NYF.ShowDialog();
            // A year of 0 counts as no choice.
            if (NYD == System.Windows.Forms.DialogResult.OK && NYF.Year!=0)
            {
                bool found=false;
                // The items are the bound DataRowViews, and column 0 is unboxed as int, so that
                // column must hold int values.
                foreach (DataRowView item in yearCmbBx.Items)
                {
                    if ((int)item[0] == NYF.Year)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    DataTable T = yearsDataSet.Tables[0];
                    DataRow row = T.NewRow();
                    row[0] = NYF.Year;
                    T.Rows.Add(row);
                    // Only new years are saved as extra years, so they reappear on the next load
                    // even without envelopes.
                    ConfigFile.AddExtraYear(NYF.Year);
                }
                // Selects the year by its text, whether it was just added or already listed, so
                // that OK then saves it.
                yearCmbBx.Text = NYF.Year.ToString();
            }
        }
    }
}
