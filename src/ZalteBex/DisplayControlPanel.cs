using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;

namespace ZalteBex
{
    public partial class DisplayControlPanel : UserControl
    {
        // Creates a buffer that other classes can retrieve without locking up the UI thread        
        private Spectrum.frmMain.ResizeEventArgs argsBuff = new Spectrum.frmMain.ResizeEventArgs(0, 0);
        // Displays the current frequency under the cursor
        public bool MouseCursorVisible = true;

        // Debug flag, set to true to use threading controls
        public bool useThread = true; 

        // Our sweep settings that this user control class needs for locals
        public Spectrum.frmMain.SweepSettings localSweepSettings;
        // Array that holds our trace objects
        public Spectrum.TraceClass[] traces;
        // Array that holds our marker objects
        public Spectrum.MarkerClass[] markers;
        // Stores the mouse marker in an object
        public Spectrum.MarkerClass MouseMarker;
        // Stores the peak marker in an object
        public Spectrum.MarkerClass PeakMarker;
        // Used tempoarily to do stuff with the marker
        public Spectrum.MarkerClass tmpMarker;
        // These properties are used by the peak hunting functions
        public double peaksThreshold = 10;
        public int peaksWindowWidth = 10;
        public double peaksMax = 30;
        public double peaksMin = -200;
        private int maxMarkers;
        // flag used to determine if there are any active markers
        private bool markersEnabled;
        // cycler, 0 - 4, corresponding to markers, A, B, C, D, F respectively
        private int currentMarker;
        // flag used to determone if the cursor tracks the current marker
        public bool cursorFollow;
        // The number of points in the raw buffer (i.e. total points across all blocks)
        public int RawBuffNumPoints;

        private int maxTraces;                  // We have 5 traces (maths and 4 others) to play with
        public int selectedTrace;               // Trace that our controls are currently operating on 0 - 4
        public double MagFactor;                // Vertical magnitude scaling factor as it bubbles down from the sweep buffer
        public int Offset;                      // Vertical magnitude position scaling factor as it bubbles down from the sweep buffer
        private double[] TRawBuff = new double[8388608];        // Temp buff for storing unmodified raw data as it comes down from the receiver
        private System.Diagnostics.Stopwatch ticktimer = new System.Diagnostics.Stopwatch();        // Timer used to measure points in time
        public static Thread TraceControlThread;        // Thread that controls the trace updates on the display
        private volatile bool dataReadyFlag;            // Flag that tells the threaded code that there is some fresh data to rock and roll with
        private volatile bool resizeRequestFlag;        // Flag that tells the threaded code that the display has changed size

        public double numSweepsToAverage = 20;          // Number of sweeps to average for the display
        public object RawBuffLock = new object();       // Guards the raw buffer while traces are plotted
        public DisplayUserControl Display;              // The main display user control object
        private System.Windows.Forms.Timer tmrDisplayRefresh;   // Our display timer, which coupled to a thread can refresh trace traces on the display at the nominated interval
        public bool dispRefreshFlag;                    // Flag that tells the display to update with the current contents of the scope frame buffer
        private Spectrum.frmMain mainFrm;               // Pointer to the main form for funky data sharing and exchanging
        private System.Windows.Forms.Timer tmrCalcsRefresh;     // Timer that drives the maths calculations
        public double MaxX { get; set; }                // Maximum values for x and y
        public double MaxY { get; set; }                // The scope object calculates it's own values, sometimes we need to know what they are
        public double MinX { get; set; }
        public double MinY { get; set; }
        public double NumGraticuleRows { get; set; }    // How many rows in the graticule (r)
        public double NumGraticuleCols { get; set; }    // How many columns in the graticule (c)

        public double StartFreq { get; set; }           // Start frequency of the sweep
        public double StopFreq { get; set; }            // End frequency of the sweep
        public double CentreFreq { get; set; }          // Centre frequency of the sweep
        public double FreqSpan { get; set; }            // Frequency span of the sweep

        public double[] DataInputBuff { get; set; }     // Buffer that receives the raw data from the main form, data then gets copied into the trace buffer

        public int DisplayHeight { get; set; }          // To keep track of any display size changes
        public int DisplayWidth { get; set; }           // To keep track of any display size changes        
        public int ResampledLength { get; set; }        // Size of the resampled data

        private Spectrum.TraceControlsClass[] traceControls;      // Object of trace controls

        public double refLevel_dBm;                     // Reference level of the display
        public double range_dB;                         // Decibel range of the display
        public double offset_dB;                        // Dbm offset for the display
        private double[] baselineRawBuff = new double[8388608];          // buffers for baseline averaging
        private double[] baselineAverageBuff = new double[8388608];
        private double[] baselineDisplayBuff = new double[65536];
        private double[] baselineTmpBuff = new double[65536];
        private double[] blockAverages = new double[16384];             // Blockwise average summation buffer
        private double baselineCurrentAvgCount = 1;             // how many averages have been done so far
        public bool[] traceAverageReset = new bool[(int)Spectrum.TraceInfo.NumTraces];   // one restart flag per trace

        private object displayLock;                     // Thread safe operators on the metadata

