/*
 * Drives the main spectrum-analyser form: startup wiring, mouse and key adjustments of the scope
 * display, device and DDS-port controls, and a background loop that turns magnitude buffers into
 * display traces. frmMain_Load has to run first, because it creates the stopwatch and mouse
 * controller, subscribes to RspDevice events and starts the DDS update thread. btnStart_Click sets
 * up the device, sizes the ScopeDisplay trace arrays to the display width, sets rspRx_runningState
 * and starts a thread running UpdateDevice. UpdateDevice loops while that flag is true, pulling
 * buffers from ResampleData and pushing traces into ScopeDisplay. In this file the flag is cleared
 * in DeviceThreadStopped, which also re-enables the controls. Sweep pause, trims, window choice
 * and script and DDS values live in static members of ResampleData, RspDevice and BackGround,
 * which the UI handlers and the worker threads share; ScopeTraceDisplay is a small holder for a
 * trace array and its limit.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using static RSP_TCP.RTLSDR;
using static Spectrum.FormUtils;
using ArduinoDDS;
using System.Reflection;

namespace Spectrum
{
    public partial class frmMain : Form
    {
    #region - Variables -

        /// <summary>
        /// Created with this form in frmMain_Load or InitialiseMouseControl; the Enter key handler
        /// calls its ResetFrameRate, so it must exist before keys are handled.
        /// </summary>
        FormUtils.FormMouseControl mouseControl;

        // General application variable objects
        private Thread backgroundThread;
        /// <summary>
        /// Set true before the device is released on Stop or on close, and cleared at load and
        /// after each successful start.
        /// </summary>
        private bool forceStop;
        /// <summary>
        /// Created at load and reset and started on Start; UpdateDevice stops and restarts it to
        /// time each redraw period, and DeviceThreadStopped stops it.
        /// </summary>
        private Stopwatch stopWatch;
        /// <summary>
        /// Horizontal mouse position in pixels; the timer converts it to a span with the offsets 10
        /// and 7.7.
        /// </summary>
        private int mouseX;
        private Color backGroundColour = Color.LightGray;
        private Color gridColour = Color.LightBlue;
        private bool terminatingApplication;

        // RSP device      
        private bool rspRx_runningState;                            // RSP device is running if true

        // Display option objects
        private bool moveDisplayCentreFrequency;
        /// <summary>
        /// When true, each timer tick turns mouseX into a new frequency span while a mouse button
        /// is held.
        /// </summary>
        private bool modifyDisplayFreqSpan;
        private bool displayControlsStatus;
        /// <summary>
        /// When true, each timer tick moves the reference level by one scale-factor step while a
        /// mouse button is held.
        /// </summary>
        private bool moveInputTrim;
        private bool autoPeakTrim;
        /// <summary>
        /// Held-button states read by the timer; left raises values and right lowers them.
        /// </summary>
        private bool leftButtonIsDown;
        private bool rightButtonIsDown;
        /// <summary>
        /// Span that the right button restores, and the lowest current span at which left-button
        /// span dragging is applied.
        /// </summary>
        private double mouseStartFreq;

        // FFT
        private int fftLength = 4096;
        /// <summary>
        /// Holds fftLength / 2 points, so the default 4096 gives 2048.
        /// </summary>
        private float[] dispBuff;

        // Convenience properties for backcolour and gridcolour
        internal Color backColour
        {
            get { return backGroundColour; }
            // The setter also pushes the colour to ScopeDisplay, so writing the backing field
            // alone would leave the display unchanged.
            set { backGroundColour = value; ScopeDisplay.BackColor = value; }
        }

        /// <summary>
        /// Same pattern as backColour, for the grid; assigning it updates ScopeDisplay.GridColor.
        /// </summary>
        internal Color gridColour_
        {
            get { return gridColour; }
            set { gridColour = value; ScopeDisplay.GridColor = value; }
        }

    #endregion
    #region - Form control -

        public frmMain()
        {
            InitializeComponent();
        }
         
        /// <summary>
        /// Startup order matters: fields and controls are set first, then RspDevice events are
        /// hooked, the mouse controller is built, settings are loaded, the DDS thread is started
        /// and finally ScopeDisplay takes the centre frequency and span.
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
            string titleBarString, productVerString, baseVerString;

            // Intitalise local variables
            forceStop = false;
            terminatingApplication = false;
            dispBuff = new float[fftLength / 2]; // the single-sided spectrum
            // Initialise the program title bar information string
            productVerString = Application.ProductVersion;
            baseVerString = string.Format("{0}", productVerString.Substring(0, productVerString.IndexOf('.', productVerString.IndexOf('.') + 1)));
            titleBarString = string.Format("RSP2S-SA   -   Northgate Radio Lab   -   Version {0}    ", baseVerString);
            this.Text = titleBarString;

            // Initialise all display options
            moveDisplayCentreFrequency = false;
            displayControlsStatus = false;
            moveInputTrim = false;
            autoPeakTrim = false;
            mouseStartFreq = 1.0; // reference frequency of mouse in relation to normal start mouse button

            // Initialise form controls with default values      
            cmbNFFT.SelectedIndex = 2;
            // The window list follows the window function values, as the index handler reads them.
            cmbWindowType.Items.AddRange(Enum.GetNames(typeof(ResampleData.FFT_WindowFunctions)));
            // The index handler compares SelectedIndex with the enum values, so index 4 selects
            // the member whose value is 4 only while the values run from 0 with no gaps.
            cmbWindowType.SelectedIndex = 4;

            // Create and initiase the function option class objects
            backColour = backGroundColour;
            gridColour_ = gridColour;
            // btnStart_Click resets this stopwatch, so Start must not run before load has created
            // it.
            stopWatch = new Stopwatch();

            // Register event handlers for RSP API
            RspDevice.RT_ThreadStoppedEvent += DeviceThreadStopped;
            RspDevice.MinLevel_dbmEvent += RspRx_MinLevel_dbmEvent;
            RspDevice.MaxLevel_dbmEvent += RspRx_MaxLevel_dbmEvent;
            RspDevice.LevelError_dbmEvent += RspRx_LevelError_dbmEvent;
            RspDevice.GainChange_dBEvent += RspRx_GainChange_dBEvent;

            // Initialise mouse control class
            mouseControl = new FormMouseControl(this);

            TestPaths();

            LoadDefaultSettings();

            // initialise script device field
            txtTrackGenStepSize.Text = "10";
            txtTrackgenStepTime.Text = "10";
            // create update thread
            BackGround.UpdateDDSthread = new Thread(() => updateDDS());
            BackGround.UpdateDDSthread.IsBackground = true;
            BackGround.UpdateDDSthread.Priority = ThreadPriority.Highest;
            BackGround.UpdateDDSthread.Start();

            // Final initialisations
            ScopeDisplay.CenterFreq = Double.Parse(usrCentreFreqControl.Text);
            ScopeDisplay.FreqSpan = displayControlPanel.FreqSpan;

        }
        /// <summary>
        /// Closing while the device is stopped goes ahead with no prompt; while it runs, Yes stops
        /// the device, closes the script reader and file if open, signals the script to stop and
        /// then blocks the UI thread for two seconds before closing continues, and No cancels the
        /// close.
        /// </summary>
        void frmMain_FormClosing(Object sender, FormClosingEventArgs e)
        {
            if (rspRx_runningState) // shutdown the device
            {
                if (MessageBox.Show("Close Application - Are you sure?", "SDRplay",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    forceStop = true;
                    ReleaseRspRxDevice();
                    if (BackGround.scriptFileReader != null) BackGround.scriptFileReader.Close();
                    if (BackGround.scriptFile != null) BackGround.scriptFile.Close();
                    BackGround.StopScriptEvent = true;
                    Thread.Sleep(2000);
              }
                else e.Cancel = true;  // Cancel shutdown and remain on current form                                     
            }
        }
        /// <summary>
        /// Repeats held-button actions on every tick; the trim and centre blocks both use the same
        /// button states, so if both flags are set, one press moves both values.
        /// </summary>
        void tmrUpdateDisplayTimer_Tick(object sender, EventArgs e)
        {
            double currentMousePos;
            int currentRefLevel, currentScaleFactor;

            // Move display trim if held right button down
            if (moveInputTrim)
            {
                currentScaleFactor = (int)displayControlPanel.ScaleFactor;
                currentRefLevel = (int)displayControlPanel.RefLevel;

                if (leftButtonIsDown)
                {
                    // The reference level changes by whole scale-factor steps and is kept only
                    // inside the range -20 to 127, both ends excluded; with a level of 120 and a
                    // factor of 10, 130 is rejected and the level stays at 120.
                    currentRefLevel += currentScaleFactor;
                    if (currentRefLevel < 127) displayControlPanel.RefLevel = currentRefLevel;
                }
                else if (rightButtonIsDown)
                {
                    currentRefLevel -= currentScaleFactor;
                    if (currentRefLevel > -20) displayControlPanel.RefLevel = currentRefLevel;
                }
            }

            // Move centre frequency if held left button down
            if (moveDisplayCentreFrequency)
            {
                if (leftButtonIsDown)
                {
                    usrCentreFreqControl.IncrementValue();
                }
                else if (rightButtonIsDown)
                {
                    usrCentreFreqControl.DecrementValue();
                }
            }

            // Calculate new span frequency
            if (modifyDisplayFreqSpan)
            {
                // mouseX of 87 gives (87 - 10) / 7.7 = 10, and times 50 gives a span of 500;
                // Math.Abs turns a position left of the offset into a positive span.
                currentMousePos = (mouseX - 10) / 7.7; // 10 and 7.7 are offsets to get mouse pos in MHz
                currentMousePos = Math.Abs(currentMousePos);
                currentMousePos *= 50;  // scale freq change because of display ranges

                // Left sets the span from the mouse only while the current span is at least
                // mouseStartFreq; right snaps the span back to mouseStartFreq only once it is 10
                // or less.
                if (leftButtonIsDown && (ScopeDisplay.FreqSpan >= mouseStartFreq))
                {
                    ScopeDisplay.FreqSpan = currentMousePos;
                }
                else if (rightButtonIsDown && (ScopeDisplay.FreqSpan <= 10))
                {
                    ScopeDisplay.FreqSpan = mouseStartFreq;
                }
            }
        }
        /// <summary>
        /// Q and E both raise MaxY by 1, W and R lower it by 1, A lowers it by 10 and S raises it
        /// by 10; other keys are ignored except Enter.
        /// </summary>
        private void Form1_KeyDown(Object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Q:
                    { ScopeDisplay.MaxY += 1; break; }
                case Keys.W:
                    {
                        ScopeDisplay.MaxY -= 1;
                        break;
                    }
                case Keys.A:
                    {
                        ScopeDisplay.MaxY -= 10;
                        break;
                    }
                case Keys.S:
                    {
                        ScopeDisplay.MaxY += 10;
                        break;
                    }
                case Keys.E:
                    { ScopeDisplay.MaxY++; break; }

                case Keys.R:
                    {
                        ScopeDisplay.MaxY--;
                        break;
                    }
                case Keys.Enter:
                    {
                        mouseControl.ResetFrameRate();
                        break;
                    }
            }
        }
        /// <summary>
        /// Resets the same flags and values that frmMain_Load sets, and reallocates dispBuff from
        /// the current fftLength, so a changed fftLength changes its size.
        /// </summary>
        void InitialiseVariables()
        {
            // Intitalise local variables
            forceStop = false;
            terminatingApplication = false;

            // Create BUFFER for spectrum data
            dispBuff = new float[fftLength / 2]; // the single-sided spectrum
                                                  
            // Initialise all display options
            moveDisplayCentreFrequency = false;
            displayControlsStatus = false;
            moveInputTrim = false;
            autoPeakTrim = false;
            mouseStartFreq = 1.0; // reference frequency of mouse in relation to normal start mouse button
        }
        /// <summary>
        /// Repeats load's colour push to ScopeDisplay and replaces the stopwatch with a new,
        /// stopped one.
        /// </summary>
        void InitialiseObjects()
        {
            // Create and initiase the function option class objects
            backColour = backGroundColour;
            gridColour_ = gridColour;
            stopWatch = new Stopwatch();
        }
        void InitialiseMouseControl()
        {
            // Initialise mouse control class
            mouseControl = new FormMouseControl(this);
        }
        /// <summary>
        /// Shows the RspDevice API version, API state and build timestamp together with the
        /// executing assembly's version in a single message box.
        /// </summary>
        void Status()
        {
            Assembly currentAssem;
            AssemblyName assemName;
            Version ver;

            currentAssem = Assembly.GetExecutingAssembly();
            assemName = currentAssem.GetName();
            ver = assemName.Version;

            MessageBox.Show(this, "SDRplay NET API Version: " + RSP_TCP.RTLSDR.RspDevice.RSP_TCP_ApiVersion().ToString() + " (" +
            RSP_TCP.RTLSDR.RspDevice.RSP_TCP_ApiState + ")" + "\nBuild time: " + RSP_TCP.RTLSDR.RspDevice.Build_Timestamp +
            "\r\nAssembly version: " + ver.ToString(), "About SDRplay API", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        void frmMain_GotFocus(object sender, EventArgs e)
        {
            // the main window has focus
        }
        /// <summary>
        /// Centres the splitter along the new orientation: horizontal splits use half the height
        /// and vertical splits half the width, so a 600-pixel-high container gets 300.
        /// </summary>
        void SplitOrientationChanged(object sender, EventArgs e)
        {
            SplitContainer sc = (SplitContainer)sender;
            if (sc.Orientation == Orientation.Horizontal)
                sc.SplitterDistance = sc.Height / 2;
            else
                sc.SplitterDistance = sc.Width / 2;
        }
    #endregion

    #region - Graphical display -

        private void ScopeDisplay_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// Sizes ScopeDisplay to panel 1 with bounds from 0 to size minus 1; for an 800-pixel
        /// panel, MaxX is 799.
        /// </summary>
        private void splitDisplay_Panel1_Resize(object sender, EventArgs e)
        {
            // Get display area parameters
         ScopeDisplay.DisplayWidth = splitDisplay.Panel1.Width;
            ScopeDisplay.DisplayHeight = splitDisplay.Panel1.Height;
            ScopeDisplay.MinX = 0;
            ScopeDisplay.MinY = 0;
            ScopeDisplay.MaxX = ScopeDisplay.DisplayWidth - 1;
            ScopeDisplay.MaxY = ScopeDisplay.DisplayHeight - 1;
            // A splitter distance under 80 gives the control panel a width of 0 at the right edge,
            // and otherwise a width of 100 placed that far left of it.
            if (splitDisplay.SplitterDistance < 80)
            {
                displayControlPanel.DisplayWidth = 0;
                displayControlPanel.DisplayHeight = splitDisplay.Height;
                displayControlPanel.Left = (int)ScopeDisplay.MaxX;
            }
            else
            {
                displayControlPanel.DisplayWidth = 100;
                displayControlPanel.DisplayHeight = splitDisplay.Height;
                displayControlPanel.Left = (int)ScopeDisplay.MaxX - displayControlPanel.DisplayWidth;
            }

            // Update trace object
            displayControlPanel.NumGraticuleCols = ScopeDisplay.NumGraticuleColumns;
            displayControlPanel.NumGraticuleRows = ScopeDisplay.NumGraticuleRows;
       displayControlPanel.DisplayHeight = ScopeDisplay.DisplayHeight;
       displayControlPanel.DisplayWidth = ScopeDisplay.DisplayWidth;

            // UpdateDevice returns at once unless rspRx_runningState is set, since its work is all
            // inside a loop on that flag.
            UpdateDevice();

        }
        /// <summary>
        /// Only the waterfall width follows panel 2; its height is left unchanged.
        /// </summary>
        private void splitDisplay_Panel2_Resize(object sender, EventArgs e)
        {
            pbWaterfall.Width = splitDisplay.Panel2.Width;
        }

        #endregion

    #region - Form controls  -
        /// <summary>
        /// Retries device setup until it starts; Cancel in the failure box leaves the loop with the
        /// running flag still false.
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            ResampleData.sweepIsPaused = false;
            // Repeats setup until the device starts. Each failed attempt asks the user to retry
            // or cancel.
            do
            {
                if (SetupRspRxDevice() == true)
                {           
                    forceStop = false;
                    // The trace arrays are sized to the display width, which is the width at which
                    // UpdateDevice wraps its trace index.
                    ScopeDisplay.sweepTrace = new float[ScopeDisplay.DisplayWidth];
                    ScopeDisplay.maxDataArray = new float[ScopeDisplay.DisplayWidth];
                    ScopeDisplay.minDataArray = new float[ScopeDisplay.DisplayWidth];
                    // Must be set before the worker thread starts, because UpdateDevice exits at
                    // once when the flag is false, and it also ends the retry loop.
                    rspRx_runningState = true;

                    // start timer for elapsed time and display info
                    stopWatch.Reset();
                    stopWatch.Start();

                    // Prevent control change during operation
                    EnableUIcontrols(false);
                    ScopeDisplay.ResetMaxDisplayTrace();
                    ScopeDisplay.ResetMinDisplayTrace();

                    // start background thread to poll virtual com port
                    backgroundThread = new Thread(() => UpdateDevice());
                    backgroundThread.IsBackground = true;
                    backgroundThread.Priority = ThreadPriority.AboveNormal;
                    backgroundThread.Name = "Background";
                    backgroundThread.Start();
                }
                else
                {
                    if (MessageBox.Show("Cannot destinguish between the RSPdx and the RSP-TCPX. Restart or cycle power to device.", "SDRplay",
                    MessageBoxButtons.RetryCancel, MessageBoxIcon.Information,
                    MessageBoxDefaultButton.Button1) == DialogResult.Cancel) break;
                }

            } while (!rspRx_runningState);
        }
        /// <summary>
        /// The running flag is not cleared here; the UpdateDevice loop keeps going until
        /// DeviceThreadStopped clears it.
        /// </summary>
        private void btnStop_Click(object sender, EventArgs e)
        {
            forceStop = true;
            ReleaseRspRxDevice();
        }
      
        /// <summary>
        /// Clears the running flag first, then aborts and joins the worker; any exception is
        /// swallowed, including the NullReferenceException raised when Start never created a
        /// thread.
        /// </summary>
        private void DeviceThreadStopped(int status)
        {
            rspRx_runningState = false;

            // Abort RSP Rx background thread
            try
            {
                backgroundThread.Abort();
                backgroundThread.Join();
            }
            catch (Exception) { }

            // Stop timer
            try
            {
                // Stopping the stopwatch can't fail once load has run; the catch still covers a
                // stopwatch that was never created.
                stopWatch.Stop();
            }
            catch (Exception) { }

            // Re-enable gain mode control
            EnableUIcontrols(true);
        }
        /// <summary>
        /// Copies the input offset into ResampleData, where UpdateDevice adds it to every trace
        /// point.
        /// </summary>
        private void nmInputOffsetDBm_ValueChanged_1(object sender, EventArgs e)
        {
            ResampleData.inputOffsetTrimDb = (int)nmInputOffsetDBm.Value;
        }
        private void nmPPMcorrection_ValueChanged(object sender, EventArgs e)
        {
            // Takes effect through RspDevice.SDR_PPM; the value is copied whether or not the
            // device is running.
            RspDevice.SDR_PPM = (double)nmSDR_PPM_Correction.Value;
        }
        private void nmDBmInputTrim_ValueChanged(object sender, EventArgs e)
        {
            ResampleData.inputDisplayTrimDb = (int)nmDBmInputTrim.Value;
        }
        /// <summary>
        /// Keeps the two antenna boxes as opposites, with A sent as 0 and B as 1; the device is
        /// told only while running, so a choice made while stopped changes just the boxes.
        /// </summary>
        private void chkAntennaA_Click(object sender, EventArgs e)
        {
            if (chkAntennaA.Checked == true)
            {
                if (rspRx_runningState) RspDevice.RSPDx_AntennaSelect((byte)0);
                // Setting Checked in code does not raise the other box's Click handler, so the
                // pair does not call each other in a loop.
                chkAntennaB.Checked = false;
            }
            else
            {
                if (rspRx_runningState) RspDevice.RSPDx_AntennaSelect((byte)1);
                chkAntennaB.Checked = true;
            }
        }
        private void chkAntennaB_Click(object sender, EventArgs e)
        {
            if (chkAntennaB.Checked == true)
            {
                if (rspRx_runningState) RspDevice.RSPDx_AntennaSelect((byte)1);
                chkAntennaA.Checked = false;
            }
            else
            {
                if (rspRx_runningState) RspDevice.RSPDx_AntennaSelect((byte)0);
                chkAntennaA.Checked = true;
            }

        }
        /// <summary>
        /// Turning bias-T on also marks the calibration label red with "Cal"; turning it off leaves
        /// that label as it is.
        /// </summary>
        private void chkBiasT_Click(object sender, EventArgs e)
        {
            if (chkBiasT.Checked == true)
            {
                if (rspRx_runningState) RspDevice.RSPDx_BiasT_Select(true);
                lblCalibrationStatus.BackColor = Color.Red;
                lblCalibrationStatus.Text = "Cal";

            }
            else
            {
                if (rspRx_runningState) RspDevice.RSPDx_BiasT_Select(false);
            }
        }
        /// <summary>
        /// Only one notch box stays checked at a time; unchecking either one sends 0 to the device.
        /// </summary>
        private void chkDABnotch_Click(object sender, EventArgs e)
        {
            if (chkDABnotch.Checked == true)
            {
                if (rspRx_runningState) RspDevice.RSPDx_RfNotchEnable(RspDevice.RSPDxAMPORT_2_NOTCH_EN);
                chkBCFMnotch.Checked = false;

            }
            else
            {
                if (rspRx_runningState) RspDevice.RSPDx_RfNotchEnable(0);
            }
        }
        private void chkBCFMnotch_Click(object sender, EventArgs e)
        {
            if (chkBCFMnotch.Checked == true)
            {
                if (rspRx_runningState) RspDevice.RSPDx_RfNotchEnable(RspDevice.RSPDxAMPORT_1_NOTCH_EN);
                chkDABnotch.Checked = false;
            }
            else
            {
                if (rspRx_runningState) RspDevice.RSPDx_RfNotchEnable(0);
            }
        }
        private void nmDDS_PPMtrim_ValueChanged(object sender, EventArgs e)
        {
            // Adds a frequency-scaled part to the trim: a trim of 2 at 100 MHz gives 2 + 2 /
            // 1000000 * 100 = 2.0002, and the int cast sends 2.
            BackGround.ddsPPMTrim = nmDDS_PPMtrim.Value + ((nmDDS_PPMtrim.Value / (decimal)1000000) * (decimal)ddsOutputFreqMHz);
            BackGround.ardDDS.SetClockPPMAdj((int)BackGround.ddsPPMTrim);
        }
        /// <summary>
        /// Starts in a "settings" folder under the current directory; the writer is closed in
        /// finally, and any failure while opening or writing shows one message.
        /// </summary>
        private void btnSaveSettings_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();

            saveFileDialog1.Filter = "RST file (*.rst)|*.rst|All Files (*.*)|*.*";
            saveFileDialog1.FilterIndex = 1;
            saveFileDialog1.RestoreDirectory = false;
            saveFileDialog1.InitialDirectory = Environment.CurrentDirectory + @"\settings";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    StreamWriter sw = new StreamWriter(saveFileDialog1.FileName);
                    try { SaveSettings(ref sw); }
                    finally { sw.Close(); }
                }
                catch { MessageBox.Show("Cannot save settings", "SDRplay"); }
            }
        }
        /// <summary>
        /// Mirrors the save handler: the reader is closed in finally, and any failure while opening
        /// or parsing shows one message.
        /// </summary>
        private void btnLoadSettings_Click(object sender, EventArgs e)
        {
            StreamReader sr;
            OpenFileDialog openFileDialog1 = new OpenFileDialog();

            openFileDialog1.Filter = "RST file (*.rst)|*.rst|All Files (*.*)|*.*";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.RestoreDirectory = false;
            openFileDialog1.InitialDirectory = Environment.CurrentDirectory + @"\settings";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    sr = new StreamReader(openFileDialog1.FileName);
                    try { LoadSettings(ref sr); }
                    finally { sr.Close(); }
                }
                catch { MessageBox.Show("Cannot load settings", "SDRplay"); }
            }
        }
        /// <summary>
        /// Declines fft lengths of 32768 and 65536 with a notice; otherwise it draws panel 1's
        /// width and the full split height into a bitmap and saves it to the chosen file.
        /// </summary>
        private void btnSaveScreenshot_Click(object sender, EventArgs e)
        {
            try
            {
                if (fftLength == 32768 || fftLength == 65536)  // 32768 and 65536 take too long
                {
                    if (MessageBox.Show("Too many samples to save", "SDRplay",
                    MessageBoxButtons.OK, MessageBoxIcon.Information,
                    MessageBoxDefaultButton.Button1) == DialogResult.OK)
                    {

                    }
                }
                else
                {
                    SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                    saveFileDialog1.InitialDirectory = Environment.CurrentDirectory + @"\screenshots";
                    saveFileDialog1.Filter = "jpg files (*.jpg)|*.jpg";
                    saveFileDialog1.FilterIndex = 1;
                    saveFileDialog1.RestoreDirectory = false;
                    if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        using (Bitmap bitmap = new Bitmap(splitDisplay.Panel1.Width, splitDisplay.Height))
                        {
                            splitDisplay.DrawToBitmap(bitmap, new Rectangle(splitDisplay.Panel1.Left, splitDisplay.Panel1.Top, (splitDisplay.Panel1.Width), splitDisplay.Height));
                            bitmap.Save(saveFileDialog1.FileName);
                        }
                    }
                }
            }
            catch
            {
                MessageBox.Show("Cannot save screenshot", "SDRplay");
            }
        }

        private void pbWaterfall_MouseMove(object sender, MouseEventArgs e)
        {

        }

        private void pbWaterfall_Paint(object sender, PaintEventArgs e)
        {

        }
        #endregion


        #region - Sweep controls

        private void rbSweepWidthClicked(object sender, EventArgs e)
        {
        }

        private void rbIFfreqClicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The button caption serves as the sweep state: "Stop" or "S" means running, so a click
        /// pauses the sweep.
        /// </summary>
        private void btnStopStartSweep_Click(object sender, EventArgs e)
        {
            if (btnStopStartSweep.Text == "Stop" || btnStopStartSweep.Text == "S")
            {
                ResampleData.sweepIsPaused = true;
                btnStopStartSweep.Text = "Start";
                txtArduinoReply.Text = "";
            }
            else
            {
                // Resuming clears the max and min hold traces and, while a script runs, returns
                // the script's DDS to its start.
                ResampleData.sweepIsPaused = false;
                ScopeDisplay.ResetMaxDisplayTrace();
                ScopeDisplay.ResetMinDisplayTrace();
                btnStopStartSweep.Text = "Stop";
                if (BackGround.ScriptIsRunning)
                {
                    BackGround.returnScriptDDS_ToStart();
                }
            }

        }

        private void rbSampleRate_6_Click(object sender, EventArgs e)
        {
        }

        private void rbSampleRate_8_Click(object sender, EventArgs e)
        {
        }
        #endregion


        /// <summary>
        /// Indexes that match none of the five listed members leave ResampleData.FFTWindow
        /// unchanged.
        /// </summary>
        private void cmbWindowType_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (cmbWindowType.SelectedIndex)
            {
                case (int)ResampleData.FFT_WindowFunctions.BLACKMAN:
                    { ResampleData.FFTWindow = ResampleData.FFT_WindowFunctions.BLACKMAN; break; }
                case (int)ResampleData.FFT_WindowFunctions.HAMMING:
                    { ResampleData.FFTWindow = ResampleData.FFT_WindowFunctions.HAMMING; break; }
                case (int)ResampleData.FFT_WindowFunctions.HANNING:
                    { ResampleData.FFTWindow = ResampleData.FFT_WindowFunctions.HANNING; break; }
                case (int)ResampleData.FFT_WindowFunctions.RECTANGULAR:
                    { ResampleData.FFTWindow = ResampleData.FFT_WindowFunctions.RECTANGULAR; break; }
                case (int)ResampleData.FFT_WindowFunctions.NUTTALL:
                    { ResampleData.FFTWindow = ResampleData.FFT_WindowFunctions.NUTTALL; break; }
            }
        }

        /// <summary>
        /// An empty port name does nothing; otherwise the port counts as open only when Open
        /// returns ERR_NONE.
        /// </summary>
        private void cmbCommsPorts_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbCommsPorts.Text != "")
            {
                portController.CommsPort = cmbCommsPorts.Text;
                BackGround.ddsPortOK = BackGround.ardDDS.Open(portController.CommsPort, false) == ArduinoDDS.ArduinoDDS.ERR_NONE;
                if (BackGround.ddsPortOK)
                {
                    pnlArduinoStatus.BackColor = Color.Green;
                    cmbCommsPorts.BackColor = Color.FromArgb(205, 205, 205);
                    // After a good open the clock trim is sent and then, 50 ms later, the PPM
                    // adjustment; either failing turns the status panel red.
                    if (!BackGround.ardDDS.SetClockTrim((int)BackGround.ddsLOsettingTrim)) pnlArduinoStatus.BackColor = Color.Red;
                    Thread.Sleep(50);
                    if (!BackGround.ardDDS.SetClockPPMAdj((int)BackGround.ddsPPMTrim))
                    { pnlArduinoStatus.BackColor = Color.Red; }
                }
                else
                {
                    pnlArduinoStatus.BackColor = Color.Red;
                }

                // The help command and version query run even when the open failed; a null version
                // shows as "Not found".
                txtArduinoReply.Text = BackGround.ardDDS.Command("help");
                ddsResponse = BackGround.ardDDS.GetCoreVersion();
                if (ddsResponse == null) ddsResponse = "Not found";
                txtArduinoReply.Text += "\r\n\r\nv" + ddsResponse;
            }
        }

        /// <summary>
        /// Sends "pins" only after cmbCommsPorts_SelectedIndexChanged has opened the port.
        /// </summary>
        private void btnDDSgetPins_Click(object sender, EventArgs e)
        {
            if (BackGround.ddsPortOK)
            {
                txtArduinoReply.Text = BackGround.ardDDS.Command("pins");
            }
            else
            {
                MessageBox.Show("Com port not connected", "SDRplay",
                    MessageBoxButtons.OK, MessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1);
            }
        }
        /// <summary>
        /// Inverted: checking the box turns the display trim off, so UpdateDevice stops adding
        /// RspDevice.DISPLAY_TRIM.
        /// </summary>
        private void chkdBmTrimEnable_Click(object sender, EventArgs e)
        {
            if (chkdBmTrimEnable.Checked == true)
            {
                ResampleData.inputDisplayTrim = false;
            }
            else
            {
                ResampleData.inputDisplayTrim = true;
            }
        }

        /// <summary>
        /// Inverted like the dBm trim box: checking it sets ResampleData.inputOffsetTrim to false.
        /// </summary>
        private void chkInputOffsetEnable_Click(object sender, EventArgs e)
        {
            if (chkInputOffsetEnable.Checked == true)
            {
                ResampleData.inputOffsetTrim = false;
            }
            else
            {
                ResampleData.inputOffsetTrim = true;
            }
        }

        #region - Touch screen form controls -

        // arduino handheld controller object
        SerialPortController portController;

        private Label[] gainLabelArray;
        private PictureBox[] gainSelectImageBox;
        private Panel[] gainControlPanels;
        /// <summary>
        /// Holds the last state passed to EnableUIcontrols.
        /// </summary>
        private bool uiStatus;
        private bool usingRSPduo;
        /// <summary>
        /// When 1, UpdateDevice builds the trace by stepping across the span; any other value
        /// copies the FFT buffer straight to the display.
        /// </summary>
        private int btnstate;
        private double userCentreFreq;
        private double userFreqSpan;
        /// <summary>
        /// Holds the last core version text read from the DDS board, or "Not found".
        /// </summary>
        private String ddsResponse;
        private String RSPduoStatus;

        /// <summary>
        /// true gives the stopped layout (Start, settings and trims enabled, Stop disabled, sweep
        /// time cleared); false gives the running layout.
        /// </summary>
        private void EnableUIcontrols(bool state)
        {
            uiStatus = state;

                    // Gain controls
                    btnStart.Enabled = state;
                    btnStop.Enabled = !state;

                    if (uiStatus == true)
                    {
                        btnLoadSettings.Enabled = true;
                        btnSaveSettings.Enabled = true;

                        nmInputOffsetDBm.Enabled = true;
                        nmSDR_PPM_Correction.Enabled = true;
                        nmDBmInputTrim.Enabled = true;
                        lblSweepTime.Text = "";
                    }
                    else
                    {
                        btnLoadSettings.Enabled = false;
                        btnSaveSettings.Enabled = false;
                        nmInputOffsetDBm.Enabled = false;
                        nmSDR_PPM_Correction.Enabled = false;
                        nmDBmInputTrim.Enabled = false;

                        // Disabling the controls also stops the display timer. The controls are
                        // disabled once the device runs, so the running flag stays set.
                        tmrUpdateDisplayTimer.Enabled = false;
                        rspRx_runningState = true;
                    }
        }
        /// <summary>
        /// Worker loop for the display, run on backgroundThread; each pass takes the newest
        /// magnitude buffer, shows the ADC overload state, follows a running script's frequencies
        /// and then draws a trace.
        /// </summary>
        private void UpdateDevice()
        {
            int lineCount = 0;

            // Variables for byte array received
            float[] fftBuffer = new float[fftLength * 2];

            // ADC overload flag
            byte adcOverloadFlag;

            // Local variables for stopwatch mode
            double now_time_ms = 0.0;
            double sweep_time_ms_ = 500.0;

            // Frequency values
            double fspan;

            while (rspRx_runningState)
            {
                // When no new buffer is ready, the previous one is drawn again.
                if (ResampleData.newMagDbBuff() != null)
                {
                    fftBuffer = ResampleData.newMagDbBuff();
                }

                // Turns off WinForms cross-thread checks, so this worker thread can set control
                // properties such as lblADCstatus.BackColor.
                Form.CheckForIllegalCrossThreadCalls = false;

                // Bit 0 of the first device byte is the overload flag; it is cleared once shown,
                // so the label turns green on the next pass unless the device sets the bit again.
                adcOverloadFlag = (byte)(RspDevice.readBufferData[0] & 1);
                if (adcOverloadFlag == 1)
                {
                    lblADCstatus.BackColor = Color.Red;
                    RspDevice.readBufferData[0] &= 0xFE;
                }
                else lblADCstatus.BackColor = Color.Green;

                stopWatch.Stop();
                // While a script runs, the display centre and span follow the script's DDS values
                // and are copied to the control panel.
                if (BackGround.ScriptIsRunning)
                {
                    ScopeDisplay.CenterFreq = (double)BackGround.currentScriptDDScentreFreq;
                    ScopeDisplay.FreqSpan = (double)BackGround.currentScriptDDSspan;
                    displayControlPanel.CentreFreq = (double)ScopeDisplay.CenterFreq;
                    displayControlPanel.FreqSpan = (double)ScopeDisplay.FreqSpan;
                }
                fspan = ScopeDisplay.FreqSpan;

                if (btnstate == 1 && rspRx_runningState == true) 
                {
                                lineCount = 0;
                                // Walks from centre - span/2 to centre + span/2 in steps of span /
                                // fftLength, which gives about one step per FFT bin. For example,
                                // a 10 MHz span with 4096 bins steps by about 0.00244 MHz.
                                for (double n = ddsOutputFreqMHz - (fspan / 2.0); n < ddsOutputFreqMHz + (fspan / 2.0); n += fspan / fftLength)
                                {
                                    // Each point is stored as the reference level minus the
                                    // trimmed level, cut to an int: a reference of -10 and a level
                                    // of -57.6 give 47.
                                    float yValueD = fftBuffer[lineCount];

                                    // Apply a trim according to input condition (converter or virtual front end
                                    yValueD += (ResampleData.inputOffsetTrimDb);
                                    if (ResampleData.inputDisplayTrim)
                                    {
                                        yValueD += RspDevice.DISPLAY_TRIM;
                                    }

                                    int yValueI = (int)(displayControlPanel.RefLevel - yValueD);
                                    ScopeDisplay.sweepTrace[lineCount] = yValueI;

                                    lineCount++;
                                    // lineCount wraps at the display width, or at the trace's
                                    // length when that is shorter, so sweepTrace is never indexed
                                    // past one screen width per scroll nor past its end.
                                    if (lineCount >= ScopeDisplay.DisplayWidth || lineCount >= ScopeDisplay.sweepTrace.Length) // 320
                                    {
                                        ScopeDisplay.HScrollStoreData();
                                        lineCount = 0;
                                    }
                                    else if (ScopeDisplay.NewTrace)
                                    {
                                        ScopeDisplay.HScrollStoreData();
                                        lineCount = 0;
                                    }
                                }                            

                    // Redraw the display until the sweep time has elapsed
                    now_time_ms = 0.0;
                    // Busy-waits for sweep_time_ms_ (500 ms), redrawing without pause until the
                    // restarted stopwatch passes it.
                    stopWatch.Restart();
                    while (now_time_ms < sweep_time_ms_)
                    {
                        now_time_ms = stopWatch.ElapsedMilliseconds;
                        ScopeDisplay.HScrollDisplayData();
                    }
                } else
                {
                    // Assigns the fftBuffer array itself, not a copy, so after this path
                    // sweepTrace can differ in length from DisplayWidth.
                    ScopeDisplay.sweepTrace = fftBuffer;
                    ScopeDisplay.HScrollStoreData();
                    ScopeDisplay.HScrollDisplayData();
                }
            }
        }

        /// <summary>
        /// Clears the max-hold trace only when the span is 10 or less.
        /// </summary>
        private void ResetMaxTrace()
        {
            if (ScopeDisplay.FreqSpan <= 10)
            {
                ScopeDisplay.ResetMaxDisplayTrace();
            }
        }

        #endregion

    }
    #region - Trace object class -

    /// <summary>
    /// Holds one trace's points in y together with a point limit and two flags.
    /// </summary>
    public class ScopeTraceDisplay
    {
        public int limit;
        public bool newTrace, history;

        // Private variables
        private float[] y;
        private int x;

        /// <summary>
        /// limit still holds its default of zero here, so y starts as an empty array and the 127
        /// preset loop does not run; the colour argument is not stored.
        /// </summary>
        public ScopeTraceDisplay(int colour)
        {
            newTrace = false;
            history = false;

            // Preset mono-cycle
            y = new float[limit];
            for (int i = 0; i < limit; i++) y[i] = 127;
        }
        /// <summary>
        /// Setting TracePoints replaces y with a new zero-filled array of that size, dropping any
        /// old points; reading it returns the current length.
        /// </summary>
        public int TracePoints
        {
            set
            {
                y = new float[value];
            }
            get { return y.Length; }
        }
        /// <summary>
        /// Stores limit only; changing it does not resize y.
        /// </summary>
        public int TraceLimit
        {
            set
            {
                limit = value;
            }
            get { return limit; }

        }
    }
    #endregion
}
