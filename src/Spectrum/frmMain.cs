/*
 * Builds and starts the main analyser window. The constructor fixes the number format and loads
 * the receiver API library from the path returned by getRegistryInfo. It creates the DSP,
 * receiver, spectrum-processing and sweep objects and wires their events to the display panel and
 * form handlers. It then lists receivers and configures the first one, exiting the process when
 * the library or every device is missing, sets up the tracking-generator boxes and serial comms,
 * and calls loadUserSettings. The 50 ms refresh timer and appInitialised are switched on only
 * after all of this has run.
 */
using System;
using System.Threading;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ZalteBex;
using System.IO.Ports;


namespace Spectrum
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Version text held as a plain string; it is not parsed as a number anywhere in this
        /// class.
        /// </summary>
        public string spectrumVersion = "1.1";
        public bool API_DebugVersion = false;

        public bool GraphicsDebugVersion = false;

        /// <summary>
        /// Folder fragment with a backslash at each end, handed to
        /// SettingsFileControl.RootSettingsFolder in the constructor before any settings file is
        /// read or written.
        /// </summary>
        public string RootSettingsFilePath = @"\RSP Spectrum Analyser\";

        public DSPClass dsp;
        public RSPClass rsp;
        public SweepSettings sweepSettings;
        /// <summary>
        /// Static, so the table is shared by every frmMain instance rather than owned by one
        /// window.
        /// </summary>
        public static SweepSettings[] SweepSettingsList;

        /// <summary>
        /// Created in the constructor after rsp, procSpec and sweepSettings exist; receives
        /// sdr_receiveEvent from rsp and raises sweepEndEvent back to BlockReadyEventHandler.
        /// </summary>
        public SweepControl sweepControl;

        /// <summary>
        /// Live settings: first overwritten with a copy of defaultSettings, then with whatever
        /// loadUserSettings reads from the settings files.
        /// </summary>
        public GlobalUserSettings currentUserSettings;
        /// <summary>
        /// Built once by makeDefaultUserSettings and used as the fallback source when the settings
        /// files are rewritten.
        /// </summary>
        public GlobalUserSettings defaultSettings;
        public AnalyserSettingsControl SettingsFileControl;
        public TrackingGenerator trackingGen;
        public ProcessSpectrum procSpec;

        /// <summary>
        /// Start at zero and keep that value until RSPgainChangedEventHandler, subscribed to
        /// rsp.sdr_gainChangeEvent, runs.
        /// </summary>
        public uint gainCallbackg_lnaGRdB = 0;
        public uint gainCallback_gRdB = 0;
        public uint gainCallback_gRsystem = 0;

        /// <summary>
        /// Windows Forms timer, so its Tick handler runs on the UI thread and can touch controls
        /// directly.
        /// </summary>
        public System.Windows.Forms.Timer tmrControlsRefresh;

        /// <summary>
        /// Static lock object created just before InitialiseDisplay; it is null until then, so any
        /// code that locks on it must run after that point.
        /// </summary>
        public static object dispReadyFlagLock;

        //RSP vars
        public bool BlacklistCheckEnable = true;

        /// <summary>
        /// Fixed table of identifier strings kept next to BlacklistCheckEnable; entries are literal
        /// and should be edited only as exact strings.
        /// </summary>
        public string[] Blacklist = new string[]
        { "180600A432", "180600A632", "180600A732", "180600A832", "180600A932", "180600AA32", "180600B232", "180600B332",
          "180600B432", "180600B532", "180600B632", "180600B732", "180600B832", "180600B932", "180600BA32", "180600BB32",
          "180600E432", "180600E632", "180600E832", "180600EC32", "1703002F10", "180403B795", "180403B895", "180403B995",
          "180403BA95", "180403BB95", "180403BC95", "180403C495", "180403C595", "180403C795", "180403C895", "180403C995",
          "180403CA95", "180403CB95", "180403CC95", "180403CD95", "180403DC95", "180403DE95", "180403DF95", "1804023895",
          "1804023A95", "1804024695", "1804024795", "1804024895", "1804024995", "1804024A95", "1804024B95", "1804024C95",
          "1804024D95", "1804024E95", "1804024F95", "1804025095", "1804025195", "1804025295", "1804025495", "1804025A95",
          "1804025B95", "1804025C95", "1804025D95"
        };

        /// <summary>
        /// Its deviceList array is created in the constructor with 10 slots, and getRSPdevices
        /// fills it.
        /// </summary>
        public RSPstatus RSPcurrentDevices;
        /// <summary>
        /// Becomes true only when device slot 0 reports itself available and is selected; it stays
        /// false if devices are found but slot 0 is unavailable.
        /// </summary>
        public bool RSPdeviceSet;

        //Comms stuff:
        public System.IO.Ports.SerialPort Serial;
        /// <summary>
        /// Volatile so a flag written on one thread is seen by a reader on another without taking
        /// CommsLock.
        /// </summary>
        public volatile bool CommsMsgReadyFlag = false;
        public string commsMsgStr;
        volatile public object CommsLock;
        public bool commsPortOpened = false;
        private bool heartbeatReceived = false;

        //Spectrum vars
        private int NFFT;
        /// <summary>
        /// Upper FFT size and the length of every procSpec buffer, so any NFFT chosen later must
        /// not exceed it.
        /// </summary>
        public int MAX_FFT;
        public bool appInitialised = false;
        private bool PlotDisplayOnly = false;

        public bool DebugLogging = true;
        public string RSPselectedDeviceName = "";
        /// <summary>
        /// Default of 6.0 MHz holds only until the constructor copies the sampling rate from the
        /// default settings, and again from the loaded settings.
        /// </summary>
        public double Zero_IF_SamplingRate = 6.0;

        private NumericTextBox TrackGenSpotFreqControl;
        private NumericTextBox TrackGenFreqStepSize;
        private NumericTextBox TrackGenPPMcorrection;
        private NumericTextBox TrackGenStepTime;
        private CentreFreqUserControl CentreFreqControl;
        public CultureInfo customCulture;
        public double refLevel_dBm;
        public double range_dB;
        public RadioButton[] spanButtons;
        private SweepSettings[] spanSettingsArray;
        public bool TrackGenConnected;
        public frmOptionsDialogue optionsDialogue;
        private int rollbackClockPin;
        private int rollbackDataPin;
        private int rollbackResetPin;
        private int rollbackUpdatePin;
        private int rollbackSyncOutPin;
        private GlobalUserSettings workSettings;
        private GlobalUserSettings rollbackSettings;
        public bool cancelPressed;
        public frmGainsEdit gainsEditDialogue;
        public bool GainEditActive;

        /// <summary>
        /// Static events: subscribers attach to the class, not to a form instance, and the
        /// constructor adds the display panel handlers to them.
        /// </summary>
        public static event BlockReadyToPlotHandler BlockReadyToPlotEvent;
        public static event WaterfallResizeRequestHandler WaterfallResizeRequestEvent;
        public static event SpectrumResizeRequestHandler SpectrumResizeRequestEvent;

        /// <summary>
        /// Win32 LoadLibrary, used to load the receiver API DLL into the process before the
        /// receiver wrapper calls into it.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary", SetLastError = true)]
        private static extern IntPtr LoadLibrary(string lpFileName);

        private System.ComponentModel.IContainer components;
        private PictureBox pbWaterfall;
        private ComboBox cmbNFFT;
        private Label label7;
        private Label lblGainReductionSystem;
        private Label label10;
        private Button btnStart;
        private Button btnStop;
        private Label lblLgainReductionLNA;
        private Label label21;
        private Label lblStartFreq;
        private Panel pnlTopPanel;
        private Button btnLoadSettings;
        private Button btnSaveSettings;
        private Button btnSaveScreenshot;
        private Label label25;
        private Label lblSpecResolution;
        private Label lblSweepEndCaption;
        private Label lblEndFreq;
        private RadioButton rb2ghz;
        private RadioButton rb1ghz;
        private RadioButton rb500mhz;
        private RadioButton rb200mhz;
        private RadioButton rb100mhz;
        private RadioButton rb50mhz;
        private RadioButton rb20mhz;
        private RadioButton rb10mhz;
        private RadioButton rb5mhz;
        private RadioButton rb2mhz;
        private RadioButton rb1mhz;
        private RadioButton rb500khz;
        private RadioButton rb200khz;
        private RadioButton rb100khz;
        private RadioButton rb50khz;
        private RadioButton rb20khz;
        private RadioButton rb10khz;
        private RadioButton rb5khz;
        private RadioButton rb2khz;
        private RadioButton rb1khz;
        private Label label35;
        private Label lblSweepStartCaption;
        private ComboBox cmbWindowType;
        private Label lblArduino;
        private ComboBox cmbCommsPorts;
        private NumericUpDown nmDBmInputTrim;
        private Label label30;
        private CheckBox chkHideControlPanels;
        private Label label13;
        private CheckBox chkEnableTrackingGenerator;
        private CheckBox chkBiasT;
        private Label label6;
        private RadioButton rbTrackGenTrack;
        private Label label5;
        private RadioButton rbTrackGenSpot;
        private Panel pnlArduinoStatus;
        private Label label1;
        private ComboBox cmbAvailableRSPlist;
        public Button btnOptions;
        private Label label4;
        private Label lblCurrentGainReduction;
        private CheckBox chkBCFMnotch;
        private CheckBox chkDABnotch;
        private Button btnAbout;
        private Button btnStopStartSweep;
        private CheckBox chkDuoTuner_2;
        private CheckBox chkDuoTuner_1;
        private CheckBox chkAntennaB;
        private CheckBox chkAntennaA;
        private Label lblADCstatus;
        private TextBox txtTrackgenSpotFreq;
        private TextBox txtTrackGenStepSize;
        private Label label16;
        private Label lblIFbandWidth;
        private RadioButton rbSampleRate_8;
        private RadioButton rbSampleRate_6;
        private RadioButton rbIF_450;
        private RadioButton rbIF_2048;
        private RadioButton rbIF_Zero;
        public DisplayUserControl ScopeDisplay;
        public SplitContainer splitDisplay;
        private DisplayControlPanel displayControlPanel;
        private RadioButton rbTrackingGenerator;
        private RadioButton rbInput;
        private TextBox txtArduinoReply;
        private Button btnDDSgetPins;
        private Label label2;
        private NumericUpDown nmSDR_PPM_Correction;
        private Label label9;
        private Panel pnl_InputTrackGenSelect;
        private NumericUpDown nmDDS_PPMtrim;
        private CheckBox chkInputOffsetEnable;
        private Label label8;
        private NumericUpDown nmInputOffsetDBm;
        private Label lblCalibrationStatus;
        private CheckBox chkdBmTrimEnable;
        private Button btnDataSnapshot;
        private Label lblSweepTime;
        private Label label3;
        private Panel pnlSweep;
        private Panel pnlInputSelect;
        private Label lblCentreFreqMHz;
        private Label label12;
        private Panel pnlTrackingGenerator;
        private Label label14;
        private Panel panel2;
        private Panel panel1;
        private Button btnGainsEdit;
        private TextBox txtTrackgenStepTime;
        private Label label15;
        private CentreFreqUserControl usrCentreFreqControl;
        private CheckBox chkEnableClockSpurReduction;
        private Label label17;
        private Button btnCSVoptions;
        private CheckBox chkMWnotch;


        /// <summary>
        /// Runs the whole startup sequence in a fixed order; objects are created before the
        /// handlers that refer to them are attached, and settings are loaded only after the span
        /// table and tracking generator exist.
        /// </summary>
        public frmMain()
        {
            // The current culture is cloned before editing, because the culture object returned by
            // the thread may be read-only. With a '.' decimal separator, text such as "0.1" parses
            // and formats the same way on any locale.
            customCulture = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
            customCulture.NumberFormat.NumberDecimalSeparator = ".";
            Thread.CurrentThread.CurrentCulture = customCulture;

            // Designer controls must exist before the panels, combos and user controls below are
            // touched.
            InitializeComponent();

            String apiPath = getRegistryInfo();
            // An empty path means the API library cannot be located: a dialog is shown modally and
            // the process then exits with code 1, so nothing below runs.
            if(apiPath != "")
            {
                LoadLibrary(apiPath);
            }
            else
            {
                frmAPI_notFound Fnf = new frmAPI_notFound();
                Fnf.ShowDialog();
                Environment.Exit(1);
            }

            if (DebugVersion)
                Console.WriteLine("Spectrum initialising...");

            // Lays the tracking-generator panel exactly over the input-select panel and hides it,
            // so both panels share one screen area.
            pnlTrackingGenerator.Left = pnlInputSelect.Left;
            pnlTrackingGenerator.Top = pnlInputSelect.Top;
            pnlTrackingGenerator.Height = pnlInputSelect.Height;
            pnlTrackingGenerator.Width = pnlInputSelect.Width;
            pnlTrackingGenerator.Visible = false;

            rbInput.Checked = true;

            usrCentreFreqControl.FreqChangeEvent += new CentreFreqUserControl.CentreFreqEventHandler(FrequencyChangeHandler);

            // 1048576 is 2^20 samples; the spectrum buffers below are allocated at this size once.
            MAX_FFT = 1048576;

            // NFFT is read back from the combo's text after choosing item 4, so the item list
            // order decides the starting FFT length.
            cmbNFFT.SelectedIndex = 4;
            NFFT = Convert.ToInt32(cmbNFFT.Text);

            // The insertion order sets the indices 0 None, 1 Hanning, 2 Hamming, 3 Blackman, and
            // FFTwindowNumber is copied from SelectedIndex, so reordering these lines changes
            // which window each number means.
            cmbWindowType.Items.Add("None");
            cmbWindowType.Items.Add("Hanning");
            cmbWindowType.Items.Add("Hamming");
            cmbWindowType.Items.Add("Blackman");

            cmbWindowType.SelectedIndex = 3;  // initial window type
            if (DebugVersion)
                Console.WriteLine("Windows list populated");

            currentUserSettings = new GlobalUserSettings();
            SettingsFileControl = new AnalyserSettingsControl();
            SettingsFileControl.RootSettingsFolder = RootSettingsFilePath;

            dsp = new DSPClass();
            // The receiver wrapper is given the current NFFT, the buffer ceiling and the
            // centre-frequency control's initial value.
            rsp = new RSPClass(NFFT, MAX_FFT, usrCentreFreqControl.Value);
            rsp.sdrPlay.APIAttach();
            RSPcurrentDevices = new RSPstatus();
            RSPcurrentDevices.deviceList = new RSPList[10];

            BlockReadyToPlotEvent += new BlockReadyToPlotHandler(displayControlPanel.DataReadyEventHandler);
            SpectrumResizeRequestEvent += new SpectrumResizeRequestHandler(displayControlPanel.ResizeEventHandler);
            displayControlPanel.Init(this, ScopeDisplay);

            procSpec = new ProcessSpectrum();
            // Output and window buffers are sized to MAX_FFT, not NFFT, so a larger FFT size
            // chosen later still fits without reallocating.
            procSpec.realOutBuff = new double[MAX_FFT];
            procSpec.imagOutBuff = new double[MAX_FFT];
            procSpec.FFTwindowBuff = new double[MAX_FFT];
            procSpec.FFTwindowNumber = cmbWindowType.SelectedIndex;
            procSpec.FFTwindowName = cmbWindowType.Text;
            if (DebugVersion)
                Console.WriteLine("Buffers set");

            sweepSettings = new SweepSettings();
            PopulateSweepSettings();

            // spanButtons and spanSettingsArray are parallel 20-entry arrays: index i of one
            // matches index i of the other, for example 9 gives rb1mhz and Span1MHz.
            spanButtons = new RadioButton[]{rb1khz, rb2khz, rb5khz, rb10khz, rb20khz, rb50khz,
                rb100khz, rb200khz, rb500khz, rb1mhz, rb2mhz, rb5mhz, rb10mhz, rb20mhz, rb50mhz,
                rb100mhz, rb200mhz, rb500mhz, rb1ghz, rb2ghz};

            spanSettingsArray = new SweepSettings[]{Span1kHz, Span2kHz, Span5kHz, Span10kHz, Span20kHz, Span50kHz, Span100kHz, Span200kHz, Span500kHz,
                    Span1MHz, Span2MHz, Span5MHz, Span10MHz, Span20MHz, Span50MHz, Span100MHz, Span200MHz, Span500MHz,
                    Span1GHz, Span2GHz};

            // Stamps each span setting with its own array index; the bound 20 must match both
            // array lengths.
            for (int i = 0; i < 20; i++)
                spanSettingsArray[i].spanIdx = i;

            if (DebugVersion)
                Console.WriteLine("Sweep settings populated");

            defaultSettings = new GlobalUserSettings();
            makeDefaultUserSettings(ref defaultSettings);

            // Starts on the 1 MHz span with default frequencies. Its spanIdx is 9, so
            // spanButtons[9], the 1 MHz radio button, is checked below.
            sweepSettings = Span1MHz;
            sweepSettings.centreFreqMHz = defaultSettings.centreFreqMHz;
            sweepSettings.SamplingRateMHz = defaultSettings.samplingRateMHz;
            sweepSettings.startFreqMHz = defaultSettings.startFreqMHz;
            sweepSettings.stopFreqMHz = defaultSettings.stopFreqMHz;
            Zero_IF_SamplingRate = sweepSettings.SamplingRateMHz;

            usrCentreFreqControl.Value = sweepSettings.centreFreqMHz;

            spanButtons[sweepSettings.spanIdx].Checked = true;

            // trackingGen has not been created yet at this point; it is constructed further down.
            sweepControl = new SweepControl(rsp, procSpec, sweepSettings, trackingGen, this);
            sweepControl.Sweep_initialised = false;
            sweepControl.Sdr_initialised = false;
            sweepControl.mBlockDataReadyFlag = false;
            sweepControl.mMAX_FFT = MAX_FFT;
            sweepControl.currentSettings = sweepSettings;

            // Pushes the starting centre frequency into the sweep controller before any sweep is
            // requested.
            sweepControl.updateCentreFreq(sweepSettings);

            sweepControl.sweepEndEvent += new SweepControl.SweepEndEventHandler(BlockReadyEventHandler);

            updateSweepRangeDisplay();

            // Gain, error and sample-data events from the receiver wrapper go to this form and to
            // the sweep controller. The data path is rsp to sweepControl, then sweepEndEvent to
            // BlockReadyEventHandler.
            rsp.sdr_gainChangeEvent += new RSPClass.sdr_gainChangeEventHandler(RSPgainChangedEventHandler);
            rsp.sdr_errorEvent += new RSPClass.sdr_errorEventHandler(sdr_errorEventHandler);
            rsp.sdr_receiveEvent += new RSPClass.sdr_receiveEventHandler(sweepControl.sdr_ReceiveEventHandler);
            if (DebugVersion)
                Console.WriteLine("Gain, error and recieve_data event handlers plugged in");

            // A failed attach shows a message and ends the process with exit code 1.
            if (!rsp.sdrPlay.APIAttach())
            {
                MessageBox.Show("Failed to attach to API - Analyser will close");
                Environment.Exit(1);
            }

            int result = getRSPdevices();
            if (DebugVersion)
                Console.WriteLine("Looking for RSP devices");

            // Only slot 0 is configured. If devices are found but slot 0 is unavailable, startup
            // continues with no device selected and RSPdeviceSet left false.
            if (result > 0)
            {
                if (RSPcurrentDevices.deviceList[0].deviceAvailable == 1)
                {
                    // Single-tuner mode with tuner A is requested before SelectDevice, so these
                    // values are set when the device is chosen.
                    rsp.sdrPlay.RSPduo_Operating_Mode = SDRplayNameSpace.SDRPlay.sdrplay_api_RspDuoModeT.sdrplay_api_RspDuoMode_Single_Tuner;
                    rsp.sdrPlay.RSPduoProgrammedTuner = SDRplayNameSpace.SDRPlay.sdrplay_api_TunerSelectT.sdrplay_api_Tuner_A;
                    rsp.sdrPlay.RSPduo_Tuner_Resource_Selected = SDRplayNameSpace.SDRPlay.sdrplay_api_TunerSelectT.sdrplay_api_Tuner_A;
                    rsp.sdrPlay.RSP_ChosenDeviceIdx = 0;
                    rsp.sdrPlay.SelectDevice();
                    rsp.sdrPlay.GetDeviceParameters();

                    RSPdeviceSet = true;

                    RSPselectedDeviceName = RSPcurrentDevices.deviceList[0].deviceName;
                    // The hardware version number from the device list is cast straight to the
                    // wrapper's device-type enum, and the checks below branch on it.
                    rsp.sdr_RSPdeviceType = (RSPClass.mir_sdr_DeviceType_t)RSPcurrentDevices.deviceList[0].hardwareVersion;

                    // Each known type lowers the centre-frequency minimum to 0.0. RSPdx selects
                    // antenna 0, RSPduo and RSP2 select antenna 1, and RSPduo also ticks the tuner
                    // 1 box.
                    if (rsp.sdr_RSPdeviceType == RSPClass.mir_sdr_DeviceType_t.RSPdx)
                    {
                        rsp.sdr_selectAntenna(0);
                        usrCentreFreqControl.MinValue = 0.0;
                    }
                    if (rsp.sdr_RSPdeviceType == RSPClass.mir_sdr_DeviceType_t.RSP1A)
                    {
                        usrCentreFreqControl.MinValue = 0.0;
                    }
                    if (rsp.sdr_RSPdeviceType == RSPClass.mir_sdr_DeviceType_t.RSPduo)
                    {
                        rsp.sdr_selectAntenna(1);
                        chkDuoTuner_1.Checked = true;
                        usrCentreFreqControl.MinValue = 0.0;
                    }
                    if (rsp.sdr_RSPdeviceType == RSPClass.mir_sdr_DeviceType_t.RSP2)
                    {
                        rsp.sdr_selectAntenna(1);
                        usrCentreFreqControl.MinValue = 0.0;
                    }
                    if (rsp.sdr_RSPdeviceType == RSPClass.mir_sdr_DeviceType_t.RSP1)
                    {
                        usrCentreFreqControl.MinValue = 0.0;
                    }

                    // Initialises the device, then clears AGC. UpdateParameters must follow the
                    // AGC change for it to be applied.
                    rsp.sdrPlay.InitaliseDevice();
                    rsp.sdrPlay.RSP_AGC_Enable = 0;
                    rsp.sdrPlay.UpdateParameters();

                    if (DebugVersion)
                        Console.WriteLine("RSP search completed -  At least one device found");
                }
            }
            else
            {
                // No devices found: the user is told, and the process exits with code 1 before the
                // display or comms are set up.
                MessageBox.Show("No RSP devices found\n\nThe analyser will close. Please check connections and restart");
                btnStart.Enabled = false;
                if (DebugVersion)
                    Console.WriteLine("RSP search completed - None found");
                Environment.Exit(1);
            }

            dispReadyFlagLock = new object();
            InitialiseDisplay();

            if (DebugVersion)
                Console.WriteLine("Mouse event handlers plugged in");

            if (DebugVersion)
                Console.WriteLine("Setting up Arduino comms");

            // Step-time box starts at 100, with no decimals, limits 10 to 1000, and 10 per scroll
            // step.
            TrackGenStepTime = new NumericTextBox(txtTrackgenStepTime, 100.0);
            TrackGenStepTime.DecimalPaces = 0;
            TrackGenStepTime.MinVal = 10.0;
            TrackGenStepTime.MaxVal = 1000.0;
            TrackGenStepTime.ScrollDeltaValue = 10.0;
            TrackGenStepTime.NumericTextBoxEvent += new NumericTextBox.NumericTextBoxEventHandler(StepTimeBoxHandler);

            // Spot-frequency box starts at 40 with six decimals and a ceiling of 90. The ceiling
            // is replaced later according to currentUserSettings.DDStype.
            TrackGenSpotFreqControl = new NumericTextBox(txtTrackgenSpotFreq, 40.0);
            TrackGenSpotFreqControl.DecimalPaces = 6;
            TrackGenSpotFreqControl.MinVal = 0.001;
            TrackGenSpotFreqControl.MaxVal = 90.0;
            TrackGenSpotFreqControl.ScrollDeltaValue = 1.0;
            TrackGenSpotFreqControl.NumericTextBoxEvent += new NumericTextBox.NumericTextBoxEventHandler(SpotFreqBoxHandler);
            TrackGenSpotFreqControl.MenuEnabled = true;

            // Step-size box starts at 0.1 with limits 0.000001 to 10 and 0.01 per scroll step,
            // matching trackingGen.TrackStepFreq below.
            TrackGenFreqStepSize = new NumericTextBox(txtTrackGenStepSize, 0.1);
            TrackGenFreqStepSize.DecimalPaces = 6;
            TrackGenFreqStepSize.MinVal = 0.000001;
            TrackGenFreqStepSize.MaxVal = 10.0;
            TrackGenFreqStepSize.ScrollDeltaValue = 0.01;
            TrackGenFreqStepSize.NumericTextBoxEvent += new NumericTextBox.NumericTextBoxEventHandler(StepFreqBoxHandler);
            TrackGenFreqStepSize.MenuEnabled = true;
            TrackGenFreqStepSize.CurrentMenuIndex = 3;

            // The tracking generator starts off, its controls are disabled and its pins are zero
            // until comms setup and the saved settings supply real values.
            trackingGen = new TrackingGenerator();
            trackingGen.CurrentMode = TrackingMode_t.Off;
            trackingGen.TrackGenEnabled = false;
            rbTrackGenSpot.Enabled = false;
            rbTrackGenTrack.Enabled = false;
            btnStopStartSweep.Enabled = false;
            chkEnableTrackingGenerator.Enabled = false;
            nmDDS_PPMtrim.Enabled = false;
            TrackGenSpotFreqControl.Enabled = false;
            TrackGenFreqStepSize.Enabled = false;
            btnDDSgetPins.Enabled = false;
            // Track range and spot frequency are copied from the current sweep so the generator
            // follows the same span.
            trackingGen.TrackStartFreq = sweepSettings.startFreqMHz;
            trackingGen.TrackStopFreq = sweepSettings.stopFreqMHz;
            trackingGen.SpotFreq = sweepSettings.centreFreqMHz;
            trackingGen.TrackStepTime = 100.0;
            trackingGen.TrackStepFreq = 0.1;
            trackingGen.CurrentMode = TrackingMode_t.Off;
            TrackGenSpotFreqControl.Value = trackingGen.SpotFreq;
            trackingGen.DDSresetPin = 0;
            trackingGen.DDSdataPin = 0;
            trackingGen.DDSupdatePin = 0;
            trackingGen.DDSclockPin = 0;

            ArduinoCommsSetup();

            // Status panel starts red before any serial heartbeat has been seen.
            pnlArduinoStatus.BackColor = Color.Red;

            // Clears the enable box and then calls its click handler directly, with null sender
            // and event arguments, so the handler sees the unchecked state.
            chkEnableTrackingGenerator.Checked = false;
            trackingGen.TrackGenEnabled = false;
            chkEnableTrackingGenerator_Click(null, null);

            initTrackgen();

            // Loaded after trackingGen exists, because loadUserSettings writes the DDS type and
            // pin numbers into it.
            loadUserSettings();

            // Applies the loaded span index and the antenna panel that fits the device type found
            // above.
            setSpan(sweepSettings.spanIdx);
            setDeviceAntennaSelectionPanel(rsp.sdr_RSPdeviceType);

            rsp.rfMHz = currentUserSettings.centreFreqMHz;

            // DDStype 0, 1 or 2 sets the spot-frequency ceiling to 45, 90 or 5000 MHz. Any other
            // value keeps the 90 set earlier.
            if (currentUserSettings.DDStype == 0)
                TrackGenSpotFreqControl.MaxVal = 45.0;
            if (currentUserSettings.DDStype == 1)
                TrackGenSpotFreqControl.MaxVal = 90.0;
            if (currentUserSettings.DDStype == 2)
                TrackGenSpotFreqControl.MaxVal = 5000.0;

            if (currentUserSettings.USAspelling)
            {
                this.Text = "RSP Spectrum Analyzer - V3.xx API Test version";
                lblCentreFreqMHz.Text = "Center frequency - MHz";
            }
            else
            {
                this.Text = "RSP Spectrum Analyser - V3.xx API Test version";
                lblCentreFreqMHz.Text = "Centre frequency - MHz";
            }

            if (DebugVersion)
                Console.WriteLine("Starting refresh timer");
            // 50 ms interval gives about 20 control refreshes per second.
            tmrControlsRefresh = new System.Windows.Forms.Timer();
            tmrControlsRefresh.Tick += new EventHandler(tmrControlsRefresh_Tick);
            tmrControlsRefresh.Interval = 50;
            tmrControlsRefresh.Enabled = true;

            // Both flags are raised only after every object and control above is ready.
            appInitialised = true;
            sweepControl.mainInitialised = true;

            refLevel_dBm = 0.0;
            range_dB = 0.0;

            displayControlPanel.SweepStopped();

            // Display combos are restored from the stored indices, so those indices must stay
            // within each combo's item count.
            displayControlPanel.cmbDBmDisplayRange.SelectedIndex = currentUserSettings.rangeDbmIdx;
            displayControlPanel.cmbDisplayOffsetDBM.SelectedIndex = currentUserSettings.displayOffsetDbmIdx;

            displayControlPanel.refLevel_dBm = currentUserSettings.refrenceLeveldBm;
            // The saved index is set before SelectedIndexChanged is subscribed here, so this
            // assignment does not reach that handler through this subscription.
            displayControlPanel.cmbRefLeveldBm.SelectedIndex = currentUserSettings.refrenceLevelIdx;
            displayControlPanel.cmbRefLeveldBm.SelectedIndexChanged += new EventHandler(displayControlPanel.cmbRefLeveldBm_SelectedIndexChanged);

            displayControlPanel.chkDisplayInputOffsetEnable.Checked = currentUserSettings.displayOffsetEnable;

            displayControlPanel.UpdateSweepSettings(sweepSettings);
            displayControlPanel.SetTraceParams(0);
            displayControlPanel.dispRefreshFlag = true;

            // Trim and offset values are cast to decimal for the NumericUpDown controls; each
            // On/Off checkbox caption is set to match its state.
            nmDBmInputTrim.Value = (decimal)(currentUserSettings.dBmInputTrim);

            if (currentUserSettings.dBmInputTrimEnable)
            {
                chkdBmTrimEnable.Checked = true;
                chkdBmTrimEnable.Text = "On";
            }
            else
            {
                chkdBmTrimEnable.Checked = false;
                chkdBmTrimEnable.Text = "Off";
            }

            nmInputOffsetDBm.Value = (decimal)(currentUserSettings.dBmInputOffset);

            if (currentUserSettings.dBmInputOffsetEnable)
            {
                chkInputOffsetEnable.Checked = true;
                chkInputOffsetEnable.Text = "On";
            }
            else
            {
                chkInputOffsetEnable.Checked = false;
                chkInputOffsetEnable.Text = "Off";
            }
            if (DebugVersion)
                Console.WriteLine("Setup complete - Ready to run\n");

            Console.WriteLine("JustTesting_1 is not defined\n");
            Console.WriteLine("JustTesting_2 is not defined\n");
        }

        /// <summary>
        /// Builds currentUserSettings from defaults, then from the settings files, and copies the
        /// result into the tracking generator, the controls and the chosen span entry. It must run
        /// after spanSettingsArray, spanButtons and trackingGen exist.
        /// </summary>
        public void loadUserSettings()
        {
            if (DebugVersion)
                Console.WriteLine("Loading INI file data");

            // Starting from a copy of the defaults means any field a file does not supply keeps
            // its default value.
            copySettings(ref defaultSettings, ref currentUserSettings);

            // When loadSettings reports true for Default.ini, both Default.ini and
            // CurrentSettings.ini are rewritten from defaultSettings, and the live settings are
            // then read back from the new CurrentSettings.ini.
            if (SettingsFileControl.loadSettings(ref currentUserSettings, ref sweepSettings, "Default.ini"))
            {
                SettingsFileControl.saveSettings(ref defaultSettings, ref sweepSettings, "Default.ini");
                SettingsFileControl.saveSettings(ref defaultSettings, ref sweepSettings, "CurrentSettings.ini");
                SettingsFileControl.loadSettings(ref currentUserSettings, ref sweepSettings, "CurrentSettings.ini");
            }
            else
            {
                // Otherwise CurrentSettings.ini is read. If it asks for defaults at startup,
                // Default.ini is read on top of it, replacing those values.
                SettingsFileControl.loadSettings(ref currentUserSettings, ref sweepSettings, "CurrentSettings.ini");
                if (currentUserSettings.UseDefaultSettingsAtStartup)
                    SettingsFileControl.loadSettings(ref currentUserSettings, ref sweepSettings, "Default.ini");
            }

            applyAllSettings(currentUserSettings);
            // The stored colour is an integer passed to Color.FromArgb.
            displayControlPanel.tmpMarker.MarkerColour = System.Drawing.Color.FromArgb(currentUserSettings.Peak_Marker_Colour);

            // DDS type and pin numbers come from the loaded settings and replace the zero pins set
            // in the constructor.
            trackingGen.DDStype = currentUserSettings.DDStype;
            trackingGen.DDSresetPin = currentUserSettings.DDSresetPin;
            trackingGen.DDSdataPin = currentUserSettings.DDSdataPin;
            trackingGen.DDSupdatePin = currentUserSettings.DDSupdatePin;
            trackingGen.DDSclockPin = currentUserSettings.DDSclockPin;
            trackingGen.DDSsyncOutPin = currentUserSettings.DDSsyncOutPin;

            nmSDR_PPM_Correction.Value = Convert.ToDecimal(currentUserSettings.sdr_PPM_Correction);
            nmDBmInputTrim.Value = Convert.ToDecimal(currentUserSettings.dBmInputTrim);
            usrCentreFreqControl.Value = currentUserSettings.centreFreqMHz;
            // Selects the span entry by the stored index. The constructor stamped each entry with
            // its own index, so spanButtons[sweepSettings.spanIdx] on the next lines picks the
            // same span.
            sweepSettings = spanSettingsArray[currentUserSettings.spanIdx];
            sweepSettings.refrenceLeveldBm = currentUserSettings.refrenceLeveldBm;
            sweepSettings.referenceLevelIdx = currentUserSettings.refrenceLevelIdx;

            sweepSettings.use_IF_Zero = currentUserSettings.use_IF_Zero;
            sweepSettings.use_IF_2048 = currentUserSettings.use_IF_2048;
            sweepSettings.use_IF_450 = currentUserSettings.use_IF_450;
            sweepSettings.use_Low_IF = currentUserSettings.use_Low_IF;
            sweepSettings.SamplingRateMHz = currentUserSettings.samplingRateMHz;
            // Zero_IF_SamplingRate follows whatever sampling rate was loaded.
            Zero_IF_SamplingRate = sweepSettings.SamplingRateMHz;

            spanButtons[sweepSettings.spanIdx].Checked = true;

            // The sweep limits are derived from the centre and span: for example, a 100 MHz centre
            // with a 10 MHz span gives 95 to 105 MHz.
            sweepSettings.centreFreqMHz = usrCentreFreqControl.Value;
            sweepSettings.startFreqMHz = sweepSettings.centreFreqMHz - sweepSettings.spanFreqMHz / 2.0;
            sweepSettings.stopFreqMHz = sweepSettings.centreFreqMHz + sweepSettings.spanFreqMHz / 2.0;
            // Assigned last, from the settings, after spanButtons has already been indexed with
            // the entry's own value.
            sweepSettings.spanIdx = currentUserSettings.spanIdx;
        }
    } //class frmMain
} //namespace spectrum