        public DisplayUserControl.CursorEventArgs currentCursorArgs = new DisplayUserControl.CursorEventArgs(0, 0, 0, 0);
        public bool tracesInitialised;                  // To indicate that the initialisation function has completed
        public long elapsedMs;                          // Set and reset by a function to measure the execution tiem of functions
        private bool displayBusy;                       // To indicate the display is updating at a rate that is higher than what is achievable, so we skip updates
        public bool markersInUse;                       // Is a marker in use?
        private int panelsLeft;                         // Panel measurements, for dragging around
        private int panelsTop;                          // Panel measurements, for dragging around
        private bool PeakFindEnabled;                   // If we are in peak detect mode

        // This section is for peak hunting functions
        private int args_blockLen;
        private int args_subBlockLen;
        private int args_startIdx;
        private int args_currentBlockNum;
        private int args_totalBlocks;
        private bool args_sweepComplete;
        private int topTrace;                           // If we are in peak and hold, and we select a trace,  we need to remember which trace has tghe peak info

        public bool peakShowSinglePeak;                 // Do we want to just show single peaks as we hop, or do we want to display the whole peak table at once    

        private bool baselineAverageReset;              // Flag to tell the auto baseline adjustment that we need to reset the internal counters

        public int currentReferenceTrace = 0;           // What trace we are currently differential on?
        public bool differentialModeEnabled;            // Is a differential mode trace enabled, and the display will be in differential mode
        private int a1;                                 // Results
        private int a2;
        private int a3;
        private int a4;
        private int b1;
        private int b2;
        private int b3;
        private int b4;
        private double resL1;
        private double resL2;
        private double resL3;
        private double resL4;
        private double resF1;
        private double resF2;
        private double resF3;
        private double resF4;
        public bool calcReady;                          // Tell's us when we're ready to display the calculation results


        private Random random = new Random();           // Temp, for testing purposes

        public bool takeScreenDataSnapshot;             // Asserted to write out the current screen display data to a numbered csv file on the next display update

