using System;
using System.Drawing;
using System.Windows.Forms;

namespace Spectrum
{
    public partial class frmMain : Form
    {
        #region - Form layout -

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            Font sansRegular = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Font sansBold = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            Font sansBoldLarge = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
            Color buttonGrey = Color.FromArgb(200, 200, 200);
            Color toggleGrey = Color.FromArgb(205, 205, 205);
            Color panelGrey = Color.FromArgb(224, 224, 224);

            this.splitDisplay = new SplitContainer();
            this.ScopeDisplay = new ZalteBex.DisplayUserControl();
            this.pbWaterfall = new PictureBox();
            this.label9 = new Label();
            this.nmDDS_PPMtrim = new NumericUpDown();
            this.txtTrackGenStepSize = new TextBox();
            this.txtTrackgenSpotFreq = new TextBox();
            this.btnStopStartSweep = new Button();
            this.pnlArduinoStatus = new Panel();
            this.txtArduinoReply = new TextBox();
            this.btnDDSgetPins = new Button();
            this.lblArduino = new Label();
            this.rbTrackGenSpot = new RadioButton();
            this.cmbCommsPorts = new ComboBox();
            this.rbTrackGenTrack = new RadioButton();
            this.label6 = new Label();
            this.chkEnableTrackingGenerator = new CheckBox();
            this.label13 = new Label();
            this.label21 = new Label();
            this.label10 = new Label();
            this.lblLgainReductionLNA = new Label();
            this.lblGainReductionSystem = new Label();
            this.label30 = new Label();
            this.nmDBmInputTrim = new NumericUpDown();
            this.cmbNFFT = new ComboBox();
            this.label7 = new Label();
            this.btnStart = new Button();
            this.btnStop = new Button();
            this.rb1khz = new RadioButton();
            this.rb2khz = new RadioButton();
            this.lblSweepStartCaption = new Label();
            this.rb5khz = new RadioButton();
            this.lblIFbandWidth = new Label();
            this.rbSampleRate_8 = new RadioButton();
            this.rbSampleRate_6 = new RadioButton();
            this.lblSweepEndCaption = new Label();
            this.rb10khz = new RadioButton();
            this.lblEndFreq = new Label();
            this.lblStartFreq = new Label();
            this.rbIF_Zero = new RadioButton();
            this.rbIF_450 = new RadioButton();
            this.rbIF_2048 = new RadioButton();
            this.label16 = new Label();
            this.rb20khz = new RadioButton();
            this.rb500mhz = new RadioButton();
            this.label5 = new Label();
            this.rb200mhz = new RadioButton();
            this.rb50khz = new RadioButton();
            this.rb1ghz = new RadioButton();
            this.cmbWindowType = new ComboBox();
            this.rb100mhz = new RadioButton();
            this.rb100khz = new RadioButton();
            this.rb2ghz = new RadioButton();
            this.label25 = new Label();
            this.rb50mhz = new RadioButton();
            this.rb200khz = new RadioButton();
            this.rb20mhz = new RadioButton();
            this.lblSpecResolution = new Label();
            this.rb10mhz = new RadioButton();
            this.rb500khz = new RadioButton();
            this.label35 = new Label();
            this.rb1mhz = new RadioButton();
            this.rb5mhz = new RadioButton();
            this.rb2mhz = new RadioButton();
            this.pnl_InputTrackGenSelect = new Panel();
            this.rbInput = new RadioButton();
            this.rbTrackingGenerator = new RadioButton();
            this.label4 = new Label();
            this.lblCurrentGainReduction = new Label();
            this.btnSaveScreenshot = new Button();
            this.btnLoadSettings = new Button();
            this.btnSaveSettings = new Button();
            this.pnlTopPanel = new Panel();
            this.btnCSVoptions = new Button();
            this.btnGainsEdit = new Button();
            this.btnDataSnapshot = new Button();
            this.btnAbout = new Button();
            this.btnOptions = new Button();
            this.chkHideControlPanels = new CheckBox();
            this.label3 = new Label();
            this.lblSweepTime = new Label();
            this.label1 = new Label();
            this.cmbAvailableRSPlist = new ComboBox();
            this.chkBiasT = new CheckBox();
            this.chkdBmTrimEnable = new CheckBox();
            this.lblCalibrationStatus = new Label();
            this.chkInputOffsetEnable = new CheckBox();
            this.label8 = new Label();
            this.nmInputOffsetDBm = new NumericUpDown();
            this.label2 = new Label();
            this.nmSDR_PPM_Correction = new NumericUpDown();
            this.lblADCstatus = new Label();
            this.chkDuoTuner_2 = new CheckBox();
            this.chkDuoTuner_1 = new CheckBox();
            this.chkAntennaB = new CheckBox();
            this.chkAntennaA = new CheckBox();
            this.chkBCFMnotch = new CheckBox();
            this.chkDABnotch = new CheckBox();
            this.pnlSweep = new Panel();
            this.label17 = new Label();
            this.chkEnableClockSpurReduction = new CheckBox();
            this.usrCentreFreqControl = new ZalteBex.CentreFreqUserControl();
            this.panel2 = new Panel();
            this.panel1 = new Panel();
            this.lblCentreFreqMHz = new Label();
            this.pnlInputSelect = new Panel();
            this.label12 = new Label();
            this.chkMWnotch = new CheckBox();
            this.pnlTrackingGenerator = new Panel();
            this.txtTrackgenStepTime = new TextBox();
            this.label15 = new Label();
            this.label14 = new Label();
            this.displayControlPanel = new ZalteBex.DisplayControlPanel();

