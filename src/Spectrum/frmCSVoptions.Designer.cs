namespace Spectrum
{
	partial class frmCSVoptions
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.txtFileName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.nmFileNumber = new System.Windows.Forms.NumericUpDown();
			this.grpData = new System.Windows.Forms.GroupBox();
			this.rbScreenData = new System.Windows.Forms.RadioButton();
			this.rbFullData = new System.Windows.Forms.RadioButton();
			this.chkIncludeIndex = new System.Windows.Forms.CheckBox();
			this.chkIncludeFrequency = new System.Windows.Forms.CheckBox();
			this.grpDelimiter = new System.Windows.Forms.GroupBox();
			this.rbComma = new System.Windows.Forms.RadioButton();
			this.rbSemicolon = new System.Windows.Forms.RadioButton();
			this.rbTab = new System.Windows.Forms.RadioButton();
			this.rbSpace = new System.Windows.Forms.RadioButton();
			this.rbCustom = new System.Windows.Forms.RadioButton();
			this.txtCustomDelim = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.nmFileNumber)).BeginInit();
			this.grpData.SuspendLayout();
			this.grpDelimiter.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 15);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(52, 13);
			this.label1.TabIndex = 10;
			this.label1.Text = "File name";
			// 
			// txtFileName
			// 
			this.txtFileName.Location = new System.Drawing.Point(118, 12);
			this.txtFileName.Name = "txtFileName";
			this.txtFileName.Size = new System.Drawing.Size(124, 20);
			this.txtFileName.TabIndex = 0;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 41);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(85, 13);
			this.label2.TabIndex = 11;
			this.label2.Text = "Next file number";
			// 
			// nmFileNumber
			// 
			this.nmFileNumber.Location = new System.Drawing.Point(118, 38);
			this.nmFileNumber.Maximum = new decimal(new int[] {
			2147483647,
			0,
			0,
			0});
			this.nmFileNumber.Name = "nmFileNumber";
			this.nmFileNumber.Size = new System.Drawing.Size(80, 20);
			this.nmFileNumber.TabIndex = 1;
			// 
			// grpData
			// 
			this.grpData.Controls.Add(this.rbScreenData);
			this.grpData.Controls.Add(this.rbFullData);
			this.grpData.Location = new System.Drawing.Point(12, 68);
			this.grpData.Name = "grpData";
			this.grpData.Size = new System.Drawing.Size(230, 68);
			this.grpData.TabIndex = 2;
			this.grpData.TabStop = false;
			this.grpData.Text = "Data";
			// 
			// rbScreenData
			// 
			this.rbScreenData.AutoSize = true;
			this.rbScreenData.Location = new System.Drawing.Point(10, 19);
			this.rbScreenData.Name = "rbScreenData";
			this.rbScreenData.Size = new System.Drawing.Size(190, 17);
			this.rbScreenData.TabIndex = 0;
			this.rbScreenData.TabStop = true;
			this.rbScreenData.Text = "Screen data (one value per point)";
			this.rbScreenData.UseVisualStyleBackColor = true;
			// 
			// rbFullData
			// 
			this.rbFullData.AutoSize = true;
			this.rbFullData.Location = new System.Drawing.Point(10, 42);
			this.rbFullData.Name = "rbFullData";
			this.rbFullData.Size = new System.Drawing.Size(160, 17);
			this.rbFullData.TabIndex = 1;
			this.rbFullData.TabStop = true;
			this.rbFullData.Text = "Full data (every FFT bin)";
			this.rbFullData.UseVisualStyleBackColor = true;
			// 
			// chkIncludeIndex
			// 
			this.chkIncludeIndex.AutoSize = true;
			this.chkIncludeIndex.Location = new System.Drawing.Point(12, 146);
			this.chkIncludeIndex.Name = "chkIncludeIndex";
			this.chkIncludeIndex.Size = new System.Drawing.Size(90, 17);
			this.chkIncludeIndex.TabIndex = 3;
			this.chkIncludeIndex.Text = "Include index";
			this.chkIncludeIndex.UseVisualStyleBackColor = true;
			// 
			// chkIncludeFrequency
			// 
			this.chkIncludeFrequency.AutoSize = true;
			this.chkIncludeFrequency.Location = new System.Drawing.Point(12, 169);
			this.chkIncludeFrequency.Name = "chkIncludeFrequency";
			this.chkIncludeFrequency.Size = new System.Drawing.Size(112, 17);
			this.chkIncludeFrequency.TabIndex = 4;
			this.chkIncludeFrequency.Text = "Include frequency";
			this.chkIncludeFrequency.UseVisualStyleBackColor = true;
			// 
			// grpDelimiter
			// 
			this.grpDelimiter.Controls.Add(this.rbComma);
			this.grpDelimiter.Controls.Add(this.rbSemicolon);
			this.grpDelimiter.Controls.Add(this.rbTab);
			this.grpDelimiter.Controls.Add(this.rbSpace);
			this.grpDelimiter.Controls.Add(this.rbCustom);
			this.grpDelimiter.Controls.Add(this.txtCustomDelim);
			this.grpDelimiter.Location = new System.Drawing.Point(258, 12);
			this.grpDelimiter.Name = "grpDelimiter";
			this.grpDelimiter.Size = new System.Drawing.Size(150, 142);
			this.grpDelimiter.TabIndex = 5;
			this.grpDelimiter.TabStop = false;
			this.grpDelimiter.Text = "Delimiter";
			// 
			// rbComma
			// 
			this.rbComma.AutoSize = true;
			this.rbComma.Location = new System.Drawing.Point(10, 19);
			this.rbComma.Name = "rbComma";
			this.rbComma.Size = new System.Drawing.Size(70, 17);
			this.rbComma.TabIndex = 0;
			this.rbComma.TabStop = true;
			this.rbComma.Text = "Comma ,";
			this.rbComma.UseVisualStyleBackColor = true;
			// 
			// rbSemicolon
			// 
			this.rbSemicolon.AutoSize = true;
			this.rbSemicolon.Location = new System.Drawing.Point(10, 42);
			this.rbSemicolon.Name = "rbSemicolon";
			this.rbSemicolon.Size = new System.Drawing.Size(84, 17);
			this.rbSemicolon.TabIndex = 1;
			this.rbSemicolon.TabStop = true;
			this.rbSemicolon.Text = "Semicolon ;";
			this.rbSemicolon.UseVisualStyleBackColor = true;
			// 
			// rbTab
			// 
			this.rbTab.AutoSize = true;
			this.rbTab.Location = new System.Drawing.Point(10, 65);
			this.rbTab.Name = "rbTab";
			this.rbTab.Size = new System.Drawing.Size(44, 17);
			this.rbTab.TabIndex = 2;
			this.rbTab.TabStop = true;
			this.rbTab.Text = "Tab";
			this.rbTab.UseVisualStyleBackColor = true;
			// 
			// rbSpace
			// 
			this.rbSpace.AutoSize = true;
			this.rbSpace.Location = new System.Drawing.Point(10, 88);
			this.rbSpace.Name = "rbSpace";
			this.rbSpace.Size = new System.Drawing.Size(56, 17);
			this.rbSpace.TabIndex = 3;
			this.rbSpace.TabStop = true;
			this.rbSpace.Text = "Space";
			this.rbSpace.UseVisualStyleBackColor = true;
			// 
			// rbCustom
			// 
			this.rbCustom.AutoSize = true;
			this.rbCustom.Location = new System.Drawing.Point(10, 111);
			this.rbCustom.Name = "rbCustom";
			this.rbCustom.Size = new System.Drawing.Size(51, 17);
			this.rbCustom.TabIndex = 4;
			this.rbCustom.TabStop = true;
			this.rbCustom.Text = "Other";
			this.rbCustom.UseVisualStyleBackColor = true;
			// 
			// txtCustomDelim
			// 
			this.txtCustomDelim.Location = new System.Drawing.Point(80, 110);
			this.txtCustomDelim.Name = "txtCustomDelim";
			this.txtCustomDelim.Size = new System.Drawing.Size(50, 20);
			this.txtCustomDelim.TabIndex = 5;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(284, 196);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(58, 23);
			this.btnOK.TabIndex = 6;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(350, 196);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(58, 23);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// frmCSVoptions
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(420, 231);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.grpDelimiter);
			this.Controls.Add(this.chkIncludeFrequency);
			this.Controls.Add(this.chkIncludeIndex);
			this.Controls.Add(this.grpData);
			this.Controls.Add(this.nmFileNumber);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.txtFileName);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmCSVoptions";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "CSV options";
			((System.ComponentModel.ISupportInitialize)(this.nmFileNumber)).EndInit();
			this.grpData.ResumeLayout(false);
			this.grpData.PerformLayout();
			this.grpDelimiter.ResumeLayout(false);
			this.grpDelimiter.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtFileName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.NumericUpDown nmFileNumber;
		private System.Windows.Forms.GroupBox grpData;
		private System.Windows.Forms.RadioButton rbScreenData;
		private System.Windows.Forms.RadioButton rbFullData;
		private System.Windows.Forms.CheckBox chkIncludeIndex;
		private System.Windows.Forms.CheckBox chkIncludeFrequency;
		private System.Windows.Forms.GroupBox grpDelimiter;
		private System.Windows.Forms.RadioButton rbComma;
		private System.Windows.Forms.RadioButton rbSemicolon;
		private System.Windows.Forms.RadioButton rbTab;
		private System.Windows.Forms.RadioButton rbSpace;
		private System.Windows.Forms.RadioButton rbCustom;
		private System.Windows.Forms.TextBox txtCustomDelim;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
	}
}