        // Controls
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Panel pnlTrace_3_Colour;
        private System.Windows.Forms.Panel pnlTrace_2_Colour;
        private System.Windows.Forms.Panel pnlTrace_1_Colour;
        private System.Windows.Forms.Panel pnlTrace_M_Colour;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblPeakLevel;
        private System.Windows.Forms.Label lblPeakFrequency;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Button btnPrevPeak;
        private System.Windows.Forms.Button btnNextPeak;
        private System.Windows.Forms.Button btnFirstPeak;
        private System.Windows.Forms.CheckBox chkPeakFindEnable;
        private System.Windows.Forms.Label label6;
        public System.Windows.Forms.NumericUpDown nmPeakWindow;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.NumericUpDown nmPeakThreshold;
        private System.Windows.Forms.CheckBox chkEnableMarkers;
        private System.Windows.Forms.Label lblRes4F;
        private System.Windows.Forms.Label lblRes3F;
        private System.Windows.Forms.Label lblRes2F;
        private System.Windows.Forms.Label lblRes1F;
        private System.Windows.Forms.ComboBox cmbMaths4b;
        private System.Windows.Forms.ComboBox cmbMaths3b;
        private System.Windows.Forms.ComboBox cmbMaths2b;
        private System.Windows.Forms.ComboBox cmbMaths1b;
        private System.Windows.Forms.ComboBox cmbMaths4a;
        private System.Windows.Forms.ComboBox cmbMaths3a;
        private System.Windows.Forms.ComboBox cmbMaths2a;
        private System.Windows.Forms.ComboBox cmbMaths1a;
        private System.Windows.Forms.Panel pnlMathsPanel;
        private System.Windows.Forms.Label lblRes4L;
        private System.Windows.Forms.Label lblRes3L;
        private System.Windows.Forms.Label lblRes2L;
        private System.Windows.Forms.Label lblRes1L;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label20;
        public System.Windows.Forms.ComboBox cmbRefLeveldBm;
        public System.Windows.Forms.ComboBox cmbDBmDisplayRange;
        public System.Windows.Forms.ComboBox cmbDisplayOffsetDBM;
        public System.Windows.Forms.ComboBox cmbNumSweepsToAverage;
        public System.Windows.Forms.CheckBox chkDisplayInputOffsetEnable;
        private System.Windows.Forms.CheckBox chkMagnitudeTrack_C;
        private System.Windows.Forms.CheckBox chkMagnitudeTrack_B;
        private System.Windows.Forms.CheckBox chkMagnitudeTrack_A;
        private System.Windows.Forms.Panel panel7;
        public System.Windows.Forms.ComboBox cmb_Mkr_D_Trace;
        public System.Windows.Forms.ComboBox cmb_Mkr_C_Trace;
        public System.Windows.Forms.ComboBox cmb_Mkr_B_Trace;
        public System.Windows.Forms.ComboBox cmb_Mkr_A_Trace;
        private System.Windows.Forms.Panel panel14;
        private System.Windows.Forms.CheckBox chkTrace_M_DiffModeOffset;
        private System.Windows.Forms.CheckBox chkTrace_M_DiffMode;
        private System.Windows.Forms.Label label48;
        private System.Windows.Forms.CheckBox chkTrace_M_Visible;
        private System.Windows.Forms.CheckBox chkTrace_M_Hold;
        public System.Windows.Forms.CheckBox chkDifferentialModeEnable;
        private System.Windows.Forms.Label lbl_Mkr_C;
        private System.Windows.Forms.Label lbl_Mkr_D;
        private System.Windows.Forms.Label lbl_Mkr_B;
        private System.Windows.Forms.Label lbl_Mkr_A;
        private System.Windows.Forms.Label label53;
        private System.Windows.Forms.Panel panel17;
        public System.Windows.Forms.RadioButton rbTrace_4_Raw;
        public System.Windows.Forms.RadioButton rbTrace_4_Peak;
        public System.Windows.Forms.RadioButton rbTrace_4_Avg;
        private System.Windows.Forms.CheckBox chkTrace_4_Visible;
        private System.Windows.Forms.CheckBox chkTrace_4_Hold;
        private System.Windows.Forms.CheckBox chkTrace_4_DiffMode;
        private System.Windows.Forms.CheckBox chkTrace_4_DiffModeOffset;
        private System.Windows.Forms.Panel panel12;
        public System.Windows.Forms.RadioButton rbTrace_3_Raw;
        public System.Windows.Forms.RadioButton rbTrace_3_Peak;
        public System.Windows.Forms.RadioButton rbTrace_3_Avg;
        private System.Windows.Forms.CheckBox chkTrace_3_Visible;
        private System.Windows.Forms.CheckBox chkTrace_3_Hold;
        private System.Windows.Forms.CheckBox chkTrace_3_DiffMode;
        private System.Windows.Forms.CheckBox chkTrace_3_DiffModeOffset;
        private System.Windows.Forms.Panel panel10;
        public System.Windows.Forms.RadioButton rbTrace_2_Raw;
        public System.Windows.Forms.RadioButton rbTrace_2_Peak;
        public System.Windows.Forms.RadioButton rbTrace_2_Avg;
        private System.Windows.Forms.CheckBox chkTrace_2_Visible;
        private System.Windows.Forms.CheckBox chkTrace_2_Hold;
        private System.Windows.Forms.CheckBox chkTrace_2_DiffMode;
        private System.Windows.Forms.CheckBox chkTrace_2_DiffModeOffset;
        private System.Windows.Forms.Panel panel8;
        public System.Windows.Forms.RadioButton rbTrace_1_Raw;
        public System.Windows.Forms.RadioButton rbTrace_1_Peak;
        public System.Windows.Forms.RadioButton rbTrace_1_Avg;
        private System.Windows.Forms.CheckBox chkTrace_1_Visible;
        private System.Windows.Forms.CheckBox chkTrace_1_Hold;
        private System.Windows.Forms.CheckBox chkTrace_1_DiffMode;
        private System.Windows.Forms.CheckBox chkTrace_1_DiffModeOffset;
        private System.Windows.Forms.Panel panel22;
        public System.Windows.Forms.RadioButton rbTrace_M_Raw;
        public System.Windows.Forms.RadioButton rbTrace_M_Peak;
        public System.Windows.Forms.RadioButton rbTrace_M_Avg;
        private System.Windows.Forms.CheckBox checkBox25;
        private System.Windows.Forms.CheckBox checkBox24;
        private System.Windows.Forms.Label label52;
        private System.Windows.Forms.Label lblTraceSelect_4;
        private System.Windows.Forms.Label lblTraceSelect_3;
        private System.Windows.Forms.Label lblTraceSelect_2;
        private System.Windows.Forms.Label lblTraceSelect_1;
        private System.Windows.Forms.Label lblTraceSelect_M;
        public System.Windows.Forms.ComboBox cmbReferenceTrace;
        private System.Windows.Forms.Label label60;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.Label label62;
        private System.Windows.Forms.Panel pnlTrace_4_Colour;
        public System.Windows.Forms.RadioButton rbdBgraticule10;
        public System.Windows.Forms.RadioButton rbdBgraticule2;
        public System.Windows.Forms.RadioButton rbdBgraticule5;
        public System.Windows.Forms.CheckBox chkOnScreenData;
        private System.Windows.Forms.CheckBox chkMagnitudeTrack_D;
        public System.Windows.Forms.CheckBox chkThresholdEnable;

        public DisplayControlPanel()
        {
            InitializeComponent();
        }

        public void Init(Spectrum.frmMain frm, DisplayUserControl ctl)
        {

            // Initialise sync primitives
            displayLock = new Object();
            // Allocates memory and variables and stuff like that, needs to be called
            // last in the constructor of the class that inherits our class
            mainFrm = frm;            
            // Init the trace controller
            InitTraceController(ctl);
            DisplayUserControl.CursorRaiseEvent += new DisplayUserControl.CursorEventHandler(MouseHandler);
            DisplayUserControl.MouseButtonDownEvent += new DisplayUserControl.MouseButtonDownEventHandler(MouseButtonDownHandler);
            DisplayUserControl.MouseButtonUpEvent += new DisplayUserControl.MouseButtonUpEventHandler(MouseButtonUpHandler);
            DisplayUserControl.MouseEnterScreenEvent += new DisplayUserControl.MouseEnterScreenEventHandler(scopeCursorEnter);
            DisplayUserControl.MouseLeaveScreenEvent += new DisplayUserControl.MouseLeaveScreenEventHandler(scopeCursorLeave);
            // Init the scope object
            Display.ScopeDisp.PicBox.Cursor = Cursors.Cross;
        }

        public void scopeCursorEnter(object sender, EventArgs e)
        {
            ShowHideMouseCursor(false);
        }

        public void scopeCursorLeave(object sender, EventArgs e)
        {
            ShowHideMouseCursor(true);
        }

        public void SweepStarted()
        {

        }

        public void SweepStopped()
        {

        }