            ((System.ComponentModel.ISupportInitialize)this.splitDisplay).BeginInit();
            this.splitDisplay.Panel1.SuspendLayout();
            this.splitDisplay.Panel2.SuspendLayout();
            this.splitDisplay.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.pbWaterfall).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.nmDDS_PPMtrim).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.nmDBmInputTrim).BeginInit();
            this.pnl_InputTrackGenSelect.SuspendLayout();
            this.pnlTopPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.nmInputOffsetDBm).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.nmSDR_PPM_Correction).BeginInit();
            this.pnlSweep.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pnlInputSelect.SuspendLayout();
            this.pnlTrackingGenerator.SuspendLayout();
            this.SuspendLayout();

            // splitDisplay
            this.splitDisplay.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.splitDisplay.Cursor = Cursors.HSplit;
            this.splitDisplay.Location = new Point(8, 51);
            this.splitDisplay.Name = "splitDisplay";
            this.splitDisplay.Orientation = Orientation.Horizontal;
            this.splitDisplay.Panel1.BackColor = SystemColors.ControlDark;
            this.splitDisplay.Panel1.Controls.Add(this.ScopeDisplay);
            this.splitDisplay.Panel1.Resize += new EventHandler(this.splitDisplay_Panel1_Resize);
            this.splitDisplay.Panel1MinSize = 20;
            this.splitDisplay.Panel2.BackColor = SystemColors.ControlDark;
            this.splitDisplay.Panel2.Controls.Add(this.pbWaterfall);
            this.splitDisplay.Panel2.Resize += new EventHandler(this.splitDisplay_Panel2_Resize);
            this.splitDisplay.Panel2MinSize = 20;
            this.splitDisplay.Size = new Size(698, 667);
            this.splitDisplay.SplitterDistance = 307;
            this.splitDisplay.SplitterWidth = 6;
            this.splitDisplay.TabIndex = 102;

            // ScopeDisplay
            this.ScopeDisplay.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.ScopeDisplay.BackColor = SystemColors.AppWorkspace;
            this.ScopeDisplay.bottom = 0;
            this.ScopeDisplay.height = 0;
            this.ScopeDisplay.left = 0;
            this.ScopeDisplay.Location = new Point(0, 0);
            this.ScopeDisplay.MaxX = 0D;
            this.ScopeDisplay.MaxY = 0D;
            this.ScopeDisplay.MinX = 0D;
            this.ScopeDisplay.MinY = 0D;
            this.ScopeDisplay.Name = "ScopeDisplay";
            this.ScopeDisplay.right = 0;
            this.ScopeDisplay.Size = new Size(425, 136);
            this.ScopeDisplay.TabIndex = 0;
            this.ScopeDisplay.top = 0;
            this.ScopeDisplay.width = 0;

            // pbWaterfall
            this.pbWaterfall.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pbWaterfall.BackColor = SystemColors.AppWorkspace;
            this.pbWaterfall.Cursor = Cursors.Cross;
            this.pbWaterfall.Location = new Point(7, 19);
            this.pbWaterfall.Name = "pbWaterfall";
            this.pbWaterfall.Size = new Size(425, 0);
            this.pbWaterfall.TabIndex = 0;
            this.pbWaterfall.TabStop = false;

            // label9
            this.label9.Font = sansRegular;
            this.label9.Location = new Point(13, 142);
            this.label9.Name = "label9";
            this.label9.Size = new Size(60, 14);
            this.label9.TabIndex = 194;
            this.label9.Text = "PPM Trim";

            // nmDDS_PPMtrim
            this.nmDDS_PPMtrim.BorderStyle = BorderStyle.None;
            this.nmDDS_PPMtrim.DecimalPlaces = 1;
            this.nmDDS_PPMtrim.Font = sansRegular;
            this.nmDDS_PPMtrim.Increment = 500M;
            this.nmDDS_PPMtrim.Location = new Point(77, 141);
            this.nmDDS_PPMtrim.Maximum = 20000M;
            this.nmDDS_PPMtrim.Minimum = -20000M;
            this.nmDDS_PPMtrim.Name = "nmDDS_PPMtrim";
            this.nmDDS_PPMtrim.Size = new Size(71, 16);
            this.nmDDS_PPMtrim.TabIndex = 193;
            this.nmDDS_PPMtrim.ValueChanged += new EventHandler(this.nmDDS_PPMtrim_ValueChanged);

            // txtTrackGenStepSize
            this.txtTrackGenStepSize.BackColor = Color.Black;
            this.txtTrackGenStepSize.BorderStyle = BorderStyle.None;
            this.txtTrackGenStepSize.Font = sansRegular;
            this.txtTrackGenStepSize.ForeColor = Color.White;
            this.txtTrackGenStepSize.Location = new Point(76, 96);
            this.txtTrackGenStepSize.Name = "txtTrackGenStepSize";
            this.txtTrackGenStepSize.Size = new Size(53, 13);
            this.txtTrackGenStepSize.TabIndex = 166;

            // txtTrackgenSpotFreq
            this.txtTrackgenSpotFreq.BackColor = Color.Black;
            this.txtTrackgenSpotFreq.BorderStyle = BorderStyle.None;
            this.txtTrackgenSpotFreq.Font = sansRegular;
            this.txtTrackgenSpotFreq.ForeColor = Color.White;
            this.txtTrackgenSpotFreq.Location = new Point(76, 119);
            this.txtTrackgenSpotFreq.Name = "txtTrackgenSpotFreq";
            this.txtTrackgenSpotFreq.Size = new Size(53, 13);
            this.txtTrackgenSpotFreq.TabIndex = 165;

            // btnStopStartSweep
            StyleFlatButton(this.btnStopStartSweep, buttonGrey);
            this.btnStopStartSweep.Font = sansRegular;
            this.btnStopStartSweep.Location = new Point(12, 61);
            this.btnStopStartSweep.Name = "btnStopStartSweep";
            this.btnStopStartSweep.Size = new Size(58, 23);
            this.btnStopStartSweep.TabIndex = 164;
            this.btnStopStartSweep.Text = "Start";
            this.btnStopStartSweep.Click += new EventHandler(this.btnStopStartSweep_Click);

            // pnlArduinoStatus
            this.pnlArduinoStatus.BackColor = Color.DarkGray;
            this.pnlArduinoStatus.Location = new Point(146, 27);
            this.pnlArduinoStatus.Name = "pnlArduinoStatus";
            this.pnlArduinoStatus.Size = new Size(21, 21);
            this.pnlArduinoStatus.TabIndex = 1;

            // txtArduinoReply
            this.txtArduinoReply.Font = sansRegular;
            this.txtArduinoReply.Location = new Point(77, 169);
            this.txtArduinoReply.Name = "txtArduinoReply";
            this.txtArduinoReply.Size = new Size(159, 20);
            this.txtArduinoReply.TabIndex = 163;

            // btnDDSgetPins
            StyleFlatButton(this.btnDDSgetPins, buttonGrey);
            this.btnDDSgetPins.Font = sansRegular;
            this.btnDDSgetPins.Location = new Point(13, 168);
            this.btnDDSgetPins.Name = "btnDDSgetPins";
            this.btnDDSgetPins.Size = new Size(59, 23);
            this.btnDDSgetPins.TabIndex = 162;
            this.btnDDSgetPins.Text = "Get pins";
            this.btnDDSgetPins.Click += new EventHandler(this.btnDDSgetPins_Click);

            // lblArduino
            this.lblArduino.AutoSize = true;
            this.lblArduino.Font = sansRegular;
            this.lblArduino.Location = new Point(13, 30);
            this.lblArduino.Name = "lblArduino";
            this.lblArduino.Size = new Size(62, 13);
            this.lblArduino.TabIndex = 159;
            this.lblArduino.Text = "Comms port";

            // rbTrackGenSpot
            this.rbTrackGenSpot.Appearance = System.Windows.Forms.Appearance.Button;
            StyleFlatButton(this.rbTrackGenSpot, buttonGrey);
            this.rbTrackGenSpot.Font = sansRegular;
            this.rbTrackGenSpot.Location = new Point(162, 61);
            this.rbTrackGenSpot.Name = "rbTrackGenSpot";
            this.rbTrackGenSpot.Size = new Size(74, 23);
            this.rbTrackGenSpot.TabIndex = 160;
            this.rbTrackGenSpot.Text = "Spot mode";
            this.rbTrackGenSpot.TextAlign = ContentAlignment.MiddleCenter;
            this.rbTrackGenSpot.CheckedChanged += new EventHandler(this.rbTrackGenSpot_CheckedChanged);

            // cmbCommsPorts
            this.cmbCommsPorts.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbCommsPorts.FlatStyle = FlatStyle.Flat;
            this.cmbCommsPorts.Font = sansRegular;
            this.cmbCommsPorts.FormattingEnabled = true;
            this.cmbCommsPorts.Location = new Point(77, 27);
            this.cmbCommsPorts.Name = "cmbCommsPorts";
            this.cmbCommsPorts.Size = new Size(62, 21);
            this.cmbCommsPorts.TabIndex = 158;
            this.cmbCommsPorts.SelectedIndexChanged += new EventHandler(this.cmbCommsPorts_SelectedIndexChanged);

            // rbTrackGenTrack
            this.rbTrackGenTrack.Appearance = System.Windows.Forms.Appearance.Button;
            StyleFlatButton(this.rbTrackGenTrack, buttonGrey);
            this.rbTrackGenTrack.Font = sansRegular;
            this.rbTrackGenTrack.Location = new Point(82, 61);
            this.rbTrackGenTrack.Name = "rbTrackGenTrack";
            this.rbTrackGenTrack.Size = new Size(74, 23);
            this.rbTrackGenTrack.TabIndex = 158;
            this.rbTrackGenTrack.Text = "Track mode";
            this.rbTrackGenTrack.TextAlign = ContentAlignment.MiddleCenter;
            this.rbTrackGenTrack.CheckedChanged += new EventHandler(this.rbTrackGenTrack_CheckedChanged);

            // label6
            this.label6.AutoSize = true;
            this.label6.Font = sansRegular;
            this.label6.Location = new Point(12, 96);
            this.label6.Name = "label6";
            this.label6.Size = new Size(60, 13);
            this.label6.TabIndex = 157;
            this.label6.Text = "Step - MHz";

            // chkEnableTrackingGenerator
            this.chkEnableTrackingGenerator.Appearance = System.Windows.Forms.Appearance.Button;
            StyleFlatButton(this.chkEnableTrackingGenerator, buttonGrey);
            this.chkEnableTrackingGenerator.Font = sansRegular;
            this.chkEnableTrackingGenerator.Location = new Point(185, 27);
            this.chkEnableTrackingGenerator.Name = "chkEnableTrackingGenerator";
            this.chkEnableTrackingGenerator.Size = new Size(52, 23);
            this.chkEnableTrackingGenerator.TabIndex = 83;
            this.chkEnableTrackingGenerator.Text = "RF Off";
            this.chkEnableTrackingGenerator.TextAlign = ContentAlignment.MiddleCenter;
            this.chkEnableTrackingGenerator.Click += new EventHandler(this.chkEnableTrackingGenerator_Click);

            // label13
            this.label13.AutoSize = true;
            this.label13.Font = sansRegular;
            this.label13.Location = new Point(12, 119);
            this.label13.Name = "label13";
            this.label13.Size = new Size(60, 13);
            this.label13.TabIndex = 89;
            this.label13.Text = "Spot - MHz";

            // label21
            this.label21.AutoSize = true;
            this.label21.Font = sansRegular;
            this.label21.Location = new Point(12, 207);
            this.label21.Name = "label21";
            this.label21.Size = new Size(40, 13);
            this.label21.TabIndex = 76;
            this.label21.Text = "LNA gr";

            // label10
            this.label10.AutoSize = true;
            this.label10.Font = sansRegular;
            this.label10.Location = new Point(132, 207);
            this.label10.Name = "label10";
            this.label10.Size = new Size(53, 13);
            this.label10.TabIndex = 52;
            this.label10.Text = "System gr";

            // lblLgainReductionLNA
            this.lblLgainReductionLNA.AutoSize = true;
            this.lblLgainReductionLNA.Font = sansBold;
            this.lblLgainReductionLNA.ForeColor = Color.Black;
            this.lblLgainReductionLNA.Location = new Point(77, 207);
            this.lblLgainReductionLNA.Name = "lblLgainReductionLNA";
            this.lblLgainReductionLNA.Size = new Size(39, 13);
            this.lblLgainReductionLNA.TabIndex = 77;
            this.lblLgainReductionLNA.Text = "<GR>";

            // lblGainReductionSystem
            this.lblGainReductionSystem.AutoSize = true;
            this.lblGainReductionSystem.Font = sansBold;
            this.lblGainReductionSystem.ForeColor = Color.Black;
            this.lblGainReductionSystem.Location = new Point(197, 207);
            this.lblGainReductionSystem.Name = "lblGainReductionSystem";
            this.lblGainReductionSystem.Size = new Size(39, 13);
            this.lblGainReductionSystem.TabIndex = 53;
            this.lblGainReductionSystem.Text = "<GR>";

            // label30
            this.label30.AutoSize = true;
            this.label30.Font = sansRegular;
            this.label30.Location = new Point(12, 135);
            this.label30.Name = "label30";
            this.label30.Size = new Size(51, 13);
            this.label30.TabIndex = 149;
            this.label30.Text = "dBm Trim";

            // nmDBmInputTrim
            this.nmDBmInputTrim.BackColor = Color.White;
            this.nmDBmInputTrim.BorderStyle = BorderStyle.None;
            this.nmDBmInputTrim.DecimalPlaces = 1;
            this.nmDBmInputTrim.Font = sansRegular;
            this.nmDBmInputTrim.ForeColor = Color.Black;
            this.nmDBmInputTrim.Increment = 0.1M;
            this.nmDBmInputTrim.Location = new Point(71, 133);
            this.nmDBmInputTrim.Maximum = 20M;
            this.nmDBmInputTrim.Minimum = -20M;
            this.nmDBmInputTrim.Name = "nmDBmInputTrim";
            this.nmDBmInputTrim.Size = new Size(46, 16);
            this.nmDBmInputTrim.TabIndex = 147;
            this.nmDBmInputTrim.ValueChanged += new EventHandler(this.nmDBmInputTrim_ValueChanged);

            // cmbNFFT
            this.cmbNFFT.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cmbNFFT.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbNFFT.FlatStyle = FlatStyle.Flat;
            this.cmbNFFT.Font = sansRegular;
            this.cmbNFFT.Items.AddRange(new object[] { "2048", "4096", "8192", "16384", "32768", "65536", "131072", "262144", "524288" });
            this.cmbNFFT.Location = new Point(53, 390);
            this.cmbNFFT.Name = "cmbNFFT";
            this.cmbNFFT.Size = new Size(69, 21);
            this.cmbNFFT.TabIndex = 42;
            this.cmbNFFT.SelectedIndexChanged += new EventHandler(this.cmbNFFT_SelectedIndexChanged);

            // label7
            this.label7.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.label7.AutoSize = true;
            this.label7.Font = sansRegular;
            this.label7.Location = new Point(13, 393);
            this.label7.Name = "label7";
            this.label7.Size = new Size(34, 13);
            this.label7.TabIndex = 47;
            this.label7.Text = "NFFT";

            // btnStart
            StyleFlatButton(this.btnStart, buttonGrey);
            this.btnStart.Location = new Point(9, 7);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new Size(50, 24);
            this.btnStart.TabIndex = 140;
            this.btnStart.Text = "Start";
            this.btnStart.Click += new EventHandler(this.btnStart_Click);

            // btnStop
            StyleFlatButton(this.btnStop, buttonGrey);
            this.btnStop.Enabled = false;
            this.btnStop.Location = new Point(63, 7);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new Size(50, 24);
            this.btnStop.TabIndex = 141;
            this.btnStop.Text = "Stop";
            this.btnStop.Click += new EventHandler(this.btnStop_Click);

            // Span buttons
            SetupSpanButton(this.rb1khz, sansRegular, "rb1khz", new Point(16, 121), 70, "0", "1 kHz");
            SetupSpanButton(this.rb2khz, sansRegular, "rb2khz", new Point(89, 121), 71, "1", "2 kHz");
            SetupSpanButton(this.rb5khz, sansRegular, "rb5khz", new Point(164, 121), 72, "2", "5 kHz");
            SetupSpanButton(this.rb10khz, sansRegular, "rb10khz", new Point(16, 144), 76, "3", "10 kHz");
            SetupSpanButton(this.rb20khz, sansRegular, "rb20khz", new Point(89, 144), 77, "4", "20 kHz");
            SetupSpanButton(this.rb50khz, sansRegular, "rb50khz", new Point(164, 144), 78, "5", "50 kHz");
            SetupSpanButton(this.rb100khz, sansRegular, "rb100khz", new Point(16, 167), 79, "6", "100 kHz");
            SetupSpanButton(this.rb200khz, sansRegular, "rb200khz", new Point(89, 167), 80, "7", "200 kHz");
            SetupSpanButton(this.rb500khz, sansRegular, "rb500khz", new Point(164, 167), 81, "8", "500 kHz");
            SetupSpanButton(this.rb1mhz, sansRegular, "rb1mhz", new Point(16, 190), 82, "9", "1 MHz");
            SetupSpanButton(this.rb2mhz, sansRegular, "rb2mhz", new Point(89, 190), 83, "10", "2 MHz");
            SetupSpanButton(this.rb5mhz, sansRegular, "rb5mhz", new Point(164, 190), 84, "11", "5 MHz");
            SetupSpanButton(this.rb10mhz, sansRegular, "rb10mhz", new Point(16, 213), 85, "12", "10 MHz");
            SetupSpanButton(this.rb20mhz, sansRegular, "rb20mhz", new Point(89, 213), 86, "13", "20 MHz");
            SetupSpanButton(this.rb50mhz, sansRegular, "rb50mhz", new Point(164, 213), 87, "14", "50 MHz");
            SetupSpanButton(this.rb100mhz, sansRegular, "rb100mhz", new Point(16, 236), 88, "15", "100 MHz");
            SetupSpanButton(this.rb200mhz, sansRegular, "rb200mhz", new Point(89, 236), 89, "16", "200 MHz");
            SetupSpanButton(this.rb500mhz, sansRegular, "rb500mhz", new Point(164, 236), 90, "17", "500 MHz");
            SetupSpanButton(this.rb1ghz, sansRegular, "rb1ghz", new Point(16, 259), 91, "18", "1 GHz");
            SetupSpanButton(this.rb2ghz, sansRegular, "rb2ghz", new Point(89, 259), 92, "19", "2 GHz");

            // lblSweepStartCaption
            this.lblSweepStartCaption.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblSweepStartCaption.AutoSize = true;
            this.lblSweepStartCaption.Font = sansRegular;
            this.lblSweepStartCaption.Location = new Point(16, 63);
            this.lblSweepStartCaption.Name = "lblSweepStartCaption";
            this.lblSweepStartCaption.Size = new Size(60, 13);
            this.lblSweepStartCaption.TabIndex = 99;
            this.lblSweepStartCaption.Text = "Start - MHz";

            // lblIFbandWidth
            this.lblIFbandWidth.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblIFbandWidth.AutoSize = true;
            this.lblIFbandWidth.Font = sansBold;
            this.lblIFbandWidth.Location = new Point(3, 3);
            this.lblIFbandWidth.Name = "lblIFbandWidth";
            this.lblIFbandWidth.Size = new Size(130, 13);
            this.lblIFbandWidth.TabIndex = 176;
            this.lblIFbandWidth.Text = "Sampling rate-Ms/sec";

            // rbSampleRate_8
            this.rbSampleRate_8.Appearance = System.Windows.Forms.Appearance.Button;
            StyleFlatButton(this.rbSampleRate_8, buttonGrey);
            this.rbSampleRate_8.Font = sansRegular;
            this.rbSampleRate_8.Location = new Point(77, 22);
            this.rbSampleRate_8.Name = "rbSampleRate_8";
            this.rbSampleRate_8.Size = new Size(60, 20);
            this.rbSampleRate_8.TabIndex = 166;
            this.rbSampleRate_8.Tag = "300";
            this.rbSampleRate_8.Text = "8 Ms/s";
            this.rbSampleRate_8.TextAlign = ContentAlignment.MiddleCenter;
            this.rbSampleRate_8.Click += new EventHandler(this.rbSampleRate_8_Click);

            // rbSampleRate_6
            this.rbSampleRate_6.Appearance = System.Windows.Forms.Appearance.Button;
            StyleFlatButton(this.rbSampleRate_6, buttonGrey);
            this.rbSampleRate_6.Checked = true;
            this.rbSampleRate_6.Font = sansRegular;
            this.rbSampleRate_6.Location = new Point(3, 21);
            this.rbSampleRate_6.Name = "rbSampleRate_6";
            this.rbSampleRate_6.Size = new Size(60, 20);
            this.rbSampleRate_6.TabIndex = 165;
            this.rbSampleRate_6.TabStop = true;
            this.rbSampleRate_6.Tag = "200";
            this.rbSampleRate_6.Text = "6 Ms/s";
            this.rbSampleRate_6.TextAlign = ContentAlignment.MiddleCenter;
            this.rbSampleRate_6.Click += new EventHandler(this.rbSampleRate_6_Click);

            // lblSweepEndCaption
            this.lblSweepEndCaption.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblSweepEndCaption.AutoSize = true;
            this.lblSweepEndCaption.Font = sansRegular;
            this.lblSweepEndCaption.Location = new Point(16, 83);
            this.lblSweepEndCaption.Name = "lblSweepEndCaption";
            this.lblSweepEndCaption.Size = new Size(57, 13);
            this.lblSweepEndCaption.TabIndex = 95;
            this.lblSweepEndCaption.Text = "End - MHz";

            // lblEndFreq
            this.lblEndFreq.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblEndFreq.AutoSize = true;
            this.lblEndFreq.Font = sansBoldLarge;
            this.lblEndFreq.ForeColor = Color.Blue;
            this.lblEndFreq.Location = new Point(76, 81);
            this.lblEndFreq.Name = "lblEndFreq";
            this.lblEndFreq.Size = new Size(53, 17);
            this.lblEndFreq.TabIndex = 93;
            this.lblEndFreq.Text = "<end>";

            // lblStartFreq
            this.lblStartFreq.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblStartFreq.AutoSize = true;
            this.lblStartFreq.Font = sansBoldLarge;
            this.lblStartFreq.ForeColor = Color.Blue;
            this.lblStartFreq.Location = new Point(76, 61);
            this.lblStartFreq.Name = "lblStartFreq";
            this.lblStartFreq.Size = new Size(59, 17);
            this.lblStartFreq.TabIndex = 65;
            this.lblStartFreq.Text = "<start>";

            // rbIF_Zero
            this.rbIF_Zero.Appearance = System.Windows.Forms.Appearance.Button;
            StyleFlatButton(this.rbIF_Zero, buttonGrey);
            this.rbIF_Zero.Font = sansRegular;
            this.rbIF_Zero.Location = new Point(3, 68);
            this.rbIF_Zero.Name = "rbIF_Zero";
            this.rbIF_Zero.Size = new Size(60, 20);
            this.rbIF_Zero.TabIndex = 178;
            this.rbIF_Zero.Tag = "0";
            this.rbIF_Zero.Text = "Zero IF";
            this.rbIF_Zero.TextAlign = ContentAlignment.MiddleCenter;
            this.rbIF_Zero.Click += new EventHandler(this.rbIFfreqClicked);

            // rbIF_450
            this.rbIF_450.Appearance = System.Windows.Forms.Appearance.Button;
            StyleFlatButton(this.rbIF_450, buttonGrey);
            this.rbIF_450.Font = sansRegular;
            this.rbIF_450.Location = new Point(3, 44);
            this.rbIF_450.Name = "rbIF_450";
            this.rbIF_450.Size = new Size(60, 20);
            this.rbIF_450.TabIndex = 166;
            this.rbIF_450.Tag = "450";
            this.rbIF_450.Text = "450";
            this.rbIF_450.TextAlign = ContentAlignment.MiddleCenter;
            this.rbIF_450.Click += new EventHandler(this.rbIFfreqClicked);

            // rbIF_2048
            this.rbIF_2048.Appearance = System.Windows.Forms.Appearance.Button;
            StyleFlatButton(this.rbIF_2048, buttonGrey);
            this.rbIF_2048.Font = sansRegular;
            this.rbIF_2048.Location = new Point(3, 21);
            this.rbIF_2048.Name = "rbIF_2048";
            this.rbIF_2048.Size = new Size(60, 20);
            this.rbIF_2048.TabIndex = 165;
            this.rbIF_2048.Tag = "2048";
            this.rbIF_2048.Text = "2048";
            this.rbIF_2048.TextAlign = ContentAlignment.MiddleCenter;
            this.rbIF_2048.Click += new EventHandler(this.rbIFfreqClicked);

            // label16
            this.label16.AutoSize = true;
            this.label16.Font = sansBold;
            this.label16.Location = new Point(3, 2);
            this.label16.Name = "label16";
            this.label16.Size = new Size(44, 13);
            this.label16.TabIndex = 177;
            this.label16.Text = "IF-kHz";

            // label5
            this.label5.AutoSize = true;
            this.label5.Font = sansRegular;
            this.label5.Location = new Point(90, 362);
            this.label5.Name = "label5";
            this.label5.Size = new Size(46, 13);
            this.label5.TabIndex = 158;
            this.label5.Text = "Window";

            // cmbWindowType
            this.cmbWindowType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbWindowType.FlatStyle = FlatStyle.Flat;
            this.cmbWindowType.Font = sansRegular;
            this.cmbWindowType.FormattingEnabled = true;
            this.cmbWindowType.Location = new Point(138, 358);
            this.cmbWindowType.Name = "cmbWindowType";
            this.cmbWindowType.Size = new Size(86, 21);
            this.cmbWindowType.TabIndex = 157;
            this.cmbWindowType.SelectedIndexChanged += new EventHandler(this.cmbWindowType_SelectedIndexChanged);

            // label25
            this.label25.AutoSize = true;
            this.label25.Font = sansRegular;
            this.label25.Location = new Point(128, 394);
            this.label25.Name = "label25";
            this.label25.Size = new Size(66, 13);
            this.label25.TabIndex = 86;
            this.label25.Text = "Res Bw - Hz";

            // lblSpecResolution
            this.lblSpecResolution.AutoSize = true;
            this.lblSpecResolution.Font = sansBold;
            this.lblSpecResolution.ForeColor = Color.Black;
            this.lblSpecResolution.Location = new Point(192, 394);
            this.lblSpecResolution.Name = "lblSpecResolution";
            this.lblSpecResolution.Size = new Size(43, 13);
            this.lblSpecResolution.TabIndex = 87;
            this.lblSpecResolution.Text = "<Res>";

            // label35
            this.label35.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.label35.AutoSize = true;
            this.label35.Font = sansBold;
            this.label35.Location = new Point(16, 103);
            this.label35.Name = "label35";
            this.label35.Size = new Size(36, 13);
            this.label35.TabIndex = 97;
            this.label35.Text = "Span";

            // pnl_InputTrackGenSelect
            this.pnl_InputTrackGenSelect.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.pnl_InputTrackGenSelect.BackColor = panelGrey;
            this.pnl_InputTrackGenSelect.Controls.AddRange(new Control[] { this.rbInput, this.rbTrackingGenerator });
            this.pnl_InputTrackGenSelect.Location = new Point(969, 430);
            this.pnl_InputTrackGenSelect.Name = "pnl_InputTrackGenSelect";
            this.pnl_InputTrackGenSelect.Size = new Size(246, 34);
            this.pnl_InputTrackGenSelect.TabIndex = 182;

            // rbInput
            this.rbInput.Appearance = System.Windows.Forms.Appearance.Button;
            StyleFlatButton(this.rbInput, buttonGrey);
            this.rbInput.CheckAlign = ContentAlignment.MiddleCenter;
            this.rbInput.Checked = true;
            this.rbInput.Font = sansRegular;
            this.rbInput.Location = new Point(92, 6);
            this.rbInput.Name = "rbInput";
            this.rbInput.Size = new Size(70, 23);
            this.rbInput.TabIndex = 161;
            this.rbInput.TabStop = true;
            this.rbInput.Text = "Input";
            this.rbInput.TextAlign = ContentAlignment.MiddleCenter;
            this.rbInput.CheckedChanged += new EventHandler(this.rbInput_CheckedChanged);

            // rbTrackingGenerator
            this.rbTrackingGenerator.Appearance = System.Windows.Forms.Appearance.Button;
            StyleFlatButton(this.rbTrackingGenerator, buttonGrey);
            this.rbTrackingGenerator.CheckAlign = ContentAlignment.MiddleCenter;
            this.rbTrackingGenerator.Font = sansRegular;
            this.rbTrackingGenerator.Location = new Point(8, 6);
            this.rbTrackingGenerator.Name = "rbTrackingGenerator";
            this.rbTrackingGenerator.Size = new Size(70, 23);
            this.rbTrackingGenerator.TabIndex = 160;
            this.rbTrackingGenerator.Text = "Track gen";
            this.rbTrackingGenerator.TextAlign = ContentAlignment.MiddleCenter;
            this.rbTrackingGenerator.CheckedChanged += new EventHandler(this.rbTrackingGenerator_CheckedChanged);

            // label4
            this.label4.AutoSize = true;
            this.label4.Font = sansRegular;
            this.label4.Location = new Point(12, 225);
            this.label4.Name = "label4";
            this.label4.Size = new Size(64, 13);
            this.label4.TabIndex = 171;
            this.label4.Text = "Current gain";

            // lblCurrentGainReduction
            this.lblCurrentGainReduction.AutoSize = true;
            this.lblCurrentGainReduction.Font = sansBold;
            this.lblCurrentGainReduction.ForeColor = Color.Black;
            this.lblCurrentGainReduction.Location = new Point(77, 225);
            this.lblCurrentGainReduction.Name = "lblCurrentGainReduction";
            this.lblCurrentGainReduction.Size = new Size(39, 13);
            this.lblCurrentGainReduction.TabIndex = 172;
            this.lblCurrentGainReduction.Text = "<GR>";

            // btnSaveScreenshot
            StyleFlatButton(this.btnSaveScreenshot, buttonGrey);
            this.btnSaveScreenshot.Location = new Point(250, 7);
            this.btnSaveScreenshot.Name = "btnSaveScreenshot";
            this.btnSaveScreenshot.Size = new Size(77, 24);
            this.btnSaveScreenshot.TabIndex = 156;
            this.btnSaveScreenshot.Text = "Screenshot";
            this.btnSaveScreenshot.Click += new EventHandler(this.btnSaveScreenshot_Click);

            // btnLoadSettings
            StyleFlatButton(this.btnLoadSettings, buttonGrey);
            this.btnLoadSettings.Location = new Point(181, 7);
            this.btnLoadSettings.Name = "btnLoadSettings";
            this.btnLoadSettings.Size = new Size(50, 24);
            this.btnLoadSettings.TabIndex = 155;
            this.btnLoadSettings.Text = "Load";
            this.btnLoadSettings.Click += new EventHandler(this.btnLoadSettings_Click);

            // btnSaveSettings
            StyleFlatButton(this.btnSaveSettings, buttonGrey);
            this.btnSaveSettings.Location = new Point(127, 7);
            this.btnSaveSettings.Name = "btnSaveSettings";
            this.btnSaveSettings.Size = new Size(50, 24);
            this.btnSaveSettings.TabIndex = 154;
            this.btnSaveSettings.Text = "Save";
            this.btnSaveSettings.Click += new EventHandler(this.btnSaveSettings_Click);

            // pnlTopPanel
            this.pnlTopPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlTopPanel.BackColor = panelGrey;
            this.pnlTopPanel.Controls.AddRange(new Control[] {
                this.btnCSVoptions, this.btnGainsEdit, this.btnDataSnapshot, this.btnAbout, this.btnOptions,
                this.chkHideControlPanels, this.btnSaveScreenshot, this.btnSaveSettings, this.btnLoadSettings,
                this.btnStart, this.btnStop });
            this.pnlTopPanel.Location = new Point(8, 7);
            this.pnlTopPanel.Name = "pnlTopPanel";
            this.pnlTopPanel.Size = new Size(954, 37);
            this.pnlTopPanel.TabIndex = 156;

            // btnCSVoptions
            StyleFlatButton(this.btnCSVoptions, buttonGrey);
            this.btnCSVoptions.Location = new Point(673, 7);
            this.btnCSVoptions.Name = "btnCSVoptions";
            this.btnCSVoptions.Size = new Size(77, 24);
            this.btnCSVoptions.TabIndex = 204;
            this.btnCSVoptions.Text = "CSV Options";
            this.btnCSVoptions.Click += new EventHandler(this.btnCSVoptions_Click);

            // btnGainsEdit
            StyleFlatButton(this.btnGainsEdit, buttonGrey);
            this.btnGainsEdit.Location = new Point(509, 7);
            this.btnGainsEdit.Name = "btnGainsEdit";
            this.btnGainsEdit.Size = new Size(77, 24);
            this.btnGainsEdit.TabIndex = 202;
            this.btnGainsEdit.Text = "Gains edit";
            this.btnGainsEdit.Click += new EventHandler(this.btnGainsEdit_Click);

            // btnDataSnapshot
            StyleFlatButton(this.btnDataSnapshot, buttonGrey);
            this.btnDataSnapshot.Enabled = false;
            this.btnDataSnapshot.Location = new Point(591, 7);
            this.btnDataSnapshot.Name = "btnDataSnapshot";
            this.btnDataSnapshot.Size = new Size(77, 24);
            this.btnDataSnapshot.TabIndex = 199;
            this.btnDataSnapshot.Text = "Save data";
            this.btnDataSnapshot.Click += new EventHandler(this.btnDataSnapshot_Click);

            // btnAbout
            StyleFlatButton(this.btnAbout, buttonGrey);
            this.btnAbout.Location = new Point(768, 7);
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.Size = new Size(52, 24);
            this.btnAbout.TabIndex = 174;
            this.btnAbout.Text = "About";
            this.btnAbout.Click += new EventHandler(this.btnAbout_Click);

            // btnOptions
            StyleFlatButton(this.btnOptions, buttonGrey);
            this.btnOptions.Location = new Point(427, 7);
            this.btnOptions.Name = "btnOptions";
            this.btnOptions.Size = new Size(77, 24);
            this.btnOptions.TabIndex = 161;
            this.btnOptions.Text = "Options";
            this.btnOptions.Click += new EventHandler(this.btnOptions_Click);

            // chkHideControlPanels
            this.chkHideControlPanels.Appearance = System.Windows.Forms.Appearance.Button;
            StyleFlatButton(this.chkHideControlPanels, buttonGrey);
            this.chkHideControlPanels.Location = new Point(334, 7);
            this.chkHideControlPanels.Name = "chkHideControlPanels";
            this.chkHideControlPanels.Size = new Size(88, 24);
            this.chkHideControlPanels.TabIndex = 160;
            this.chkHideControlPanels.Text = "Hide controls";
            this.chkHideControlPanels.TextAlign = ContentAlignment.MiddleCenter;
            this.chkHideControlPanels.CheckedChanged += new EventHandler(this.chkHideControlPanels_CheckedChanged);

            // label3
            this.label3.AutoSize = true;
            this.label3.Font = sansRegular;
            this.label3.Location = new Point(84, 103);
            this.label3.Name = "label3";
            this.label3.Size = new Size(93, 13);
            this.label3.TabIndex = 201;
            this.label3.Text = "Sweep time - secs";

            // lblSweepTime
            this.lblSweepTime.AutoSize = true;
            this.lblSweepTime.Font = sansBold;
            this.lblSweepTime.Location = new Point(185, 103);
            this.lblSweepTime.Name = "lblSweepTime";
            this.lblSweepTime.Size = new Size(37, 13);
            this.lblSweepTime.TabIndex = 200;
            this.lblSweepTime.Text = "<ST>";

            // label1
            this.label1.AutoSize = true;
            this.label1.Font = sansRegular;
            this.label1.Location = new Point(12, 23);
            this.label1.Name = "label1";
            this.label1.Size = new Size(62, 13);
            this.label1.TabIndex = 163;
            this.label1.Text = "RSP Select";

            // cmbAvailableRSPlist
            this.cmbAvailableRSPlist.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbAvailableRSPlist.FlatStyle = FlatStyle.Flat;
            this.cmbAvailableRSPlist.Font = sansRegular;
            this.cmbAvailableRSPlist.FormattingEnabled = true;
            this.cmbAvailableRSPlist.Location = new Point(86, 18);
            this.cmbAvailableRSPlist.Name = "cmbAvailableRSPlist";
            this.cmbAvailableRSPlist.Size = new Size(147, 21);
            this.cmbAvailableRSPlist.TabIndex = 162;
            this.cmbAvailableRSPlist.SelectedIndexChanged += new EventHandler(this.cmbAvailableRSPlist_SelectedIndexChanged);

            // chkBiasT
            this.chkBiasT.Appearance = System.Windows.Forms.Appearance.Button;
            StyleFlatButton(this.chkBiasT, toggleGrey);
            this.chkBiasT.Font = sansRegular;
            this.chkBiasT.Location = new Point(144, 100);
            this.chkBiasT.Name = "chkBiasT";
            this.chkBiasT.Size = new Size(58, 23);
            this.chkBiasT.TabIndex = 6;
            this.chkBiasT.Text = "BiasT";
            this.chkBiasT.TextAlign = ContentAlignment.MiddleCenter;
            this.chkBiasT.Click += new EventHandler(this.chkBiasT_Click);

            // chkdBmTrimEnable
            this.chkdBmTrimEnable.Appearance = System.Windows.Forms.Appearance.Button;
            StyleFlatButton(this.chkdBmTrimEnable, buttonGrey);
            this.chkdBmTrimEnable.Font = sansRegular;
            this.chkdBmTrimEnable.Location = new Point(123, 131);
            this.chkdBmTrimEnable.Name = "chkdBmTrimEnable";
            this.chkdBmTrimEnable.Size = new Size(29, 20);
            this.chkdBmTrimEnable.TabIndex = 199;
            this.chkdBmTrimEnable.Text = "Off";
            this.chkdBmTrimEnable.TextAlign = ContentAlignment.MiddleCenter;
            this.chkdBmTrimEnable.Click += new EventHandler(this.chkdBmTrimEnable_Click);

            // lblCalibrationStatus
            this.lblCalibrationStatus.BackColor = Color.Green;
            this.lblCalibrationStatus.Font = sansRegular;
            this.lblCalibrationStatus.ForeColor = Color.White;
            this.lblCalibrationStatus.Location = new Point(206, 130);
            this.lblCalibrationStatus.Name = "lblCalibrationStatus";
            this.lblCalibrationStatus.Size = new Size(32, 22);
            this.lblCalibrationStatus.TabIndex = 198;
            this.lblCalibrationStatus.Text = "Cal";
            this.lblCalibrationStatus.TextAlign = ContentAlignment.MiddleCenter;

            // chkInputOffsetEnable
            this.chkInputOffsetEnable.Appearance = System.Windows.Forms.Appearance.Button;
            StyleFlatButton(this.chkInputOffsetEnable, buttonGrey);
            this.chkInputOffsetEnable.Font = sansRegular;
            this.chkInputOffsetEnable.Location = new Point(124, 155);
            this.chkInputOffsetEnable.Name = "chkInputOffsetEnable";
            this.chkInputOffsetEnable.Size = new Size(29, 20);
            this.chkInputOffsetEnable.TabIndex = 195;
            this.chkInputOffsetEnable.Text = "Off";
            this.chkInputOffsetEnable.TextAlign = ContentAlignment.MiddleCenter;
            this.chkInputOffsetEnable.Click += new EventHandler(this.chkInputOffsetEnable_Click);

            // label8
            this.label8.AutoSize = true;
            this.label8.Font = sansRegular;
            this.label8.Location = new Point(12, 159);
            this.label8.Name = "label8";
            this.label8.Size = new Size(51, 13);
            this.label8.TabIndex = 194;
            this.label8.Text = "Offset dB";

            // nmInputOffsetDBm
            this.nmInputOffsetDBm.BackColor = Color.White;
            this.nmInputOffsetDBm.BorderStyle = BorderStyle.None;
            this.nmInputOffsetDBm.DecimalPlaces = 1;
            this.nmInputOffsetDBm.Font = sansRegular;
            this.nmInputOffsetDBm.ForeColor = Color.Black;
            this.nmInputOffsetDBm.Increment = 0.1M;
            this.nmInputOffsetDBm.Location = new Point(71, 157);
            this.nmInputOffsetDBm.Maximum = 50M;
            this.nmInputOffsetDBm.Minimum = -50M;
            this.nmInputOffsetDBm.Name = "nmInputOffsetDBm";
            this.nmInputOffsetDBm.Size = new Size(46, 16);
            this.nmInputOffsetDBm.TabIndex = 193;
            this.nmInputOffsetDBm.ValueChanged += new EventHandler(this.nmInputOffsetDBm_ValueChanged_1);

            // label2
            this.label2.AutoSize = true;
            this.label2.Font = sansRegular;
            this.label2.Location = new Point(12, 182);
            this.label2.Name = "label2";
            this.label2.Size = new Size(53, 13);
            this.label2.TabIndex = 192;
            this.label2.Text = "PPM Trim";

            // nmSDR_PPM_Correction
            this.nmSDR_PPM_Correction.BackColor = Color.White;
            this.nmSDR_PPM_Correction.BorderStyle = BorderStyle.None;
            this.nmSDR_PPM_Correction.DecimalPlaces = 3;
            this.nmSDR_PPM_Correction.Font = sansRegular;
            this.nmSDR_PPM_Correction.ForeColor = Color.Black;
            this.nmSDR_PPM_Correction.Increment = 0.1M;
            this.nmSDR_PPM_Correction.Location = new Point(71, 181);
            this.nmSDR_PPM_Correction.Maximum = 2000M;
            this.nmSDR_PPM_Correction.Minimum = -2000M;
            this.nmSDR_PPM_Correction.Name = "nmSDR_PPM_Correction";
            this.nmSDR_PPM_Correction.Size = new Size(46, 16);
            this.nmSDR_PPM_Correction.TabIndex = 191;
            this.nmSDR_PPM_Correction.ValueChanged += new EventHandler(this.nmPPMcorrection_ValueChanged);

            // lblADCstatus
            this.lblADCstatus.BackColor = Color.Green;
            this.lblADCstatus.Font = sansRegular;
            this.lblADCstatus.ForeColor = Color.White;
            this.lblADCstatus.Location = new Point(206, 157);
            this.lblADCstatus.Name = "lblADCstatus";
            this.lblADCstatus.Size = new Size(32, 22);
            this.lblADCstatus.TabIndex = 188;
            this.lblADCstatus.Text = "ADC";
            this.lblADCstatus.TextAlign = ContentAlignment.MiddleCenter;

            // chkDuoTuner_2
            this.chkDuoTuner_2.Appearance = System.Windows.Forms.Appearance.Button;
            StyleFlatButton(this.chkDuoTuner_2, toggleGrey);
            this.chkDuoTuner_2.Font = sansRegular;
            this.chkDuoTuner_2.Location = new Point(144, 72);
            this.chkDuoTuner_2.Name = "chkDuoTuner_2";
            this.chkDuoTuner_2.Size = new Size(58, 23);
            this.chkDuoTuner_2.TabIndex = 186;
            this.chkDuoTuner_2.Text = "Tuner 2";
            this.chkDuoTuner_2.TextAlign = ContentAlignment.MiddleCenter;
            this.chkDuoTuner_2.Click += new EventHandler(this.chkDuoTuner_2_Click);

            // chkDuoTuner_1
            this.chkDuoTuner_1.Appearance = System.Windows.Forms.Appearance.Button;
            StyleFlatButton(this.chkDuoTuner_1, toggleGrey);
            this.chkDuoTuner_1.Font = sansRegular;
            this.chkDuoTuner_1.Location = new Point(144, 45);
            this.chkDuoTuner_1.Name = "chkDuoTuner_1";
            this.chkDuoTuner_1.Size = new Size(58, 23);
            this.chkDuoTuner_1.TabIndex = 185;
            this.chkDuoTuner_1.Text = "Tuner 1";
            this.chkDuoTuner_1.TextAlign = ContentAlignment.MiddleCenter;
            this.chkDuoTuner_1.Click += new EventHandler(this.chkDuoTuner_1_Click);

            // chkAntennaB
            this.chkAntennaB.Appearance = System.Windows.Forms.Appearance.Button;
            StyleFlatButton(this.chkAntennaB, toggleGrey);
            this.chkAntennaB.Font = sansRegular;
            this.chkAntennaB.Location = new Point(15, 100);
            this.chkAntennaB.Name = "chkAntennaB";
            this.chkAntennaB.Size = new Size(58, 23);
            this.chkAntennaB.TabIndex = 184;
            this.chkAntennaB.Text = "Ant B";
            this.chkAntennaB.TextAlign = ContentAlignment.MiddleCenter;
            this.chkAntennaB.Click += new EventHandler(this.chkAntennaB_Click);

            // chkAntennaA
            this.chkAntennaA.Appearance = System.Windows.Forms.Appearance.Button;
            StyleFlatButton(this.chkAntennaA, toggleGrey);
            this.chkAntennaA.Font = sansRegular;
            this.chkAntennaA.Location = new Point(15, 72);
            this.chkAntennaA.Name = "chkAntennaA";
            this.chkAntennaA.Size = new Size(58, 23);
            this.chkAntennaA.TabIndex = 183;
            this.chkAntennaA.Text = "Ant A";
            this.chkAntennaA.TextAlign = ContentAlignment.MiddleCenter;
            this.chkAntennaA.Click += new EventHandler(this.chkAntennaA_Click);

            // chkBCFMnotch
            this.chkBCFMnotch.Appearance = System.Windows.Forms.Appearance.Button;
            StyleFlatButton(this.chkBCFMnotch, toggleGrey);
            this.chkBCFMnotch.Font = sansRegular;
            this.chkBCFMnotch.Location = new Point(80, 72);
            this.chkBCFMnotch.Name = "chkBCFMnotch";
            this.chkBCFMnotch.Size = new Size(58, 23);
            this.chkBCFMnotch.TabIndex = 178;
            this.chkBCFMnotch.Text = "BC/FM";
            this.chkBCFMnotch.TextAlign = ContentAlignment.MiddleCenter;
            this.chkBCFMnotch.Click += new EventHandler(this.chkBCFMnotch_Click);

            // chkDABnotch
            this.chkDABnotch.Appearance = System.Windows.Forms.Appearance.Button;
            StyleFlatButton(this.chkDABnotch, toggleGrey);
            this.chkDABnotch.Font = sansRegular;
            this.chkDABnotch.Location = new Point(80, 100);
            this.chkDABnotch.Name = "chkDABnotch";
            this.chkDABnotch.Size = new Size(58, 23);
            this.chkDABnotch.TabIndex = 177;
            this.chkDABnotch.Text = "DAB";
            this.chkDABnotch.TextAlign = ContentAlignment.MiddleCenter;
            this.chkDABnotch.Click += new EventHandler(this.chkDABnotch_Click);

            // pnlSweep
            this.pnlSweep.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.pnlSweep.BackColor = panelGrey;
            this.pnlSweep.Controls.AddRange(new Control[] {
                this.label17, this.chkEnableClockSpurReduction, this.usrCentreFreqControl, this.label3, this.lblSweepTime,
                this.panel2, this.panel1, this.lblCentreFreqMHz, this.rb1khz, this.rb2mhz, this.rb2khz, this.cmbNFFT,
                this.rb5mhz, this.lblSweepStartCaption, this.rb1mhz, this.rb5khz, this.label35, this.rb500khz,
                this.lblSweepEndCaption, this.rb10mhz, this.rb10khz, this.lblSpecResolution, this.lblEndFreq, this.rb20mhz,
                this.label7, this.rb200khz, this.lblStartFreq, this.rb50mhz, this.label25, this.rb2ghz, this.rb20khz,
                this.rb100khz, this.rb500mhz, this.rb100mhz, this.label5, this.cmbWindowType, this.rb200mhz, this.rb1ghz,
                this.rb50khz });
            this.pnlSweep.Location = new Point(969, 7);
            this.pnlSweep.Name = "pnlSweep";
            this.pnlSweep.Size = new Size(246, 418);
            this.pnlSweep.TabIndex = 183;

            // label17
            this.label17.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.label17.AutoSize = true;
            this.label17.Font = sansRegular;
            this.label17.Location = new Point(90, 339);
            this.label17.Name = "label17";
            this.label17.Size = new Size(97, 13);
            this.label17.TabIndex = 203;
            this.label17.Text = "Clock spur removal";

            // chkEnableClockSpurReduction
            this.chkEnableClockSpurReduction.Appearance = System.Windows.Forms.Appearance.Button;
            StyleFlatButton(this.chkEnableClockSpurReduction, buttonGrey);
            this.chkEnableClockSpurReduction.Font = sansRegular;
            this.chkEnableClockSpurReduction.Location = new Point(187, 335);
            this.chkEnableClockSpurReduction.Name = "chkEnableClockSpurReduction";
            this.chkEnableClockSpurReduction.Size = new Size(37, 20);
            this.chkEnableClockSpurReduction.TabIndex = 202;
            this.chkEnableClockSpurReduction.Text = "Off";
            this.chkEnableClockSpurReduction.TextAlign = ContentAlignment.MiddleCenter;
            this.chkEnableClockSpurReduction.CheckedChanged += new EventHandler(this.chkEnableClockSpurReduction_CheckedChanged);

            // usrCentreFreqControl
            this.usrCentreFreqControl.BackColor = Color.Black;
            this.usrCentreFreqControl.Location = new Point(6, 22);
            this.usrCentreFreqControl.MaxValue = 2000D;
            this.usrCentreFreqControl.MinValue = 0.001D;
            this.usrCentreFreqControl.Name = "usrCentreFreqControl";
            this.usrCentreFreqControl.Size = new Size(234, 35);
            this.usrCentreFreqControl.TabIndex = 186;
            this.usrCentreFreqControl.Value = 0D;

            // panel2
            this.panel2.Controls.AddRange(new Control[] { this.rbSampleRate_6, this.lblIFbandWidth, this.rbSampleRate_8 });
            this.panel2.Location = new Point(87, 289);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(149, 45);
            this.panel2.TabIndex = 186;

            // panel1
            this.panel1.Controls.AddRange(new Control[] { this.rbIF_Zero, this.rbIF_450, this.label16, this.rbIF_2048 });
            this.panel1.Location = new Point(14, 289);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(69, 93);
            this.panel1.TabIndex = 186;

            // lblCentreFreqMHz
            this.lblCentreFreqMHz.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblCentreFreqMHz.AutoSize = true;
            this.lblCentreFreqMHz.Font = sansBold;
            this.lblCentreFreqMHz.Location = new Point(3, 4);
            this.lblCentreFreqMHz.Name = "lblCentreFreqMHz";
            this.lblCentreFreqMHz.Size = new Size(141, 13);
            this.lblCentreFreqMHz.TabIndex = 201;
            this.lblCentreFreqMHz.Text = "Centre frequency - MHz";

            // pnlInputSelect
            this.pnlInputSelect.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.pnlInputSelect.BackColor = panelGrey;
            this.pnlInputSelect.Controls.AddRange(new Control[] {
                this.label12, this.chkdBmTrimEnable, this.label1, this.lblCalibrationStatus, this.chkBiasT,
                this.chkInputOffsetEnable, this.nmDBmInputTrim, this.label8, this.cmbAvailableRSPlist, this.nmInputOffsetDBm,
                this.label30, this.label2, this.chkDABnotch, this.nmSDR_PPM_Correction, this.chkBCFMnotch, this.lblADCstatus,
                this.lblCurrentGainReduction, this.lblLgainReductionLNA, this.chkDuoTuner_2, this.label4, this.label10,
                this.lblGainReductionSystem, this.chkDuoTuner_1, this.chkMWnotch, this.chkAntennaB, this.chkAntennaA,
                this.label21 });
            this.pnlInputSelect.Location = new Point(969, 468);
            this.pnlInputSelect.Name = "pnlInputSelect";
            this.pnlInputSelect.Size = new Size(246, 251);
            this.pnlInputSelect.TabIndex = 184;

            // label12
            this.label12.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.label12.AutoSize = true;
            this.label12.Font = sansBold;
            this.label12.Location = new Point(3, 3);
            this.label12.Name = "label12";
            this.label12.Size = new Size(36, 13);
            this.label12.TabIndex = 202;
            this.label12.Text = "Input";

            // chkMWnotch
            this.chkMWnotch.Appearance = System.Windows.Forms.Appearance.Button;
            StyleFlatButton(this.chkMWnotch, toggleGrey);
            this.chkMWnotch.Enabled = false;
            this.chkMWnotch.Font = sansRegular;
            this.chkMWnotch.Location = new Point(80, 45);
            this.chkMWnotch.Name = "chkMWnotch";
            this.chkMWnotch.Size = new Size(58, 23);
            this.chkMWnotch.TabIndex = 181;
            this.chkMWnotch.Text = "MW";
            this.chkMWnotch.TextAlign = ContentAlignment.MiddleCenter;
            this.chkMWnotch.Visible = false;
            this.chkMWnotch.Click += new EventHandler(this.chkMWnotch_Click);

            // pnlTrackingGenerator
            this.pnlTrackingGenerator.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.pnlTrackingGenerator.BackColor = Color.FromArgb(223, 224, 224);
            this.pnlTrackingGenerator.Controls.AddRange(new Control[] {
                this.txtTrackgenStepTime, this.label15, this.label14, this.label9, this.cmbCommsPorts, this.nmDDS_PPMtrim,
                this.label13, this.chkEnableTrackingGenerator, this.txtTrackGenStepSize, this.label6, this.txtTrackgenSpotFreq,
                this.rbTrackGenTrack, this.btnStopStartSweep, this.rbTrackGenSpot, this.pnlArduinoStatus, this.lblArduino,
                this.txtArduinoReply, this.btnDDSgetPins });
            this.pnlTrackingGenerator.Location = new Point(910, 448);
            this.pnlTrackingGenerator.Name = "pnlTrackingGenerator";
            this.pnlTrackingGenerator.Size = new Size(246, 217);
            this.pnlTrackingGenerator.TabIndex = 185;

            // txtTrackgenStepTime
            this.txtTrackgenStepTime.BackColor = Color.Black;
            this.txtTrackgenStepTime.BorderStyle = BorderStyle.None;
            this.txtTrackgenStepTime.Font = sansRegular;
            this.txtTrackgenStepTime.ForeColor = Color.White;
            this.txtTrackgenStepTime.Location = new Point(162, 119);
            this.txtTrackgenStepTime.Name = "txtTrackgenStepTime";
            this.txtTrackgenStepTime.Size = new Size(38, 13);
            this.txtTrackgenStepTime.TabIndex = 204;

            // label15
            this.label15.AutoSize = true;
            this.label15.Font = sansRegular;
            this.label15.Location = new Point(159, 96);
            this.label15.Name = "label15";
            this.label15.Size = new Size(73, 13);
            this.label15.TabIndex = 203;
            this.label15.Text = "Step time - ms";

            // label14
            this.label14.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.label14.AutoSize = true;
            this.label14.Font = sansBold;
            this.label14.Location = new Point(3, 3);
            this.label14.Name = "label14";
            this.label14.Size = new Size(115, 13);
            this.label14.TabIndex = 202;
            this.label14.Text = "Tracking generator";

            // displayControlPanel
            this.displayControlPanel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.displayControlPanel.BackColor = Color.Silver;
            this.displayControlPanel.CentreFreq = 0D;
            this.displayControlPanel.DataInputBuff = null;
            this.displayControlPanel.DisplayHeight = 0;
            this.displayControlPanel.DisplayWidth = 0;
            this.displayControlPanel.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.displayControlPanel.FreqSpan = 0D;
            this.displayControlPanel.Location = new Point(714, 52);
            this.displayControlPanel.MaxX = 0D;
            this.displayControlPanel.MaxY = 0D;
            this.displayControlPanel.MinX = 0D;
            this.displayControlPanel.MinY = 0D;
            this.displayControlPanel.Name = "displayControlPanel";
            this.displayControlPanel.NumGraticuleCols = 0D;
            this.displayControlPanel.NumGraticuleRows = 0D;
            this.displayControlPanel.ResampledLength = 0;
            this.displayControlPanel.Size = new Size(249, 667);
            this.displayControlPanel.StartFreq = 0D;
            this.displayControlPanel.StopFreq = 0D;
            this.displayControlPanel.TabIndex = 159;

            // frmMain
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = Color.Silver;
            this.ClientSize = new Size(1224, 726);
            this.Controls.Add(this.pnlTrackingGenerator);
            this.Controls.Add(this.pnl_InputTrackGenSelect);
            this.Controls.Add(this.pnlInputSelect);
            this.Controls.Add(this.pnlSweep);
            this.Controls.Add(this.displayControlPanel);
            this.Controls.Add(this.pnlTopPanel);
            this.Controls.Add(this.splitDisplay);
            this.DoubleBuffered = true;
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.KeyPreview = true;
            this.Name = "frmMain";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "RSP Spectrum Analyser";
            this.FormClosing += new FormClosingEventHandler(this.frmMain_FormClosing);
            this.Load += new EventHandler(this.frmMain_Load);

            this.splitDisplay.Panel1.ResumeLayout(false);
            this.splitDisplay.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.splitDisplay).EndInit();
            this.splitDisplay.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.pbWaterfall).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.nmDDS_PPMtrim).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.nmDBmInputTrim).EndInit();
            this.pnl_InputTrackGenSelect.ResumeLayout(false);
            this.pnlTopPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.nmInputOffsetDBm).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.nmSDR_PPM_Correction).EndInit();
            this.pnlSweep.ResumeLayout(false);
            this.pnlSweep.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.pnlInputSelect.ResumeLayout(false);
            this.pnlInputSelect.PerformLayout();
            this.pnlTrackingGenerator.ResumeLayout(false);
            this.pnlTrackingGenerator.PerformLayout();
            this.ResumeLayout(false);
        }

        // Common flat look shared by the panel buttons
        private static void StyleFlatButton(ButtonBase button, Color buttonColour)
        {
            button.BackColor = buttonColour;
            button.FlatAppearance.BorderSize = 0;
            button.FlatAppearance.CheckedBackColor = Color.LightSkyBlue;
            button.FlatAppearance.MouseOverBackColor = Color.PowderBlue;
            button.FlatStyle = FlatStyle.Flat;
            button.UseVisualStyleBackColor = false;
        }

        // Span selection button; the tag holds the span index
        private void SetupSpanButton(RadioButton button, Font font, string name, Point location, int tabIndex, string tag, string text)
        {
            button.Appearance = System.Windows.Forms.Appearance.Button;
            StyleFlatButton(button, Color.FromArgb(200, 200, 200));
            button.Font = font;
            button.Location = location;
            button.Name = name;
            button.Size = new Size(60, 20);
            button.TabIndex = tabIndex;
            // The tag holds the span index as text, "0" to "19", in button order from 1 kHz to 2
            // GHz.
            button.Tag = tag;
            button.Text = text;
            button.Click += new EventHandler(this.rbSweepWidthClicked);
        }

        #endregion
    }
}
