namespace Pledge
{
    partial class SetEnvelope
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetEnvelope));
            this.nameCmbBx = new System.Windows.Forms.ComboBox();
            this.pledgersBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.donorEnvDataSet = new Pledge.donorEnvDataSet();
            this.label1 = new System.Windows.Forms.Label();
            this.idTxtBx = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.envTxtBx = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.qbNameTxtBx = new System.Windows.Forms.TextBox();
            this.OkBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.pledgersTableAdapter = new Pledge.donorEnvDataSetTableAdapters.pledgersTableAdapter();
            this.envelopesTableAdapter = new Pledge.donorEnvDataSetTableAdapters.envelopesTableAdapter();
            this.odbcConnection1 = new System.Data.Odbc.OdbcConnection();
            ((System.ComponentModel.ISupportInitialize)(this.pledgersBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.donorEnvDataSet)).BeginInit();
            this.SuspendLayout();
            // 
            // nameCmbBx
            // 
            this.nameCmbBx.DataSource = this.pledgersBindingSource;
            this.nameCmbBx.DisplayMember = "name";
            this.nameCmbBx.FormattingEnabled = true;
            this.nameCmbBx.Location = new System.Drawing.Point(57, 21);
            this.nameCmbBx.Name = "nameCmbBx";
            this.nameCmbBx.Size = new System.Drawing.Size(223, 21);
            this.nameCmbBx.TabIndex = 0;
            this.nameCmbBx.ValueMember = "id";
            this.nameCmbBx.SelectedIndexChanged += new System.EventHandler(this.nameCmbBx_SelectedIndexChanged);
            // 
            // pledgersBindingSource
            // 
            this.pledgersBindingSource.DataMember = "pledgers";
            this.pledgersBindingSource.DataSource = this.donorEnvDataSet;
            // 
            // donorEnvDataSet
            // 
            this.donorEnvDataSet.DataSetName = "donorEnvDataSet";
            this.donorEnvDataSet.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(38, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Name:";
            // 
            // idTxtBx
            // 
            this.idTxtBx.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.pledgersBindingSource, "id", true));
            this.idTxtBx.Location = new System.Drawing.Point(57, 59);
            this.idTxtBx.Name = "idTxtBx";
            this.idTxtBx.Size = new System.Drawing.Size(55, 20);
            this.idTxtBx.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(33, 62);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(18, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "ID";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(133, 62);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(52, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Envelope";
            // 
            // envTxtBx
            // 
            this.envTxtBx.Location = new System.Drawing.Point(191, 59);
            this.envTxtBx.Name = "envTxtBx";
            this.envTxtBx.Size = new System.Drawing.Size(56, 20);
            this.envTxtBx.TabIndex = 4;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(5, 91);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(68, 26);
            this.label4.TabIndex = 6;
            this.label4.Text = "QuickBooks \r\nName:";
            // 
            // qbNameTxtBx
            // 
            this.qbNameTxtBx.Location = new System.Drawing.Point(72, 97);
            this.qbNameTxtBx.Name = "qbNameTxtBx";
            this.qbNameTxtBx.Size = new System.Drawing.Size(208, 20);
            this.qbNameTxtBx.TabIndex = 7;
            // 
            // OkBtn
            // 
            this.OkBtn.Location = new System.Drawing.Point(36, 131);
            this.OkBtn.Name = "OkBtn";
            this.OkBtn.Size = new System.Drawing.Size(75, 23);
            this.OkBtn.TabIndex = 8;
            this.OkBtn.Text = "OK";
            this.OkBtn.UseVisualStyleBackColor = true;
            this.OkBtn.Click += new System.EventHandler(this.OkBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.Location = new System.Drawing.Point(191, 131);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.cancelBtn.TabIndex = 9;
            this.cancelBtn.Text = "Cancel";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // pledgersTableAdapter
            // 
            this.pledgersTableAdapter.ClearBeforeFill = true;
            // 
            // envelopesTableAdapter
            // 
            this.envelopesTableAdapter.ClearBeforeFill = true;
            // 
            // odbcConnection1
            // 
            this.odbcConnection1.ConnectionString = "Dsn=localdbsource;database=pledgedb;option=0;pwd=<password>;port=0;server=localhost" +
                ";uid=<user>";
            // 
            // SetEnvelope
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(299, 175);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.OkBtn);
            this.Controls.Add(this.qbNameTxtBx);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.envTxtBx);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.idTxtBx);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.nameCmbBx);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SetEnvelope";
            this.Text = "SetEnvelope";
            this.Load += new System.EventHandler(this.SetEnvelope_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pledgersBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.donorEnvDataSet)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox nameCmbBx;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox idTxtBx;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox envTxtBx;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox qbNameTxtBx;
        private System.Windows.Forms.Button OkBtn;
        private System.Windows.Forms.Button cancelBtn;
        private donorEnvDataSet donorEnvDataSet;
        private System.Windows.Forms.BindingSource pledgersBindingSource;
        private Pledge.donorEnvDataSetTableAdapters.pledgersTableAdapter pledgersTableAdapter;
        private Pledge.donorEnvDataSetTableAdapters.envelopesTableAdapter envelopesTableAdapter;
        private System.Data.Odbc.OdbcConnection odbcConnection1;
    }
}