        /// <summary>
        /// This function controls our little widgety controls that sit on the left side of the main form
        /// </summary>
        /// <param name="tDisp"></param>
        public void InitTraceController(DisplayUserControl tDisp)
        {
            // Initialise buttons
            Display = tDisp;
            initAllButtons();

            // Default reference level, also used by the main form
            cmbRefLeveldBm.SelectedIndex = 10;
            refLevel_dBm = Convert.ToDouble(cmbRefLeveldBm.Text);
            mainFrm.refLevel_dBm = refLevel_dBm;        // Set this as the default scope reflevel too

            // Default display range
            cmbDBmDisplayRange.SelectedIndex = 6;
            range_dB = Convert.ToDouble(cmbDBmDisplayRange.Text);

            cmbDisplayOffsetDBM.SelectedIndex = 5;  // Default display offset

            cmbNumSweepsToAverage.SelectedIndex = 4;

            maxMarkers = 5;
            markers = new Spectrum.MarkerClass[maxMarkers];     // Up to five markers, A, B, C, D and F
            MouseMarker = new Spectrum.MarkerClass();
            PeakMarker = new Spectrum.MarkerClass();
            PeakMarker.MagnitudeTrack = true;   // Moves up and down with the peak data

            tmpMarker = new Spectrum.MarkerClass();
            tmpMarker.MagnitudeTrack = true;    // moves up and down with the trace, used for markers etc

            for (int n = 0; n < maxMarkers; n++)
            {
                markers[n] = new Spectrum.MarkerClass();
                // Alloate properties
                markers[n].Level = 0;                   // dBm
                markers[n].Frequency = 0;               // MHz
                markers[n].XReal = 0;                   // Pixel coordinates
                markers[n].YReal = 0;                   // Pixel coordinates
                markers[n].Xvirtual = 0;                // Pixel coordinates
                markers[n].Yvirtual = 0;                // Pixel coordinates
                markers[n].AllocatedToTrace = false;    // Which trace this marker is allocated to?
                markers[n].AllocatedTraceNumber = -1;          // sind's we haven't got one
                markers[n].MagnitudeTrack = false;      // Marker moves with the trace
                markers[n].Visible = false;             // can't see it, not on the screen
                markers[n].MarkerColour = Color.White;    // Default marker colour
                markers[n].Markerstyle = Spectrum.MarkerStyleT.Circle;
            }
            // Set markers A - F tags
            markers[0].tag = "A";
            markers[1].tag = "B";
            markers[2].tag = "C";
            markers[3].tag = "D";
            markers[4].tag = "F";

            markersEnabled = false;
            enableDisableMarkerControls();
            
            DataInputBuff = TRawBuff;   // link the input data buffer to the outside world, which is the unsafe code of the main form
            maxTraces = (int)Spectrum.TraceInfo.NumTraces;
            selectedTrace = 0;          // default to maths buffer

            // init all traces
            pnlTrace_M_Colour.BackColor = Color.FromArgb (224, 224, 224);
            pnlTrace_1_Colour.BackColor = Color.FromArgb (224, 224, 224);
            pnlTrace_2_Colour.BackColor = Color.FromArgb (224, 224, 224);
            pnlTrace_3_Colour.BackColor = Color.FromArgb (224, 224, 224);
            pnlTrace_4_Colour.BackColor = Color.FromArgb (224, 224, 224);
            // also intitialise the colour for the trace number
            traces = new Spectrum.TraceClass[ maxTraces];
            for (int n = 0; n < maxTraces; n++)
            {
                traces[n] = new Spectrum.TraceClass(Color.White);
                traces[n].Enabled = true;
                traces[n].Visible = false;
                traces[n].Hold = false;
                traces[n].DisplayRawTrace = true;
                traces[n].DisplayAverageTrace = false;
                traces[n].DisplayPeakTrace = false;
                traces[n].IsSelectedTrace = false;
                traces[n].IsDifferentialMode = false;
                traces[n].IsDifferentialReference = false;
            }
            // Init the default colour coding
            traces[0].TraceColour = Color.White;
            traces[1].TraceColour = Color.Cyan;
            traces[2].TraceColour = Color.Magenta;
            traces[3].TraceColour = Color.Yellow;
            traces[4].TraceColour = Color.Green;

            pnlTrace_M_Colour.BackColor = traces[0].TraceColour;
            pnlTrace_1_Colour.BackColor = traces[1].TraceColour;
            pnlTrace_2_Colour.BackColor = traces[2].TraceColour;
            pnlTrace_3_Colour.BackColor = traces[3].TraceColour;
            pnlTrace_4_Colour.BackColor = traces[4].TraceColour;

            // Start with maths selected and visible
            traces[0].Visible = true;
            traces[0].IsSelectedTrace = true;

            useThread = true;
            if (useThread== true)
            {
                // Start up the thread stuff, these will run continuously and service the display
                TraceControlThread = new Thread(TraceThreadLoop);
                TraceControlThread.IsBackground = true;
                TraceControlThread.Priority = ThreadPriority.Normal;
                TraceControlThread.Start();                
            }
            else
            {
                // Config our display update timer, driving the single threaded loop
                tmrDisplayRefresh = new System.Windows.Forms.Timer();
                tmrDisplayRefresh.Tick += new EventHandler(tmrDisplayRefresh_Tick);
                tmrDisplayRefresh.Interval = 20; // ms
                tmrDisplayRefresh.Enabled = true;
            }

            // Config our maths calcs timer
            tmrCalcsRefresh = new System.Windows.Forms.Timer();
            tmrCalcsRefresh.Tick += new EventHandler(tmrCalcsRefresh_Tick);
            tmrCalcsRefresh.Interval = 20; // ms
            tmrCalcsRefresh.Enabled = true;

            // Flag that initialisation is complete
            tracesInitialised = true;
        }

