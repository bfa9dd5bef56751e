namespace Spectrum
{
	partial class frmOptionsDialogue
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmOptionsDialogue));
			this.btnClose = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnApply = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.txtScreenShotName = new System.Windows.Forms.TextBox();
			this.lblDiplayColoursCaption = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.dlgColour = new System.Windows.Forms.ColorDialog();
			this.btnSetDefaultColours = new System.Windows.Forms.Button();
			this.pnl_Screen_Colour = new System.Windows.Forms.Panel();
			this.pnl_Graticule_Colour = new System.Windows.Forms.Panel();
			this.pnl_Peak_Marker_Colour = new System.Windows.Forms.Panel();
			this.pnl_Marker_F_Colour = new System.Windows.Forms.Panel();
			this.pnl_Marker_D_Colour = new System.Windows.Forms.Panel();
			this.pnl_Marker_C_Colour = new System.Windows.Forms.Panel();
			this.pnl_Marker_B_Colour = new System.Windows.Forms.Panel();
			this.pnl_Marker_A_Colour = new System.Windows.Forms.Panel();
			this.pnl_Trace_4_Colour = new System.Windows.Forms.Panel();
			this.pnl_Trace_3_Colour = new System.Windows.Forms.Panel();
			this.pnl_Trace_2_Colour = new System.Windows.Forms.Panel();
			this.pnl_Trace_1_Colour = new System.Windows.Forms.Panel();
			this.pnl_Trace_M_Colour = new System.Windows.Forms.Panel();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.mtxtScreenShotNumber = new System.Windows.Forms.MaskedTextBox();
			this.chkUSAspelling = new System.Windows.Forms.CheckBox();
			this.btnRestoreDefaults = new System.Windows.Forms.Button();
			this.chkUseDefaultSettingsAtStartup = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.cmbDDStype = new System.Windows.Forms.ComboBox();
			this.label11 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.label17 = new System.Windows.Forms.Label();
			this.label18 = new System.Windows.Forms.Label();
			this.label19 = new System.Windows.Forms.Label();
			this.label20 = new System.Windows.Forms.Label();
			this.label21 = new System.Windows.Forms.Label();
			this.label22 = new System.Windows.Forms.Label();
			this.label23 = new System.Windows.Forms.Label();
			this.label24 = new System.Windows.Forms.Label();
			this.label25 = new System.Windows.Forms.Label();
			this.label27 = new System.Windows.Forms.Label();
			this.label28 = new System.Windows.Forms.Label();
			this.cmbResetPin = new System.Windows.Forms.ComboBox();
			this.cmbDataPin = new System.Windows.Forms.ComboBox();
			this.cmbSyncPin = new System.Windows.Forms.ComboBox();
			this.cmbClockPin = new System.Windows.Forms.ComboBox();
			this.cmbUpdatePin = new System.Windows.Forms.ComboBox();
			this.lblTrackingGenStatus = new System.Windows.Forms.Label();
			this.pnl_Screen_Colour.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnClose
			// 
			this.btnClose.Location = new System.Drawing.Point(472, 353);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(58, 23);
			this.btnClose.TabIndex = 18;
			this.btnClose.Text = "Close";
			this.btnClose.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(340, 353);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(58, 23);
			this.btnCancel.TabIndex = 0;
			this.btnCancel.TabStop = false;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnApply
			// 
			this.btnApply.Enabled = false;
			this.btnApply.Location = new System.Drawing.Point(406, 353);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(58, 23);
			this.btnApply.TabIndex = 19;
			this.btnApply.Text = "Apply";
			this.btnApply.UseVisualStyleBackColor = true;
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(234, 189);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(109, 13);
			this.label2.TabIndex = 25;
			this.label2.Text = "Screen-shot file name";
			// 
			// txtScreenShotName
			// 
			this.txtScreenShotName.Location = new System.Drawing.Point(234, 208);
			this.txtScreenShotName.Name = "txtScreenShotName";
			this.txtScreenShotName.Size = new System.Drawing.Size(133, 20);
			this.txtScreenShotName.TabIndex = 12;
			this.txtScreenShotName.TextChanged += new System.EventHandler(this.txtScreenShotName_TextChanged);
			// 
			// lblDiplayColoursCaption
			// 
			this.lblDiplayColoursCaption.AutoSize = true;
			this.lblDiplayColoursCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblDiplayColoursCaption.Location = new System.Drawing.Point(13, 16);
			this.lblDiplayColoursCaption.Name = "lblDiplayColoursCaption";
			this.lblDiplayColoursCaption.Size = new System.Drawing.Size(93, 13);
			this.lblDiplayColoursCaption.TabIndex = 26;
			this.lblDiplayColoursCaption.Text = "Display colours";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(389, 188);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(79, 13);
			this.label4.TabIndex = 28;
			this.label4.Text = "Current number";
			// 
			// btnSetDefaultColours
			// 
			this.btnSetDefaultColours.Location = new System.Drawing.Point(112, 11);
			this.btnSetDefaultColours.Name = "btnSetDefaultColours";
			this.btnSetDefaultColours.Size = new System.Drawing.Size(86, 22);
			this.btnSetDefaultColours.TabIndex = 1;
			this.btnSetDefaultColours.Text = "Default colours";
			this.btnSetDefaultColours.UseVisualStyleBackColor = true;
			this.btnSetDefaultColours.Click += new System.EventHandler(this.btnSetDefaultColours_Click);
			// 
			// pnl_Screen_Colour
			// 
			this.pnl_Screen_Colour.Controls.Add(this.pnl_Graticule_Colour);
			this.pnl_Screen_Colour.Controls.Add(this.pnl_Peak_Marker_Colour);
			this.pnl_Screen_Colour.Controls.Add(this.pnl_Marker_F_Colour);
			this.pnl_Screen_Colour.Controls.Add(this.pnl_Marker_D_Colour);
			this.pnl_Screen_Colour.Controls.Add(this.pnl_Marker_C_Colour);
			this.pnl_Screen_Colour.Controls.Add(this.pnl_Marker_B_Colour);
			this.pnl_Screen_Colour.Controls.Add(this.pnl_Marker_A_Colour);
			this.pnl_Screen_Colour.Controls.Add(this.pnl_Trace_4_Colour);
			this.pnl_Screen_Colour.Controls.Add(this.pnl_Trace_3_Colour);
			this.pnl_Screen_Colour.Controls.Add(this.pnl_Trace_2_Colour);
			this.pnl_Screen_Colour.Controls.Add(this.pnl_Trace_1_Colour);
			this.pnl_Screen_Colour.Controls.Add(this.pnl_Trace_M_Colour);
			this.pnl_Screen_Colour.Location = new System.Drawing.Point(111, 48);
			this.pnl_Screen_Colour.Name = "pnl_Screen_Colour";
			this.pnl_Screen_Colour.Size = new System.Drawing.Size(86, 327);
			this.pnl_Screen_Colour.TabIndex = 8;
			this.pnl_Screen_Colour.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pnl_Screen_Colour_MouseClick);
			// 
			// pnl_Graticule_Colour
			// 
			this.pnl_Graticule_Colour.Location = new System.Drawing.Point(13, 268);
			this.pnl_Graticule_Colour.Name = "pnl_Graticule_Colour";
			this.pnl_Graticule_Colour.Size = new System.Drawing.Size(59, 10);
			this.pnl_Graticule_Colour.TabIndex = 14;
			this.pnl_Graticule_Colour.Click += new System.EventHandler(this.pnl_Graticule_Colour_Click);
			// 
			// pnl_Peak_Marker_Colour
			// 
			this.pnl_Peak_Marker_Colour.Location = new System.Drawing.Point(13, 245);
			this.pnl_Peak_Marker_Colour.Name = "pnl_Peak_Marker_Colour";
			this.pnl_Peak_Marker_Colour.Size = new System.Drawing.Size(59, 10);
			this.pnl_Peak_Marker_Colour.TabIndex = 13;
			this.pnl_Peak_Marker_Colour.Click += new System.EventHandler(this.pnl_Peak_Marker_Colour_Click);
			// 
			// pnl_Marker_F_Colour
			// 
			this.pnl_Marker_F_Colour.Location = new System.Drawing.Point(13, 222);
			this.pnl_Marker_F_Colour.Name = "pnl_Marker_F_Colour";
			this.pnl_Marker_F_Colour.Size = new System.Drawing.Size(59, 10);
			this.pnl_Marker_F_Colour.TabIndex = 12;
			this.pnl_Marker_F_Colour.Click += new System.EventHandler(this.pnl_Marker_F_Colour_Click);
			// 
			// pnl_Marker_D_Colour
			// 
			this.pnl_Marker_D_Colour.Location = new System.Drawing.Point(13, 199);
			this.pnl_Marker_D_Colour.Name = "pnl_Marker_D_Colour";
			this.pnl_Marker_D_Colour.Size = new System.Drawing.Size(59, 10);
			this.pnl_Marker_D_Colour.TabIndex = 11;
			this.pnl_Marker_D_Colour.Click += new System.EventHandler(this.pnl_Marker_D_Colour_Click);
			// 
			// pnl_Marker_C_Colour
			// 
			this.pnl_Marker_C_Colour.Location = new System.Drawing.Point(13, 176);
			this.pnl_Marker_C_Colour.Name = "pnl_Marker_C_Colour";
			this.pnl_Marker_C_Colour.Size = new System.Drawing.Size(59, 10);
			this.pnl_Marker_C_Colour.TabIndex = 10;
			this.pnl_Marker_C_Colour.Click += new System.EventHandler(this.pnl_Marker_C_Colour_Click);
			// 
			// pnl_Marker_B_Colour
			// 
			this.pnl_Marker_B_Colour.Location = new System.Drawing.Point(13, 153);
			this.pnl_Marker_B_Colour.Name = "pnl_Marker_B_Colour";
			this.pnl_Marker_B_Colour.Size = new System.Drawing.Size(59, 10);
			this.pnl_Marker_B_Colour.TabIndex = 9;
			this.pnl_Marker_B_Colour.Click += new System.EventHandler(this.pnl_Marker_B_Colour_Click);
			// 
			// pnl_Marker_A_Colour
			// 
			this.pnl_Marker_A_Colour.Location = new System.Drawing.Point(13, 130);
			this.pnl_Marker_A_Colour.Name = "pnl_Marker_A_Colour";
			this.pnl_Marker_A_Colour.Size = new System.Drawing.Size(59, 10);
			this.pnl_Marker_A_Colour.TabIndex = 8;
			this.pnl_Marker_A_Colour.Click += new System.EventHandler(this.pnl_Marker_A_Colour_Click);
			// 
			// pnl_Trace_4_Colour
			// 
			this.pnl_Trace_4_Colour.Location = new System.Drawing.Point(13, 103);
			this.pnl_Trace_4_Colour.Name = "pnl_Trace_4_Colour";
			this.pnl_Trace_4_Colour.Size = new System.Drawing.Size(59, 10);
			this.pnl_Trace_4_Colour.TabIndex = 6;
			this.pnl_Trace_4_Colour.Click += new System.EventHandler(this.pnl_Trace_4_Colour_Click);
			// 
			// pnl_Trace_3_Colour
			// 
			this.pnl_Trace_3_Colour.Location = new System.Drawing.Point(13, 80);
			this.pnl_Trace_3_Colour.Name = "pnl_Trace_3_Colour";
			this.pnl_Trace_3_Colour.Size = new System.Drawing.Size(59, 10);
			this.pnl_Trace_3_Colour.TabIndex = 5;
			this.pnl_Trace_3_Colour.Click += new System.EventHandler(this.pnl_Trace_3_Colour_Click);
			// 
			// pnl_Trace_2_Colour
			// 
			this.pnl_Trace_2_Colour.Location = new System.Drawing.Point(13, 57);
			this.pnl_Trace_2_Colour.Name = "pnl_Trace_2_Colour";
			this.pnl_Trace_2_Colour.Size = new System.Drawing.Size(59, 10);
			this.pnl_Trace_2_Colour.TabIndex = 4;
			this.pnl_Trace_2_Colour.Click += new System.EventHandler(this.pnl_Trace_2_Colour_Click);
			// 
			// pnl_Trace_1_Colour
			// 
			this.pnl_Trace_1_Colour.Location = new System.Drawing.Point(13, 34);
			this.pnl_Trace_1_Colour.Name = "pnl_Trace_1_Colour";
			this.pnl_Trace_1_Colour.Size = new System.Drawing.Size(59, 10);
			this.pnl_Trace_1_Colour.TabIndex = 3;
			this.pnl_Trace_1_Colour.Click += new System.EventHandler(this.pnl_Trace_1_Colour_Click);
			// 
			// pnl_Trace_M_Colour
			// 
			this.pnl_Trace_M_Colour.Location = new System.Drawing.Point(13, 11);
			this.pnl_Trace_M_Colour.Name = "pnl_Trace_M_Colour";
			this.pnl_Trace_M_Colour.Size = new System.Drawing.Size(59, 10);
			this.pnl_Trace_M_Colour.TabIndex = 2;
			this.pnl_Trace_M_Colour.Click += new System.EventHandler(this.pnl_Trace_M_Colour_Click);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label5.Location = new System.Drawing.Point(234, 57);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(30, 13);
			this.label5.TabIndex = 33;
			this.label5.Text = "DDS";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(234, 111);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(30, 13);
			this.label6.TabIndex = 34;
			this.label6.Text = "Data";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(234, 85);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(34, 13);
			this.label7.TabIndex = 35;
			this.label7.Text = "Clock";
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(331, 110);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(35, 13);
			this.label8.TabIndex = 36;
			this.label8.Text = "Reset";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(331, 85);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(42, 13);
			this.label9.TabIndex = 37;
			this.label9.Text = "Update";
			// 
			// mtxtScreenShotNumber
			// 
			this.mtxtScreenShotNumber.Location = new System.Drawing.Point(392, 208);
			this.mtxtScreenShotNumber.Mask = "00000";
			this.mtxtScreenShotNumber.Name = "mtxtScreenShotNumber";
			this.mtxtScreenShotNumber.Size = new System.Drawing.Size(48, 20);
			this.mtxtScreenShotNumber.TabIndex = 13;
			this.mtxtScreenShotNumber.ValidatingType = typeof(int);
			this.mtxtScreenShotNumber.PromptChar = ' ';
			this.mtxtScreenShotNumber.TextChanged += new System.EventHandler(this.mtxtScreenShotNumber_TextChanged);
			// 
			// chkUSAspelling
			// 
			this.chkUSAspelling.AutoSize = true;
			this.chkUSAspelling.Location = new System.Drawing.Point(234, 270);
			this.chkUSAspelling.Name = "chkUSAspelling";
			this.chkUSAspelling.Size = new System.Drawing.Size(88, 17);
			this.chkUSAspelling.TabIndex = 9;
			this.chkUSAspelling.Text = "USA Spelling";
			this.chkUSAspelling.UseVisualStyleBackColor = true;
			this.chkUSAspelling.CheckedChanged += new System.EventHandler(this.chkUSAspelling_CheckedChanged);
			// 
			// btnRestoreDefaults
			// 
			this.btnRestoreDefaults.Location = new System.Drawing.Point(234, 353);
			this.btnRestoreDefaults.Name = "btnRestoreDefaults";
			this.btnRestoreDefaults.Size = new System.Drawing.Size(83, 22);
			this.btnRestoreDefaults.TabIndex = 38;
			this.btnRestoreDefaults.Text = "Set defaults";
			this.btnRestoreDefaults.UseVisualStyleBackColor = true;
			this.btnRestoreDefaults.Click += new System.EventHandler(this.btnRestoreDefaults_Click);
			// 
			// chkUseDefaultSettingsAtStartup
			// 
			this.chkUseDefaultSettingsAtStartup.AutoSize = true;
			this.chkUseDefaultSettingsAtStartup.Location = new System.Drawing.Point(234, 246);
			this.chkUseDefaultSettingsAtStartup.Name = "chkUseDefaultSettingsAtStartup";
			this.chkUseDefaultSettingsAtStartup.Size = new System.Drawing.Size(166, 17);
			this.chkUseDefaultSettingsAtStartup.TabIndex = 39;
			this.chkUseDefaultSettingsAtStartup.Text = "Use default settings at startup";
			this.chkUseDefaultSettingsAtStartup.UseVisualStyleBackColor = true;
			this.chkUseDefaultSettingsAtStartup.CheckedChanged += new System.EventHandler(this.chkUseDefaultSettingsAtStartup_CheckedChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(234, 138);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(31, 13);
			this.label1.TabIndex = 41;
			this.label1.Text = "Sync";
			// 
			// cmbDDStype
			// 
			this.cmbDDStype.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbDDStype.FormattingEnabled = true;
			this.cmbDDStype.Items.AddRange(new object[] {
			"AD9850",
			"AD9851",
			"Custom"});
			this.cmbDDStype.Location = new System.Drawing.Point(272, 54);
			this.cmbDDStype.Name = "cmbDDStype";
			this.cmbDDStype.Size = new System.Drawing.Size(76, 21);
			this.cmbDDStype.TabIndex = 42;
			this.cmbDDStype.SelectedIndexChanged += new System.EventHandler(this.cmbDDStype_SelectedIndexChanged);
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(16, 353);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(41, 13);
			this.label11.TabIndex = 51;
			this.label11.Text = "Screen";
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(16, 313);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(49, 13);
			this.label14.TabIndex = 48;
			this.label14.Text = "Graticule";
			// 
			// label17
			// 
			this.label17.AutoSize = true;
			this.label17.Location = new System.Drawing.Point(16, 126);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(44, 13);
			this.label17.TabIndex = 45;
			this.label17.Text = "Trace 3";
			// 
			// label18
			// 
			this.label18.AutoSize = true;
			this.label18.Location = new System.Drawing.Point(16, 102);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(44, 13);
			this.label18.TabIndex = 52;
			this.label18.Text = "Trace 2";
			// 
			// label19
			// 
			this.label19.AutoSize = true;
			this.label19.Location = new System.Drawing.Point(16, 79);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(44, 13);
			this.label19.TabIndex = 53;
			this.label19.Text = "Trace 1";
			// 
			// label20
			// 
			this.label20.AutoSize = true;
			this.label20.Location = new System.Drawing.Point(16, 56);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(47, 13);
			this.label20.TabIndex = 54;
			this.label20.Text = "Trace M";
			// 
			// label21
			// 
			this.label21.AutoSize = true;
			this.label21.Location = new System.Drawing.Point(16, 148);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(44, 13);
			this.label21.TabIndex = 55;
			this.label21.Text = "Trace 4";
			// 
			// label22
			// 
			this.label22.AutoSize = true;
			this.label22.Location = new System.Drawing.Point(16, 175);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size(50, 13);
			this.label22.TabIndex = 56;
			this.label22.Text = "Marker A";
			// 
			// label23
			// 
			this.label23.AutoSize = true;
			this.label23.Location = new System.Drawing.Point(16, 221);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(50, 13);
			this.label23.TabIndex = 57;
			this.label23.Text = "Marker C";
			// 
			// label24
			// 
			this.label24.AutoSize = true;
			this.label24.Location = new System.Drawing.Point(16, 246);
			this.label24.Name = "label24";
			this.label24.Size = new System.Drawing.Size(51, 13);
			this.label24.TabIndex = 58;
			this.label24.Text = "Marker D";
			// 
			// label25
			// 
			this.label25.AutoSize = true;
			this.label25.Location = new System.Drawing.Point(16, 198);
			this.label25.Name = "label25";
			this.label25.Size = new System.Drawing.Size(50, 13);
			this.label25.TabIndex = 59;
			this.label25.Text = "Marker B";
			// 
			// label27
			// 
			this.label27.AutoSize = true;
			this.label27.Location = new System.Drawing.Point(16, 267);
			this.label27.Name = "label27";
			this.label27.Size = new System.Drawing.Size(79, 13);
			this.label27.TabIndex = 61;
			this.label27.Text = "Floating marker";
			// 
			// label28
			// 
			this.label28.AutoSize = true;
			this.label28.Location = new System.Drawing.Point(16, 290);
			this.label28.Name = "label28";
			this.label28.Size = new System.Drawing.Size(67, 13);
			this.label28.TabIndex = 62;
			this.label28.Text = "Peak marker";
			// 
			// cmbResetPin
			// 
			this.cmbResetPin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbResetPin.FormattingEnabled = true;
			this.cmbResetPin.Items.AddRange(new object[] {
			"2",
			"3",
			"4",
			"5",
			"6",
			"7",
			"8",
			"9",
			"10",
			"11",
			"12",
			"13"});
			this.cmbResetPin.Location = new System.Drawing.Point(378, 107);
			this.cmbResetPin.Name = "cmbResetPin";
			this.cmbResetPin.Size = new System.Drawing.Size(39, 21);
			this.cmbResetPin.TabIndex = 63;
			this.cmbResetPin.SelectedIndexChanged += new System.EventHandler(this.cmbResetPin_SelectedIndexChanged);
			// 
			// cmbDataPin
			// 
			this.cmbDataPin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbDataPin.FormattingEnabled = true;
			this.cmbDataPin.Items.AddRange(new object[] {
			"2",
			"3",
			"4",
			"5",
			"6",
			"7",
			"8",
			"9",
			"10",
			"11",
			"12",
			"13"});
			this.cmbDataPin.Location = new System.Drawing.Point(272, 108);
			this.cmbDataPin.Name = "cmbDataPin";
			this.cmbDataPin.Size = new System.Drawing.Size(39, 21);
			this.cmbDataPin.TabIndex = 64;
			this.cmbDataPin.SelectedIndexChanged += new System.EventHandler(this.cmbDataPin_SelectedIndexChanged);
			// 
			// cmbSyncPin
			// 
			this.cmbSyncPin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbSyncPin.FormattingEnabled = true;
			this.cmbSyncPin.Items.AddRange(new object[] {
			"2",
			"3",
			"4",
			"5",
			"6",
			"7",
			"8",
			"9",
			"10",
			"11",
			"12",
			"13"});
			this.cmbSyncPin.Location = new System.Drawing.Point(272, 135);
			this.cmbSyncPin.Name = "cmbSyncPin";
			this.cmbSyncPin.Size = new System.Drawing.Size(39, 21);
			this.cmbSyncPin.TabIndex = 65;
			this.cmbSyncPin.SelectedIndexChanged += new System.EventHandler(this.cmbSyncPin_SelectedIndexChanged);
			// 
			// cmbClockPin
			// 
			this.cmbClockPin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbClockPin.FormattingEnabled = true;
			this.cmbClockPin.Items.AddRange(new object[] {
			"2",
			"3",
			"4",
			"5",
			"6",
			"7",
			"8",
			"9",
			"10",
			"11",
			"12",
			"13"});
			this.cmbClockPin.Location = new System.Drawing.Point(272, 81);
			this.cmbClockPin.Name = "cmbClockPin";
			this.cmbClockPin.Size = new System.Drawing.Size(39, 21);
			this.cmbClockPin.TabIndex = 66;
			this.cmbClockPin.SelectedIndexChanged += new System.EventHandler(this.cmbClockPin_SelectedIndexChanged);
			// 
			// cmbUpdatePin
			// 
			this.cmbUpdatePin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbUpdatePin.FormattingEnabled = true;
			this.cmbUpdatePin.Items.AddRange(new object[] {
			"2",
			"3",
			"4",
			"5",
			"6",
			"7",
			"8",
			"9",
			"10",
			"11",
			"12",
			"13"});
			this.cmbUpdatePin.Location = new System.Drawing.Point(378, 82);
			this.cmbUpdatePin.Name = "cmbUpdatePin";
			this.cmbUpdatePin.Size = new System.Drawing.Size(39, 21);
			this.cmbUpdatePin.TabIndex = 67;
			this.cmbUpdatePin.SelectedIndexChanged += new System.EventHandler(this.cmbUpdatePin_SelectedIndexChanged);
			// 
			// lblTrackingGenStatus
			// 
			this.lblTrackingGenStatus.AutoSize = true;
			this.lblTrackingGenStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblTrackingGenStatus.Location = new System.Drawing.Point(234, 20);
			this.lblTrackingGenStatus.Name = "lblTrackingGenStatus";
			this.lblTrackingGenStatus.Size = new System.Drawing.Size(211, 13);
			this.lblTrackingGenStatus.TabIndex = 68;
			this.lblTrackingGenStatus.Text = "Tracking generator - Not connected";
			// 
			// frmOptionsDialogue
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(545, 386);
			this.ControlBox = false;
			this.Controls.Add(this.lblTrackingGenStatus);
			this.Controls.Add(this.cmbDDStype);
			this.Controls.Add(this.cmbUpdatePin);
			this.Controls.Add(this.label28);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.cmbClockPin);
			this.Controls.Add(this.label27);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.cmbSyncPin);
			this.Controls.Add(this.label25);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.label24);
			this.Controls.Add(this.cmbDataPin);
			this.Controls.Add(this.label23);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.label22);
			this.Controls.Add(this.cmbResetPin);
			this.Controls.Add(this.label21);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.label20);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label19);
			this.Controls.Add(this.label18);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.label14);
			this.Controls.Add(this.label17);
			this.Controls.Add(this.chkUseDefaultSettingsAtStartup);
			this.Controls.Add(this.btnRestoreDefaults);
			this.Controls.Add(this.chkUSAspelling);
			this.Controls.Add(this.mtxtScreenShotNumber);
			this.Controls.Add(this.pnl_Screen_Colour);
			this.Controls.Add(this.btnSetDefaultColours);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.lblDiplayColoursCaption);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.txtScreenShotName);
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "frmOptionsDialogue";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "RSP Spectrum Analyser - Options";
			this.pnl_Screen_Colour.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnApply;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtScreenShotName;
		private System.Windows.Forms.Label lblDiplayColoursCaption;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ColorDialog dlgColour;
		private System.Windows.Forms.Button btnSetDefaultColours;
		private System.Windows.Forms.Panel pnl_Screen_Colour;
		private System.Windows.Forms.Panel pnl_Trace_4_Colour;
		private System.Windows.Forms.Panel pnl_Trace_3_Colour;
		private System.Windows.Forms.Panel pnl_Trace_2_Colour;
		private System.Windows.Forms.Panel pnl_Trace_1_Colour;
		private System.Windows.Forms.Panel pnl_Trace_M_Colour;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.MaskedTextBox mtxtScreenShotNumber;
		public System.Windows.Forms.CheckBox chkUSAspelling;
		private System.Windows.Forms.Button btnRestoreDefaults;
		public System.Windows.Forms.CheckBox chkUseDefaultSettingsAtStartup;
		private System.Windows.Forms.Label label1;
		public System.Windows.Forms.ComboBox cmbDDStype;
		public System.Windows.Forms.Label label11;
		public System.Windows.Forms.Label label14;
		public System.Windows.Forms.Label label17;
		public System.Windows.Forms.Label label18;
		public System.Windows.Forms.Label label19;
		public System.Windows.Forms.Label label20;
		public System.Windows.Forms.Label label21;
		public System.Windows.Forms.Label label22;
		public System.Windows.Forms.Label label23;
		public System.Windows.Forms.Label label24;
		public System.Windows.Forms.Label label25;
		public System.Windows.Forms.Label label27;
		public System.Windows.Forms.Label label28;
		public System.Windows.Forms.ComboBox cmbResetPin;
		public System.Windows.Forms.ComboBox cmbDataPin;
		public System.Windows.Forms.ComboBox cmbSyncPin;
		public System.Windows.Forms.ComboBox cmbClockPin;
		public System.Windows.Forms.ComboBox cmbUpdatePin;
		public System.Windows.Forms.Label lblTrackingGenStatus;
		private System.Windows.Forms.Panel pnl_Graticule_Colour;
		private System.Windows.Forms.Panel pnl_Peak_Marker_Colour;
		private System.Windows.Forms.Panel pnl_Marker_F_Colour;
		private System.Windows.Forms.Panel pnl_Marker_D_Colour;
		private System.Windows.Forms.Panel pnl_Marker_C_Colour;
		private System.Windows.Forms.Panel pnl_Marker_B_Colour;
		private System.Windows.Forms.Panel pnl_Marker_A_Colour;
	}
}