        /// <summary>
        /// This is the trace controller main thread loop, once it has been created, it will run continously
        /// until the program ends, we will allocate the thread loop as a background thread, that won't
        /// keep our program alive after our main UI thread stops.
        /// </summary>
        void TraceThreadLoop()
        {
            // Runs for the life of the process; the thread is a background thread, so it never
            // blocks the program from closing. The 10 ms sleep sets the upper bound on how often
            // the display is checked for work, about 100 passes per second.
            while (true)
            {
                Thread.Sleep(10);
                // Holding the scope's resize lock for the whole update keeps the display from
                // being resized halfway through a draw, when the bitmap and the pixel width could
                // disagree with the buffers being plotted.
                lock (Display.ScopeDisp.resizeLock)
                {
                    DisplayUpdate();
                }
            }
        }

        /// <summary>
        /// This is a timer function that can measure execution times
        /// </summary>
        public long measureTime(bool start)
        {
            if (start == true)
            {
                ticktimer.Reset();
                ticktimer.Start();
            }
            else
            {
                ticktimer.Stop();
                elapsedMs = ticktimer.ElapsedMilliseconds;
            }
            return elapsedMs;
        }

        /// <summary>
        /// This function updates the display by drawing all the traces onto the screen, does the bulk
        /// of the plotting work
        /// </summary>
        public void DisplayUpdate()
        {
            // Capture performance metrics
            this.measureTime(true);

            // Re-entry guard: if an update is still in progress, this call is dropped rather than
            // queued, so a slow draw skips frames instead of building up a backlog.
            if (displayBusy == true)
            {
                return;
            }
            // Every path past this point must reach the reset at the end of the method, or all
            // later updates will be skipped.
            displayBusy = true;

            if (Display.MouseIsOnScreen)
            {
                Display.ScopeDisp.mouseCursorOnScreen = true;
            }
            else
            {
                Display.ScopeDisp.mouseCursorOnScreen = false;
            }

            // When the receiver is not streaming, the vertical limits are worked out here from the
            // reference level and range. For example, a reference of -20 dBm with a 100 dB range
            // gives MaxY -20 and MinY -120, and an offset of 10 dB shifts both up to -10 and -110.
            if (mainFrm.rsp.Streaming == false)
            {
                // Do it locally so we don't have to wait for the main screen to get it's act together
                MaxY = refLevel_dBm;
                MinY = refLevel_dBm - range_dB;

                if (mainFrm.currentUserSettings.displayOffsetEnable)
                {
                    MaxY += offset_dB;
                    MinY += offset_dB;
                }
                Display.ScopeDisp.MaxY = MaxY;
                Display.ScopeDisp.MinY = MinY;
            }


            // Nothing is redrawn unless new data has arrived, the display has been resized, or a
            // refresh has been asked for. An idle pass does nothing but update the cursor flag and
            // the limits.
            if (dataReadyFlag == true || resizeRequestFlag == true || dispRefreshFlag == true)
            {

                // Start the drawing process
                Display.ScopeDisp.ClearDisplay();	// this is the new stuff for double buffering
                Display.ScopeDisp.DrawGraticule();

                // The mouse marker is left out while the left button is held down, so it does not
                // draw on top of whatever the drag is doing.
                if (Display.MouseIsOnScreen && !Display.ScopeDisp.LbuttonDown)
                {
                    MouseMarker.Frequency = currentCursorArgs.CurXvirtual;
                    MouseMarker.Level = currentCursorArgs.CurYvirtual;
                    MouseMarker.MarkerColour = Color.FromArgb(mainFrm.currentUserSettings.Marker_F_Colour);
                    MouseMarker.tag = "F";
                    Display.ScopeDisp.DrawMarker(MouseMarker, Spectrum.MarkerStyleT.TriangleDown, true);
                }

                // The selected trace is only recorded in this loop; it is left out of plotting
                // here so it can be drawn last and end up on top.
                for (int n = 0; n < maxTraces; n++)
                {
                    // If no enabled trace is selected, topTrace keeps its value from the previous
                    // pass, and that trace is then drawn again below.
                    if (traces[n].Enabled == true && traces[n].IsSelectedTrace == true)
                    {
                        topTrace = n;   // Keep track of this
                    }
                    else if (traces[n].Enabled == true && traces[n].Visible == true && traces[n].IsSelectedTrace == false)
                    {
                        SetTraceParams(n);
                        this.PlotSingleTrace(n);             // Plots one single trace

                        // Peaks and markers are worked out and drawn once for each visible trace,
                        // so PlotMarkers can run several times in one update.
                        if (markersEnabled == true)
                        {
                            // Peak Detection
                            FindPeaks(traces[n].DisplayBuff, traces[n]);
                            PlotPeaks(traces[n], Spectrum.MarkerStyleT.Circle);
                            PlotMarkers();
                        }
                    }
                }

                // Plot the selected trace last, so it will appear on top, if it's enabled
                if (traces[topTrace].Enabled == true && traces[topTrace].Visible == true)
                {
                    SetTraceParams(topTrace);
                    this.PlotSingleTrace(topTrace);             // Plots one single trace
                    if (markersEnabled == true)
                    {
                        // Peak Detection
                        FindPeaks(traces[topTrace].DisplayBuff, traces[topTrace]);
                        PlotPeaks(traces[topTrace], Spectrum.MarkerStyleT.Circle);
                        PlotMarkers();
                    }
                }

                // Screen snapshot to csv file output
                if (takeScreenDataSnapshot == true)
                {
                    // The request is cleared before the file is written, so a single request
                    // produces a single file even if the write throws.
                    takeScreenDataSnapshot = false;
                    // Screen mode writes one value per pixel of display width. Otherwise the full
                    // raw buffer for the top trace is written, RawBuffNumPoints entries long.
                    // Either way the file name is the base name, an underscore, the running number
                    // and ".csv", so repeated snapshots do not overwrite each other.
                    if (mainFrm.currentUserSettings.CSV_ScreenOutputMode == true)
                    {
                        // dump pixel,dBm
                        FileDataDump(mainFrm.currentUserSettings.CSV_FileName + "_" + mainFrm.currentUserSettings.CSV_FileNumber.ToString()+".csv", traces[topTrace].DisplayBuff, Display.pbDisplay.Width);
                    }
                    else
                    {
                        // dump freq,dBm
                        FileDataDump(mainFrm.currentUserSettings.CSV_FileName + "_" + mainFrm.currentUserSettings.CSV_FileNumber.ToString() + ".csv", traces[topTrace].localRawBuff, RawBuffNumPoints);
                    }
                    // Incremented after each snapshot, so the next file gets the next number.
                    mainFrm.currentUserSettings.CSV_FileNumber++;
                }

                // Maths results calculation and display
                if (markersEnabled == true)
                {
                    MathsCalculate();
                    // In threaded mode the results cannot go to the controls from here, because
                    // this runs off the UI thread. The flag hands them over to be shown later.
                    if (useThread == true)
                    {
                        calcReady = true;// this will cause the background thread to update it
                    }
                    else
                    {
                        ShowCalculationResults();
                    }
                }

                if (chkOnScreenData.Checked)
                {
                    Display.ScopeDisp.OnSreenCursorDataDisplay = true;
                }
                else
                {
                    Display.ScopeDisp.OnSreenCursorDataDisplay = false;
                }
                if (Display.ScopeDisp.OnSreenCursorDataDisplay == true && mainFrm.appInitialised == true)
                {
                    Display.ScopeDisp.DrawOnscreenSweepParams(refLevel_dBm);
                }

                // This plots the buffer back to the front screen buffer                
                Display.ScopeDisp.ShowBitmap();
                // Clear this flag when the display has been updated to show new data,
                // or when we've been unable to?
                if (dispRefreshFlag == true)
                {
                    dispRefreshFlag = false;
                }
                if (dataReadyFlag == true)
                {
                    dataReadyFlag = false;
                }
                if (resizeRequestFlag == true)
                {
                    resizeRequestFlag = false;
                }

                elapsedMs = this.measureTime(false);

                // Streaming is let go again once a redraw has completed.
                mainFrm.rsp.pauseStreaming = false;
            }

            displayBusy = false;
        }

        /// <summary>
        /// Resamples a single trace from the raw data number of points to displaywidth pixels and draws it
        /// </summary>
        /// <param name="traceNum"></param>
        public void PlotSingleTrace(int traceNum)
        {            
            // The raw-buffer lock is held for the whole plot, so the shared input buffer cannot
            // change partway through a copy or resample.
            lock (RawBuffLock)
            {
                // Raw trace plotting
                if (traces[traceNum].DisplayRawTrace == true)
                {
                    if (traces[traceNum].Hold == true || resizeRequestFlag == true)
                    {
                        // Show the current data
                        Resample(traces[traceNum].localRawBuff, traces[traceNum].DisplayBuff, RawBuffNumPoints, Display.pbDisplay.Width, MagFactor, Offset, true);
                        traces[traceNum].DisplayBuffItems = Display.pbDisplay.Width;
                    }
                    // During a resize the live data is not copied. The last captured buffer is
                    // resampled instead, so the trace stays steady while its width changes.
                    if (traces[traceNum].Hold == false && dataReadyFlag == true && resizeRequestFlag == false)
                    {
                        // Take a copy of the latest data
                        Array.Copy(DataInputBuff, traces[traceNum].localRawBuff, RawBuffNumPoints);
                        // set the flag that indicates the number of raw data items
                        traces[traceNum].RawBuffItems = RawBuffNumPoints;
                        Resample(traces[traceNum].localRawBuff, traces[traceNum].DisplayBuff, RawBuffNumPoints, Display.pbDisplay.Width, MagFactor, Offset, true);
                        traces[traceNum].DisplayBuffItems = Display.pbDisplay.Width;
                    }
                }

                // Average trace Plotting
                if (traces[traceNum].DisplayAverageTrace == true)
                {
                    if (traces[traceNum].Hold == true || resizeRequestFlag == true)
                    {
                        // Show the current data
                        Resample(traces[traceNum].AverageBuff, traces[traceNum].DisplayBuff, RawBuffNumPoints, Display.pbDisplay.Width, MagFactor, Offset, true);
                        traces[traceNum].DisplayBuffItems = Display.pbDisplay.Width;
                    }
                    if (traces[traceNum].Hold == false && dataReadyFlag == true && resizeRequestFlag == false)
                    {
                        // Take a copy of the latest data
                        Array.Copy(DataInputBuff, traces[traceNum].localRawBuff, RawBuffNumPoints);
                        // set the flag that indicates the number of raw data items
                        traces[traceNum].RawBuffItems = RawBuffNumPoints;
                        // now we can process the raw data and produce an average trace
                        TraceAverage(traceNum, args_startIdx, args_subBlockLen);
                        Resample(traces[traceNum].AverageBuff, traces[traceNum].DisplayBuff, RawBuffNumPoints, Display.pbDisplay.Width, MagFactor, Offset, true);
                        traces[traceNum].DisplayBuffItems = Display.pbDisplay.Width;
                    }
                }

                // Peak Trace Plotting
                if (traces[traceNum].DisplayPeakTrace == true)
                {
                    if (traces[traceNum].Hold == true || resizeRequestFlag == true)
                    {  
                        // Show the current data
                        Resample(traces[traceNum].PeakBuff, traces[traceNum].DisplayBuff, RawBuffNumPoints, Display.pbDisplay.Width, MagFactor, Offset, true);
                        traces[traceNum].DisplayBuffItems = Display.pbDisplay.Width;
                    }
                    if (traces[traceNum].Hold == false && dataReadyFlag == true && resizeRequestFlag == false)
                    {                        
                        // Take a copy of the latest data
                        Array.Copy(DataInputBuff, traces[traceNum].localRawBuff, RawBuffNumPoints);
                        // set the flag that indicates the number of raw data items
                        traces[traceNum].RawBuffItems = RawBuffNumPoints;
                        // now we can process the raw data and produce a peak trace
                        CapturePeakTrace(traceNum);     // produces data in the trace number's Peak Buff
                        Resample(traces[traceNum].PeakBuff, traces[traceNum].DisplayBuff, RawBuffNumPoints, Display.pbDisplay.Width, MagFactor, Offset, true);
                        traces[traceNum].DisplayBuffItems = Display.pbDisplay.Width;
                    }
                }



                // Differential Mode Handling
                if (differentialModeEnabled == true)
                {                    
                    // Process the reference trace first, so all differential calculations are based off its display data
                    // The reference trace's own mode decides whether its average or its latest raw data is used
                    if (traces[currentReferenceTrace].DisplayAverageTrace == true)
                    {
                        Resample(traces[currentReferenceTrace].AverageBuff, traces[currentReferenceTrace].DisplayBuff, RawBuffNumPoints, Display.pbDisplay.Width, MagFactor, Offset, true);
                    }
                    else
                    {
                        Resample(traces[currentReferenceTrace].localRawBuff, traces[currentReferenceTrace].DisplayBuff, RawBuffNumPoints, Display.pbDisplay.Width, MagFactor, Offset,true);
                    }

                    // Calculate the average of the reference trace, this is used for a comparison threshold in the differential mode
                    double trefAvg = 0;
                    for (int n = 0; n < Display.pbDisplay.Width; n++)
                    {
                        trefAvg += traces[currentReferenceTrace].DisplayBuff[n];
                    }
                    // A display width of zero would make this a division by zero, giving NaN.
                    trefAvg = trefAvg / Display.pbDisplay.Width;
                    
                    // Then we head over to each trace, obey our defined Hold and Visible parameters and turn the current trace into
                    // a trace that shows the relative differences from the reference trace (which will flat line at the difference from
                    // itself, i.e. 0 dBm)
                    // Processing starts here....
                    if (traces[traceNum].Hold == false && traceNum != currentReferenceTrace) 
                    {
                        if (dispRefreshFlag == true || resizeRequestFlag == true)
                        {
                            // We need to resample the data if it hasn't been picked up already
                            // This is the differential mode handling if we're not in hold mode, i.e. we're running as usual
                            // but aren't dispRefreshFlag flag, so we need to process the latest sweep data
                            if (resizeRequestFlag == true)
                            {
                                // Take a copy of the latest data
                                Array.Copy(DataInputBuff, traces[traceNum].localRawBuff, RawBuffNumPoints);
                                // set the flag that indicates the number of raw data items
                                traces[traceNum].RawBuffItems = RawBuffNumPoints;
                            }
                            if (traces[traceNum].DisplayRawTrace == true)
                            {
                                Resample(traces[traceNum].localRawBuff, traces[traceNum].DisplayBuff, RawBuffNumPoints, Display.pbDisplay.Width, MagFactor, Offset, true);
                            }
                            else if (traces[traceNum].DisplayAverageTrace == true)
                            {
                                Resample(traces[traceNum].AverageBuff, traces[traceNum].DisplayBuff, RawBuffNumPoints, Display.pbDisplay.Width, MagFactor, Offset, true);
                            }
                            else if (traces[traceNum].DisplayPeakTrace == true)
                            {
                                Resample(traces[traceNum].PeakBuff, traces[traceNum].DisplayBuff, RawBuffNumPoints, Display.pbDisplay.Width, MagFactor, Offset, true);
                            }
                        }
                    }

                    // This calculates the diffential results for traces that do have diffmode enabled - this is not the same as the reference trace
                    if (traces[traceNum].IsDifferentialMode == true)
                    {
                        // Recalculate the display buffer to reflect the difference from the reference trace
                        for (int n = 0; n < Display.pbDisplay.Width; n++)
                        {
                            double diffLevel = 0;
                            double threshold = 3d;

                            // With the threshold on, a point more than 3 dB above the reference is
                            // measured against the reference's average level instead of the
                            // reference's value at that point. For example, with a trace at -60, a
                            // reference at -70 and an average of -75, the result is 15, not 10.
                            if (chkThresholdEnable.Checked == true)
                            {
                                if (traces[traceNum].DisplayBuff[n] > traces[currentReferenceTrace].DisplayBuff[n] + threshold)
                                {
                                    diffLevel = traces[traceNum].DisplayBuff[n] - trefAvg;
                                }
                                else
                                {
                                    diffLevel = traces[traceNum].DisplayBuff[n] - traces[currentReferenceTrace].DisplayBuff[n];
                                }
                            }
                            else
                            {
                                diffLevel = traces[traceNum].DisplayBuff[n] - traces[currentReferenceTrace].DisplayBuff[n];
                            }

                            // Adding the average back puts the flat difference line at the
                            // reference's mean level rather than at 0 dB.
                            if (traces[traceNum].AddDifferentialOffset == true)
                            {
                                // Add back the average level of the reference
                                diffLevel += trefAvg;
                            }
                            traces[traceNum].DisplayBuff[n] = diffLevel;
                        }
                    }
                }
                
                // Draw the actual line of data to the tracing bitmap
                Display.ScopeDisp.DrawTraceToBitmap(traces[traceNum], resizeRequestFlag);       // The resized flag tells the drawing function to assume default display width of the incoming data
            }
        }

        public void PlotMarkers()
        {
            int tcur;
            int n;

            for (n = 0; n < maxMarkers; n++)
            {
                // AllocatedTraceNumber is used as an index only when the marker is allocated,
                // since an unallocated marker holds -1.
                if (markers[n].AllocatedToTrace == true && traces[markers[n].AllocatedTraceNumber].Visible == true)
                {
                    // First, get the trace number associated with the marker
                    tcur = markers[n].AllocatedTraceNumber;
                    // A marker whose frequency maps off the trace's pixels is left undrawn.
                    int tidx = (int)Display.ScopeDisp.XVirtToReal(markers[n].Frequency);
                    if (tidx >= 0 && tidx < traces[tcur].DisplayBuffItems)
                    {
                        // A marker on a trace set to peak follows the level of its stored peak.
                        // Otherwise it takes the trace level at its pixel. A marker that does not
                        // track magnitude keeps the level it already has.
                        if (traces[tcur].IsSetToPeak == true && markers[n].MagnitudeTrack == true)
                        {
                            // Follow the current peak level
                            markers[n].Level = traces[tcur].Peaks[markers[n].CurrentPeakNumber].Level;
                        }
                        else if (markers[n].MagnitudeTrack == true)
                        {
                            // Follow the sweep level along it's trace
                            markers[n].Level = traces[tcur].DisplayBuff[tidx];
                        }
                        // The marker currently being stepped is drawn filled so it stands out from
                        // the others.
                        if (n == currentMarker)
                        {
                            // Assert track on the current marker            
                            Display.ScopeDisp.DrawMarker(markers[n], Spectrum.MarkerStyleT.FilledTriangleDown, true);
                        }
                        else
                        {
                            Display.ScopeDisp.DrawMarker(markers[n], Spectrum.MarkerStyleT.TriangleDown, true);
                        }
                    }
                }
            }
        }

        public void PlotPeaks(Spectrum.TraceClass trace, Spectrum.MarkerStyleT mStyle)
        {
            if (PeakFindEnabled == true)
            {
                // When any marker is allocated to a trace, the filled current-peak marker is left
                // out so it does not clash with the user's markers.
                markersInUse = false;
                for (int n = 0; n < maxMarkers; n++)
                {
                    if (markers[n].AllocatedToTrace == true)
                    {
                        markersInUse = true;
                        break;
                    }
                }

                // One shared PeakMarker object is reused for every peak, so its fields are set
                // again before each draw.
                for (int n = 0; n < trace.peakNumPeaksFound; n++)
                {
                    PeakMarker.Frequency = trace.Peaks[n].Frequency;
                    PeakMarker.Level = trace.Peaks[n].Level;
                    PeakMarker.MagnitudeTrack = true;
                    PeakMarker.CurrentPeakNumber = n;
                    
                    if (n == trace.CurrentPeakIdx)
                    {
                        if (markersInUse == false)
                        {
                            // This peak is the one that the display is pointing at
                            Display.ScopeDisp.DrawMarker(PeakMarker, Spectrum.MarkerStyleT.FilledTriangleDown, true);
                        }
                    }
                    else
                    {
                        // Peaks other than the current one are always drawn as circles, whatever
                        // style the caller passes in.
                        Display.ScopeDisp.DrawMarker(PeakMarker, Spectrum.MarkerStyleT.Circle, false);
                    }
                } 
            }           
        }

        /// <summary>
        /// Keeps the larger of the stored peak and the latest sample at each point, across
        /// RawBuffItems points. For example, a stored -50 and a new -45 gives -45.
        /// </summary>
        public void CapturePeakTrace(int traceNum)
        {            
            for (int n = 0; n < traces[traceNum].RawBuffItems; n++)
            {
                if (traces[traceNum].PeakBuff[n] < traces[traceNum].localRawBuff[n])
                {
                    traces[traceNum].PeakBuff[n] = traces[traceNum].localRawBuff[n];
                }
            }
        }
    }
}
