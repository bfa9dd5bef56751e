/*
 * Renders a spectrum analyser display and manages its traces, markers and vertical scale. Init
 * must run after construction: it stores the main form, then calls InitTraceController, which sets
 * the dropdown defaults, creates five markers and the trace array, and starts a background loop
 * (or a 20 ms WinForms timer when useThread is false). The loop takes the scope's resizeLock and
 * calls DisplayUpdate. Under bitmapLock, DisplayUpdate redraws the graticule, the mouse marker,
 * the traces and the markers only when new data, a resize or a refresh request is flagged, and
 * clears those flags afterwards. Each trace goes through DrawTraceAndMarkers and then
 * PlotSingleTrace. PlotSingleTrace copies DataInputBuff into the trace's raw buffer under
 * RawBuffLock, updates its average or peak buffer, resamples to the picture width and, in
 * differential mode, subtracts a reference trace.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;

namespace Spectrum
{
    public partial class DisplayControlPanel : UserControl
    {
        #region Global Variables and Constants
        //--------------------------------------------

        private frmMain.ResizeEventArgs argsBuff = new frmMain.ResizeEventArgs(0,0);
        /// <summary>
        /// DisplayUpdate reads spanFreqMHz from this to derive videoBandwidth_Hz; while it is null,
        /// videoBandwidth_Hz keeps its last value.
        /// </summary>
        public frmMain.SweepSettings localSweepSettings;

        /// <summary>
        /// Index 0 is the M trace, drawn in pnlTrace_M_Colour, and indexes 1 to 4 are traces 1 to
        /// 4. InitTraceController writes traces[4], so TraceInfo.NumTraces must be at least five.
        /// </summary>
        public TraceClass[] traces;
        /// <summary>
        /// InitTraceController creates five entries tagged A, B, C, D and F. PlotMarkers draws only
        /// those allocated to a visible trace.
        /// </summary>
        public MarkerClass[] markers;
        /// <summary>
        /// DisplayUpdate repositions this on every redraw from currentCursorArgs while the mouse is
        /// over the scope and the left button is up.
        /// </summary>
        public MarkerClass MouseMarker;
        public MarkerClass PeakMarker;
        public MarkerClass tmpMarker;
        /// <summary>
        /// Set to 5 in InitTraceController; it bounds every marker loop and the markers array
        /// length.
        /// </summary>
        private int maxMarkers;

        private bool markersEnabled;
        /// <summary>
        /// Index of the marker that PlotMarkers draws as a filled triangle. It starts at 0, so
        /// marker A is the filled one until it is changed.
        /// </summary>
        private int currentMarker;
        public bool cursorFollow;

        /// <summary>
        /// Sample count that every live update copies from DataInputBuff into a trace buffer, and
        /// the source length passed to Resample. It must not exceed the length of DataInputBuff or
        /// of any trace buffer, or Array.Copy throws.
        /// </summary>
        public int RawBuffNumPoints;
        private int maxTraces;
        public int selectedTrace;
        /// <summary>
        /// MagFactor and Offset are passed unchanged to every Resample call in PlotSingleTrace.
        /// </summary>
        public double MagFactor;
        public int Offset;

        public bool MouseCursorVisible = true;
        /// <summary>
        /// InitTraceController sets this to true whatever it held before. Afterwards it only
        /// decides whether DisplayUpdate shows the maths results directly or just sets calcReady.
        /// </summary>
        public bool useThread = true;
        /// <summary>
        /// Static, so a second panel calling Init replaces this reference with its own thread,
        /// while the first thread keeps running.
        /// </summary>
        public static Thread TraceControlThread;

        /// <summary>
        /// Volatile so the loop thread reads the current value instead of a cached copy.
        /// DisplayUpdate clears this flag and resizeRequestFlag after each pass, once ShowBitmap
        /// has run.
        /// </summary>
        private volatile bool dataReadyFlag;
        private volatile bool resizeRequestFlag;

        /// <summary>
        /// Assigned in InitTraceController; nearly all drawing goes through Display.ScopeDisp.
        /// </summary>
        public DisplayUserControl Display;
        private System.Windows.Forms.Timer tmrDisplayRefresh;
        /// <summary>
        /// Asks for a redraw without new data, for example from scopeCursorLeave. DisplayUpdate
        /// clears it after ShowBitmap.
        /// </summary>
        public bool dispRefreshFlag;

        public frmMain mainFrm;

        private System.Windows.Forms.Timer tmrCalcsRefresh;

        /// <summary>
        /// Default peak-search settings exposed for other code; nothing in this class changes them.
        /// </summary>
        public double peaksThreshold = 10;
        public int peaksWindowWidth = 10;
        public double peaksMax = 30;
        public double peaksMin = -200;
        /// <summary>
        /// The vertical scale is MaxY = refLevel_dBm and MinY = refLevel_dBm - range_dB, both
        /// shifted by offset_dB when the display offset is enabled. For example, ref -10, range 100
        /// and offset 5 give MaxY -5 and MinY -105.
        /// </summary>
        public double refLevel_dBm;
        public double range_dB;
        public double offset_dB;

        private int panelsLeft;
        private int panelsTop;
        /// <summary>
        /// Index of the selected trace, found in each redraw so that it can be drawn last, on top.
        /// It is also the trace a CSV snapshot writes. If no trace is selected, it keeps its
        /// previous value, which starts at 0.
        /// </summary>
        private int topTrace;

        public bool peakShowSinglePeak;
        /// <summary>
        /// Trace subtracted from the others in differential mode; it defaults to 0.
        /// </summary>
        public int currentReferenceTrace;

        private TraceControlsClass[] traceControls;

        private object displayLock;

        public bool tracesInitialised;
        public long elapsedMs;

        /// <summary>
        /// Re-entry guard for DisplayUpdate. A call made while a pass is running returns at once
        /// without drawing.
        /// </summary>
        private bool displayBusy;
        /// <summary>
        /// Span divided by picture width, i.e. Hz per pixel column. A 10 MHz span on a 1000-pixel
        /// picture gives 10 kHz.
        /// </summary>
        public double videoBandwidth_Hz;
        /// <summary>
        /// When set, held raw traces are resampled with a final argument of false instead of true.
        /// Every other Resample call passes true.
        /// </summary>
        public bool AvgDetection;

        public bool markersInUse;
        private bool PeakFindEnabled;

        /// <summary>
        /// Of these fields, args_startIdx and args_subBlockLen are passed to TraceAverage when an
        /// averaged trace takes new data.
        /// </summary>
        private int args_blockLen;
        private int args_subBlockLen;
        private int args_startIdx;
        private int args_currentBlockNum;
        private int args_totalBlocks;
        private bool args_sweepComplete;

        private bool peakBufferReset;
        /// <summary>
        /// One-shot request. The next live raw update fills that trace's localRawBuff with -1000
        /// after the copy and then clears the flag, so only the first trace to reach that step in a
        /// pass is reset.
        /// </summary>
        private bool rawBufferReset;
        private bool[] traceAverageReset = new bool[(int)TraceInfo.NumTraces];   // one restart flag per trace

        /// <summary>
        /// Turns on the reference mean and subtraction step in PlotSingleTrace. Each trace also
        /// needs IsDifferentialMode before its own levels are changed.
        /// </summary>
        public bool differentialModeEnabled;

        private int a1;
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

        /// <summary>
        /// Set by DisplayUpdate after MathsCalculate when drawing runs on the loop thread, in place
        /// of calling ShowCalculationResults from that thread.
        /// </summary>
        public bool calcReady;

        /// <summary>
        /// One-shot request handled inside the next redraw. It is cleared whether or not the file
        /// write succeeds, and the file number only advances on success.
        /// </summary>
        public bool take_CSV_Snapshot;

        /// <summary>
        /// MouseMarker takes its frequency from CurXvirtual and its level from CurYvirtual on each
        /// redraw.
        /// </summary>
        public DisplayUserControl.CursorEventArgs currentCursorArgs = new DisplayUserControl.CursorEventArgs(0, 0, 0, 0);

        //--------------------------------------------
        #endregion

        #region Controls
        //--------------------------------------------
        private System.ComponentModel.IContainer components;
        private Label label15;
        private Label label19;
        private Panel pnlTrace_3_Colour;
        private Panel pnlTrace_2_Colour;
        private Panel pnlTrace_1_Colour;
        private Panel pnlTrace_M_Colour;
        private Label lblPeakLevel;
        private Label lblPeakFrequency;
        private Label label12;
        private Label label10;
        private Button btnPrevPeak;
        private Button btnNextPeak;
        private Button btnFirstPeak;
        private CheckBox chkPeakFindEnable;
        private Label label6;
        public NumericUpDown nmPeakWindow;
        private Label label3;
        public NumericUpDown nmPeakThreshold;
        private CheckBox chkEnableMarkers;
        private Label lblRes4F;
        private Label lblRes3F;
        private Label lblRes2F;
        private Label lblRes1F;
        private ComboBox cmbMaths4b;
        private ComboBox cmbMaths3b;
        private ComboBox cmbMaths2b;
        private ComboBox cmbMaths1b;
        private ComboBox cmbMaths4a;
        private ComboBox cmbMaths3a;
        private ComboBox cmbMaths2a;
        private ComboBox cmbMaths1a;
        private Panel pnlMathsPanel;
        private Label lblRes4L;
        private Label lblRes3L;
        private Label lblRes2L;
        private Label lblRes1L;
        private Label label11;
        private Label label9;
        private Label label13;
        private Label label18;
        private Label label17;
        private Label label16;
        private Label label14;
        private Label label20;
        public ComboBox cmbDBmDisplayRange;
        public ComboBox cmbDisplayOffsetDBM;
        public ComboBox cmbNumSweepsToAverage;
        public CheckBox chkDisplayInputOffsetEnable;
        private CheckBox chkMagnitudeTrack_C;
        private CheckBox chkMagnitudeTrack_B;
        private CheckBox chkMagnitudeTrack_A;
        private Panel panel7;
        public ComboBox cmb_Mkr_D_Trace;
        public ComboBox cmb_Mkr_C_Trace;
        public ComboBox cmb_Mkr_B_Trace;
        public ComboBox cmb_Mkr_A_Trace;
        private Panel panel14;
        private CheckBox chkTrace_M_DiffModeOffset;
        private CheckBox chkTrace_M_DiffMode;
        private Label label48;
        private CheckBox chkTrace_M_Visible;
        private CheckBox chkTrace_M_Hold;
        public CheckBox chkDifferentialModeEnable;
        private Label lbl_Mkr_C;
        private Label lbl_Mkr_D;
        private Label lbl_Mkr_B;
        private Label lbl_Mkr_A;
        private Label label53;
        private Panel panel17;
        public RadioButton rbTrace_4_Raw;
        public RadioButton rbTrace_4_Peak;
        public RadioButton rbTrace_4_Avg;
        private CheckBox chkTrace_4_Visible;
        private CheckBox chkTrace_4_Hold;
        private CheckBox chkTrace_4_DiffMode;
        private CheckBox chkTrace_4_DiffModeOffset;
        private Panel panel12;
        public RadioButton rbTrace_3_Raw;
        public RadioButton rbTrace_3_Peak;
        public RadioButton rbTrace_3_Avg;
        private CheckBox chkTrace_3_Visible;
        private CheckBox chkTrace_3_Hold;
        private CheckBox chkTrace_3_DiffMode;
        private CheckBox chkTrace_3_DiffModeOffset;
        private Panel panel10;
        public RadioButton rbTrace_2_Raw;
        public RadioButton rbTrace_2_Peak;
        public RadioButton rbTrace_2_Avg;
        private CheckBox chkTrace_2_Visible;
        private CheckBox chkTrace_2_Hold;
        private CheckBox chkTrace_2_DiffMode;
        private CheckBox chkTrace_2_DiffModeOffset;
        private Panel panel8;
        public RadioButton rbTrace_1_Raw;
        public RadioButton rbTrace_1_Peak;
        public RadioButton rbTrace_1_Avg;
        private CheckBox chkTrace_1_Visible;
        private CheckBox chkTrace_1_Hold;
        private CheckBox chkTrace_1_DiffMode;
        private CheckBox chkTrace_1_DiffModeOffset;
        private Panel panel22;
        public RadioButton rbTrace_M_Raw;
        public RadioButton rbTrace_M_Peak;
        public RadioButton rbTrace_M_Avg;
        private CheckBox checkBox25;
        private CheckBox checkBox24;
        private Label label52;
        private Label lblTraceSelect_4;
        private Label lblTraceSelect_3;
        private Label lblTraceSelect_2;
        private Label lblTraceSelect_1;
        private Label lblTraceSelect_M;
        public ComboBox cmbReferenceTrace;
        private Label label60;
        private Panel panel9;
        private Label label62;
        private Panel pnlTrace_4_Colour;
        public RadioButton rbdBgraticule10;
        public RadioButton rbdBgraticule2;
        public RadioButton rbdBgraticule5;
        public CheckBox chkOnScreenData;
        private CheckBox chkMagnitudeTrack_D;
        public CheckBox chkThresholdEnable;
        private CheckBox chkTrace_4_TG_Trace;
        private CheckBox chkTrace_3_TG_Trace;
        private CheckBox chkTrace_2_TG_Trace;
        private CheckBox chkTrace_1_TG_Trace;
        private CheckBox chkTrace_M_TG_Trace;
        public ComboBox cmbRefLeveldBm;
        private Label label1;
        private Label lblVideoBandwidth;
        //--------------------------------------------
        #endregion

        #region Display Properties
        //--------------------------------------------
        public double MaxX { get; set;}
        /// <summary>
        /// DisplayUpdate recomputes MaxY and MinY from the reference level, range and offset only
        /// while the receiver is not streaming, and copies them to the scope.
        /// </summary>
        public double MaxY { get; set;}
        public double MinX { get; set; }
        public double MinY { get; set; }

        public double NumGraticuleRows { get; set; }
        public double NumGraticuleCols { get; set; }

        public double StartFreq { get; set; }
        public double StopFreq { get; set; }
        public double CentreFreq { get; set; }
        public double FreqSpan { get; set; }

        /// <summary>
        /// InitTraceController points this at TRawBuff. Every live copy into a trace's localRawBuff
        /// reads from here, from index 0 for RawBuffNumPoints samples.
        /// </summary>
        public double[] DataInputBuff { get; set; }
        /// <summary>
        /// 4096 * 2048 = 8,388,608 doubles of 8 bytes each, about 64 MiB, allocated when the
        /// control is constructed.
        /// </summary>
        private double[] TRawBuff = new double[4096 * 2048];

        public int DisplayHeight { get; set;}
        public int DisplayWidth { get; set;}
        public int ResampledLength { get; set; }

        //--------------------------------------------
        #endregion

        #region Marker Setup
        //--------------------------------------------

        private Stopwatch ticktimer = new Stopwatch();
        /// <summary>
        /// DisplayUpdate holds this for the whole redraw, including ShowBitmap and the clearing of
        /// the request flags.
        /// </summary>
        public object bitmapLock = new object();

        public double numSweepsToAverage = 20;

        /// <summary>
        /// PlotSingleTrace holds this while it reads DataInputBuff and writes the trace buffers, so
        /// copies and resamples of one trace are not interleaved with other holders.
        /// </summary>
        public object RawBuffLock = new object();

        //--------------------------------------------
        #endregion

        Random random = new Random();

        #region Constructor and Event Handlers
        //--------------------------------------------
        public DisplayControlPanel()
        {
            // Only builds the designer controls; the panel is not usable for drawing until Init
            // has run.
            InitializeComponent();
        }

        /// <summary>
        /// mainFrm must be set before InitTraceController, because that method writes
        /// mainFrm.refLevel_dBm. The mouse events are static events of DisplayUserControl, so each
        /// call to Init adds another set of handlers.
        /// </summary>
        public void Init(frmMain frm, DisplayUserControl ctl)
        {
            displayLock = new object();
         
            mainFrm = frm;
            
            InitTraceController(ctl);

            DisplayUserControl.CursorRaiseEvent += new DisplayUserControl.CursorEventHandler(MouseHandler);
            
            DisplayUserControl.MouseButtonDownEvent +=new DisplayUserControl.MouseButtonDownEventHandler(MouseButtonDownHandler);
            DisplayUserControl.MouseButtonUpEvent += new DisplayUserControl.MouseButtonUpEventHandler(MouseButtonUpHandler);

            DisplayUserControl.MouseEnterScreenEvent +=new DisplayUserControl.MouseEnterScreenEventHandler(scopeCursorEnter);
            DisplayUserControl.MouseLeaveScreenEvent += new DisplayUserControl.MouseLeaveScreenEventHandler(scopeCursorLeave);

            Display.ScopeDisp.PicBox.Cursor = Cursors.Cross;
        }

        /// <summary>
        /// Called with false when the mouse enters the scope; while the pointer is on screen,
        /// DisplayUpdate draws MouseMarker at the cursor position.
        /// </summary>
        public void scopeCursorEnter(object sender, EventArgs e)
        {
            ShowHideMouseCursor(false);
        }

        /// <summary>
        /// Sets dispRefreshFlag so that the next loop pass redraws without the mouse marker, which
        /// is only drawn while the mouse is on screen.
        /// </summary>
        public void scopeCursorLeave(object sender, EventArgs e)
        {
            ShowHideMouseCursor(true);
            dispRefreshFlag = true;
        }

        public void SweepStarted()
        {
        }

        public void SweepStopped()
        {
        }

        public void InitTraceController(DisplayUserControl tDisp)
        {
          
            Display = tDisp;

            initAllButtons();
            
            //Init Reflevel and Range dropdowns
            //--------------------------------------------------------------
            cmbRefLeveldBm.SelectedIndex = 10;
            // Copied to the main form as well, so both start with the same reference level.
            refLevel_dBm = Convert.ToDouble(cmbRefLeveldBm.Text);
            mainFrm.refLevel_dBm = refLevel_dBm;

            cmbDBmDisplayRange.SelectedIndex = 6;
            range_dB = Convert.ToDouble(cmbDBmDisplayRange.Text);

            // Only the dropdown selection is set here; offset_dB keeps its field value of 0 until
            // other code assigns it.
            cmbDisplayOffsetDBM.SelectedIndex = 5;

            //averaging setup
            cmbNumSweepsToAverage.SelectedIndex = 4;
            //--------------------------------------------------------------


            //init markers
            //======================================================================

            maxMarkers = 5;
            // Every slot is filled in the loop below before any code reads it.
            // AllocatedTraceNumber -1 marks a marker with no trace.
            markers = new MarkerClass[maxMarkers];
            MouseMarker = new MarkerClass();
            PeakMarker = new MarkerClass();
            PeakMarker.MagnitudeTrack = true;

            tmpMarker = new MarkerClass();
            tmpMarker.MagnitudeTrack = true;

            for (int i = 0; i < maxMarkers; i++)
            {
                markers[i] = new MarkerClass();
                markers[i].Level = 0;
                markers[i].Frequency = 0;
                markers[i].XReal = 0;
                markers[i].YReal = 0;
                markers[i].Xvirtual = 0;
                markers[i].Yvirtual = 0;
                markers[i].AllocatedToTrace = false;
                markers[i].AllocatedTraceNumber = -1;
                markers[i].MagnitudeTrack = false;
                markers[i].Visible = false;
                markers[i].MarkerColour = Color.White;
                markers[i].Markerstyle = MarkerStyleT.Circle;
            }

            // Index 4 is tagged F, the same tag that DisplayUpdate gives MouseMarker.
            markers[0].tag = "A";
            markers[1].tag = "B";
            markers[2].tag = "C";
            markers[3].tag = "D";
            markers[4].tag = "F";

            // Markers start disabled, so DisplayUpdate skips peak finding, marker plotting and the
            // maths step until they are enabled.
            markersEnabled = false;
            enableDisableMarkerControls();


            //=======================================================================


            //setup traces
            //=======================================================
            DataInputBuff = TRawBuff;
            maxTraces = (int)TraceInfo.NumTraces;
            selectedTrace = 0;

            pnlTrace_M_Colour.BackColor = Color.FromArgb(224, 224, 224);
            pnlTrace_1_Colour.BackColor = Color.FromArgb(224, 224, 224);
            pnlTrace_2_Colour.BackColor = Color.FromArgb(224, 224, 224);
            pnlTrace_3_Colour.BackColor = Color.FromArgb(224, 224, 224);
            pnlTrace_4_Colour.BackColor = Color.FromArgb(224, 224, 224);

            // Every trace starts enabled but hidden, in raw display mode, not held and not
            // differential. Only trace 0 is made visible and selected below.
            traces = new TraceClass[maxTraces];
            for (int i = 0; i < maxTraces; i++)
            {
                traces[i] = new TraceClass(Color.White);
                traces[i].Enabled = true;
                traces[i].Visible = false;
                traces[i].Hold = false;
                traces[i].DisplayRawTrace = true;
                traces[i].DisplayAverageTrace = false;
                traces[i].DisplayPeakTrace = false;
                traces[i].IsSelectedTrace = false;
                traces[i].IsDifferentialMode = false;
                traces[i].IsDifferentialReference = false;
            }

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

            
            // Trace 0 is the only selected trace, so the first redraw finds topTrace = 0 and draws
            // the M trace on top.
            traces[0].Visible = true;
            traces[0].IsSelectedTrace = true;
            useThread = true;


            if (useThread)
            {
                // A background thread does not keep the process alive, and TraceThreadLoop has no
                // exit of its own, so the thread ends with the process.
                TraceControlThread = new Thread(TraceThreadLoop);
                TraceControlThread.IsBackground = true;
                TraceControlThread.Priority = ThreadPriority.Normal;
                TraceControlThread.Start();
            }


            if (!useThread)
            {
                // Fallback used only when useThread is false: the same DisplayUpdate runs on the
                // UI thread every 20 ms.
                tmrDisplayRefresh = new System.Windows.Forms.Timer();
                tmrDisplayRefresh.Tick += new EventHandler(tmrDisplayRefresh_Tick);
                tmrDisplayRefresh.Interval = 20;
                tmrDisplayRefresh.Enabled = true;
            }


            // Created in both modes and ticks every 20 ms on the UI thread.
            tmrCalcsRefresh = new System.Windows.Forms.Timer();
            tmrCalcsRefresh.Tick += new EventHandler(tmrCalcsRefresh_Tick);
            tmrCalcsRefresh.Interval = 20;
            tmrCalcsRefresh.Enabled = true;

            // Set last, after markers, traces and the update loop all exist.
            tracesInitialised = true;
        }

        
        /// <summary>
        /// Sleeps 10 ms before each pass, so redraws happen at most about 100 times a second.
        /// Holding the scope's resizeLock during DisplayUpdate keeps a redraw from overlapping any
        /// code that takes the same lock.
        /// </summary>
        private void TraceThreadLoop()
        {
            while (true)
            {
                Thread.Sleep(10);
                lock (Display.ScopeDisp.resizeLock)
                {
                    DisplayUpdate();
                }
            }
            
        }

        
        /// <summary>
        /// Passing true restarts the stopwatch and returns the previous elapsedMs. Passing false
        /// stops it, stores the elapsed milliseconds in elapsedMs and returns that value.
        /// </summary>
        public long measureTime(bool start)
        {
            if (start)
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

       
        //Main display update function
        //--------------------------------------------
        public void DisplayUpdate()
        {
            // The timer starts before the busy check, so a rejected call also restarts the
            // stopwatch.
            measureTime(true);

            if (displayBusy) return;
            displayBusy = true;
            
            // Copies the mouse state to the scope each pass, whether or not anything is redrawn.
            if (Display.MouseIsOnScreen)
            {
                Display.ScopeDisp.mouseCursorOnScreen = true;
            }
            else
            {
                Display.ScopeDisp.mouseCursorOnScreen = false;
            }

            
            // While streaming, the scale is left as it is; otherwise it is rebuilt from the
            // current dropdown values.
            if (!mainFrm.rsp.Streaming)
            {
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

            if (localSweepSettings != null)
            {
                // For example, spanFreqMHz 20 on a picture 800 pixels wide gives 20e6 / 800 =
                // 25,000 Hz per column.
                videoBandwidth_Hz = (localSweepSettings.spanFreqMHz * 1e6) / (Display.ScopeDisp.picboxWidth);
            }



            lock (bitmapLock)
            {
                

                // The full redraw runs only for new data, a resize or an explicit refresh. Without
                // a request, the pass still calls ShowBitmap below.
                if (dataReadyFlag || resizeRequestFlag || dispRefreshFlag)
                {

                    // The bitmap is cleared and the graticule drawn first, so every later element
                    // is painted over them.
                    Display.ScopeDisp.ClearDisplay();
                    Display.ScopeDisp.DrawGraticule();
                    Display.ScopeDisp.videoBandwidth_Hz = videoBandwidth_Hz;


                    //plot cursor
                    //---------------------------------------------------
                    if (Display.MouseIsOnScreen && !Display.ScopeDisp.LbuttonDown)
                    {
                        // The marker is placed at the cursor position in display units and always
                        // drawn as an outlined down triangle.
                        MouseMarker.Frequency = currentCursorArgs.CurXvirtual;
                        MouseMarker.Level = currentCursorArgs.CurYvirtual;
                        MouseMarker.MarkerColour = Color.FromArgb(mainFrm.currentUserSettings.Marker_F_Colour);
                        MouseMarker.tag = "F";

                        Display.ScopeDisp.DrawMarker(MouseMarker, MarkerStyleT.TriangleDown, true);
                    }
                    //---------------------------------------------------


                    //Draw non selected traces
                    for (int i = 0; i < maxTraces; i++)
                    {
                        
                        // If more than one trace is flagged as selected, the last one in index
                        // order becomes topTrace. Visible, unselected traces are drawn here, in
                        // index order.
                        if (traces[i].Enabled && traces[i].IsSelectedTrace)
                        {
                            topTrace = i;
                        }
                        else if (traces[i].Enabled && traces[i].Visible && !traces[i].IsSelectedTrace && traces[i].Enabled && traces[i].Visible)
                        {
                            DrawTraceAndMarkers(i);
                        }
                    }

                    //Draw selected trace last - always on top
                    if(traces[topTrace].Enabled && traces[topTrace].Visible)
                    {
                        // Drawn after all the others so that the selected trace is painted over
                        // them.
                        DrawTraceAndMarkers(topTrace);
                    }


                    //CSV Data Logging
                    if (take_CSV_Snapshot)
                    {
                        // Screen mode writes DisplayBuff with one value per picture column. Raw
                        // mode writes localRawBuff with RawBuffNumPoints values.
                        bool ok = false; //flag used to indicate when file has been written
                        // The file name is CSV_FileName, an underscore, CSV_FileNumber and ".csv";
                        // with number 3 it ends in "_3.csv".
                        if (mainFrm.currentUserSettings.CSV_ScreenOutputMode)
                        {
                            //write screen resolution resampled data to disk, less data, better for interpolated displays
                            ok = FileDataDump(mainFrm.currentUserSettings.CSV_FileName + "_" + mainFrm.currentUserSettings.CSV_FileNumber.ToString() + ".csv", traces[topTrace].DisplayBuff, Display.pbDisplay.Width);
                        }
                        else
                        {
                            //write raw data to disk, used for predictable maths functions, more data, not recommended for large sweep areas
                            ok = FileDataDump(mainFrm.currentUserSettings.CSV_FileName + "_" + mainFrm.currentUserSettings.CSV_FileNumber.ToString() + ".csv", traces[topTrace].localRawBuff, RawBuffNumPoints);
                        }

                        //increment file number once successful
                        if (ok) mainFrm.currentUserSettings.CSV_FileNumber++;

                        // Cleared after one attempt, so a failed write is not retried
                        // automatically.
                        take_CSV_Snapshot = false;
                    }

                    // Runs after all traces are drawn, so the maths step sees this pass's marker
                    // levels.
                    if(this.markersEnabled)
                    {
                        MathsCalculate();
                        
                        // Loop-thread mode only sets calcReady and leaves the controls alone.
                        // Timer mode is already on the UI thread and shows the results at once.
                        if (useThread)
                        {
                            calcReady = true;
                        }
                        else
                        {
                            ShowCalculationResults();
                        }
                    }

                    // Follows the checkbox on every redraw, so unticking it removes the overlay
                    // from the next full redraw.
                    if (this.chkOnScreenData.Checked)
                    {
                        Display.ScopeDisp.OnSreenCursorDataDisplay = true;
                    }
                    else
                    {
                        Display.ScopeDisp.OnSreenCursorDataDisplay = false;
                    }

                    // Sweep parameters are drawn only after the main form reports that it has
                    // finished initialising.
                    if (Display.ScopeDisp.OnSreenCursorDataDisplay && mainFrm.appInitialised)
                    {
                        Display.ScopeDisp.DrawOnscreenSweepParams(refLevel_dBm, mainFrm.sweepControl.spectrumResolution);
                    }

                    if (this.chkOnScreenData.Checked && markersEnabled) Display.ScopeDisp.DrawOnscreenMarkerData(markers);
                }
                

                // Called on every pass, even when nothing was redrawn, so the last finished bitmap
                // is shown again.
                Display.ScopeDisp.ShowBitmap();

                // Each request flag is cleared only after the bitmap has been shown.
                if(dispRefreshFlag)
                {
                    dispRefreshFlag = false;
                }

                if (dataReadyFlag)
                {
                    dataReadyFlag = false;
                }

                if (resizeRequestFlag)
                {
                    resizeRequestFlag = false;
                }

                
                // Stops the stopwatch started at the top and clears the main form's pauseStreaming
                // on every pass that gets past the busy check.
                elapsedMs = measureTime(false);
                mainFrm.rsp.pauseStreaming = false;
            }

          // Released outside bitmapLock. An exception earlier in the pass would leave it set, and
          // every later call would return at once.
          displayBusy = false;
        }

        /// <summary>
        /// Non-tracking-generator traces are always plotted, and get peaks and markers when markers
        /// are enabled. Tracking-generator traces are only searched for peaks in peak mode, where a
        /// peak line is also drawn. PlotSingleTrace never draws a tracking-generator trace to the
        /// bitmap itself.
        /// </summary>
        public void DrawTraceAndMarkers(int traceNum)
        {
            if (!traces[traceNum].IsTrackgenTrace)
            {
                SetTraceParams(traceNum);
                PlotSingleTrace(traceNum);

                if (markersEnabled)
                {
                    FindPeaks(traces[traceNum].DisplayBuff, traces[traceNum]);
                    PlotPeaks(traces[traceNum], MarkerStyleT.Circle);
                    PlotMarkers();
                }
            }

            if (traces[traceNum].IsTrackgenTrace)
            {
                // In peak mode the peak line is drawn even with markers disabled; the markers
                // themselves still need markersEnabled.
                SetTraceParams(traceNum);
                    
                    if (traces[traceNum].DisplayPeakTrace)
                    {
                        PlotSingleTrace(traceNum);
                            FindPeaks(traces[traceNum].DisplayBuff, traces[traceNum]);
                            Display.ScopeDisp.PlotPeakLine(traces[traceNum], traces[traceNum].TraceColour);

                            if (markersEnabled)
                            {
                                PlotPeaks(traces[traceNum], MarkerStyleT.Circle);
                                PlotMarkers();
                            }
                    }
                    else
                    {
                      PlotSingleTrace(traceNum);
                    }
            }
        }

        /// <summary>
        /// The raw, average and peak blocks are separate ifs in that order, so when more than one
        /// mode is set the last one resampled decides DisplayBuff. A held trace is resampled from
        /// its stored buffer. A live trace takes new data only when dataReadyFlag is set and no
        /// resize is pending.
        /// </summary>
        public void PlotSingleTrace(int traceNum)
        {
            lock (RawBuffLock)
            {
                if (traces[traceNum].DisplayRawTrace)
                {
                    // Hold resamples the stored raw buffer again without copying new data, so a
                    // held trace follows resizes and scale changes while its samples stay frozen.
                    if (traces[traceNum].Hold)
                    {

                        if (AvgDetection)
                        {
                            // This is the only Resample call that passes false, and only when
                            // AvgDetection is set.
                            Resample(traces[traceNum].localRawBuff, traces[traceNum].DisplayBuff, RawBuffNumPoints, Display.pbDisplay.Width, MagFactor, Offset, false);
                        }
                        else
                        {
                            Resample(traces[traceNum].localRawBuff, traces[traceNum].DisplayBuff, RawBuffNumPoints, Display.pbDisplay.Width, MagFactor, Offset, true);
                        }
                        traces[traceNum].DisplayBuffItems = Display.pbDisplay.Width;
                    }

                    // During a resize, live traces skip the copy and keep their previous
                    // DisplayBuff until the next data-ready pass.
                    if (!traces[traceNum].Hold && dataReadyFlag && !resizeRequestFlag)
                    {
                        Array.Copy(DataInputBuff, 0, traces[traceNum].localRawBuff, 0, RawBuffNumPoints);
                        
                        traces[traceNum].RawBuffItems = RawBuffNumPoints; 
                        

                        // The -1000 fill runs after the copy, so the trace being reset shows -1000
                        // everywhere for this pass instead of the new data.
                        if (rawBufferReset)
                        {
                            Array.Clear(traces[traceNum].localRawBuff, 0, traces[traceNum].localRawBuff.Length);

                            for (int i = 0; i < traces[traceNum].localRawBuff.Length; i++)
                            {
                                traces[traceNum].localRawBuff[i] = -1000;
                            }

                            rawBufferReset = false;
                        }

                        Resample(traces[traceNum].localRawBuff, traces[traceNum].DisplayBuff, RawBuffNumPoints, Display.pbDisplay.Width, MagFactor, Offset, true);
                        // DisplayBuffItems records the picture width, which is the number of
                        // values Resample produced.
                        traces[traceNum].DisplayBuffItems = Display.pbDisplay.Width;
                    }
                }


                // The new block is copied in and folded into AverageBuff over the range given by
                // args_startIdx and args_subBlockLen, then the whole average is resampled.
                if (traces[traceNum].DisplayAverageTrace)
                {
                    if (traces[traceNum].Hold)
                    {
                        Resample(traces[traceNum].AverageBuff, traces[traceNum].DisplayBuff, RawBuffNumPoints, Display.pbDisplay.Width, MagFactor, Offset, true);
                        traces[traceNum].DisplayBuffItems = Display.pbDisplay.Width;
                    }

                    if (!traces[traceNum].Hold && dataReadyFlag && !resizeRequestFlag)
                    {
                        Array.Copy(DataInputBuff, 0, traces[traceNum].localRawBuff, 0, RawBuffNumPoints);
                        traces[traceNum].RawBuffItems = RawBuffNumPoints;
                        TraceAverage(traceNum, args_startIdx, args_subBlockLen);

                            Resample(traces[traceNum].AverageBuff, traces[traceNum].DisplayBuff, RawBuffNumPoints, Display.pbDisplay.Width, MagFactor, Offset, true);
                        traces[traceNum].DisplayBuffItems = Display.pbDisplay.Width; 

                    }
                }


                // CapturePeakTrace updates PeakBuff from the freshly copied raw data, and the held
                // maximum is what gets resampled.
                if (traces[traceNum].DisplayPeakTrace)
                {
                    if (traces[traceNum].Hold)
                    {
                        Resample(traces[traceNum].PeakBuff, traces[traceNum].DisplayBuff, RawBuffNumPoints, Display.pbDisplay.Width, MagFactor, Offset, true);
                        traces[traceNum].DisplayBuffItems = Display.pbDisplay.Width;
                    }

                    if (!traces[traceNum].Hold && dataReadyFlag && !resizeRequestFlag)
                    {
                        Array.Copy(DataInputBuff, 0, traces[traceNum].localRawBuff, 0, RawBuffNumPoints);
                        traces[traceNum].RawBuffItems = RawBuffNumPoints;
                        CapturePeakTrace(traceNum);
                        Resample(traces[traceNum].PeakBuff, traces[traceNum].DisplayBuff, RawBuffNumPoints, Display.pbDisplay.Width, MagFactor, Offset, true);
                        traces[traceNum].DisplayBuffItems = Display.pbDisplay.Width; 
                    }
                }
                
                
                // The reference trace is resampled again from AverageBuff in average mode and from
                // localRawBuff in every other mode, even when it is held. Its peak buffer is never
                // used here.
                if (differentialModeEnabled)
                {
                    //refill reference buffer and compute mean level
                    if (traces[currentReferenceTrace].DisplayAverageTrace)
                    {
                        Resample(traces[currentReferenceTrace].AverageBuff, traces[currentReferenceTrace].DisplayBuff, RawBuffNumPoints, Display.pbDisplay.Width, MagFactor, Offset, true);
                    }
                    else
                    {
                        Resample(traces[currentReferenceTrace].localRawBuff, traces[currentReferenceTrace].DisplayBuff, RawBuffNumPoints, Display.pbDisplay.Width, MagFactor, Offset, true);
                    }

                    
                    // The mean is the plain average of the reference's display values. For
                    // example, three columns at -80, -70 and -60 give -70.
                    double refMeanLevel = 0;
                    for (int i = 0; i < Display.pbDisplay.Width; i++)
                    {
                        refMeanLevel += traces[currentReferenceTrace].DisplayBuff[i];
                    }
                    refMeanLevel = refMeanLevel / Display.pbDisplay.Width;


                        
                    //fill target buffer with data if not hold and either display refresh request or resize request
                    if(!traces[traceNum].Hold && traceNum != currentReferenceTrace)
                    {
                        // Outside data-ready passes, a live non-reference trace is re-read here on
                        // refresh or resize so that the subtraction below starts from fresh levels
                        // rather than an already subtracted buffer. On a resize, new data is also
                        // copied first.
                        if(dispRefreshFlag || resizeRequestFlag)
                        {
                            if (resizeRequestFlag)
                            {
                                Array.Copy(DataInputBuff, 0, traces[traceNum].localRawBuff, 0, RawBuffNumPoints);
                                traces[traceNum].RawBuffItems = RawBuffNumPoints;
                            }
                            if (traces[traceNum].DisplayRawTrace)
                            {
                                Resample(traces[traceNum].localRawBuff, traces[traceNum].DisplayBuff, RawBuffNumPoints, Display.pbDisplay.Width, MagFactor, Offset, true);
                            }
                            else if (traces[traceNum].DisplayAverageTrace)
                            {
                                Resample(traces[traceNum].AverageBuff, traces[traceNum].DisplayBuff, RawBuffNumPoints, Display.pbDisplay.Width, MagFactor, Offset, true);
                            }
                            else if (traces[traceNum].DisplayPeakTrace)
                            {
                                Resample(traces[traceNum].PeakBuff, traces[traceNum].DisplayBuff, RawBuffNumPoints, Display.pbDisplay.Width, MagFactor, Offset, true);
                            }
                            
                        }
                    }


                    // The subtraction runs column by column over the picture width and overwrites
                    // DisplayBuff in place, so the drawn trace and any later peak search see the
                    // difference, not the original level.
                    if (traces[traceNum].IsDifferentialMode)
                    {
                   
                        
                        for (int i = 0; i < Display.pbDisplay.Width; i++)
                        {
                            double diffLevel = 0;
       
                            // Fixed margin in the trace's display units; it is used only when the
                            // threshold checkbox is ticked.
                            double threshold = 3;

                            if (chkThresholdEnable.Checked)
                            {
                                // A column more than 3 above the reference has the reference mean
                                // subtracted instead of the reference value. For example, a trace
                                // at -50 over a reference of -60 with mean -70 gives 20; at -58 it
                                // is not above -57, so it gives -58 - (-60) = 2.
                                if (traces[traceNum].DisplayBuff[i] > (traces[currentReferenceTrace].DisplayBuff[i] + threshold))
                                {
                                    diffLevel = traces[traceNum].DisplayBuff[i] - refMeanLevel;
                                }
                                else
                                {
                                    diffLevel = traces[traceNum].DisplayBuff[i] - traces[currentReferenceTrace].DisplayBuff[i];
                                }
                            }
                            else
                            {
                                diffLevel = traces[traceNum].DisplayBuff[i] - traces[currentReferenceTrace].DisplayBuff[i];
                            }

                            // Adding the mean back moves the difference from around 0 to around
                            // the reference's average level. The 20 above becomes -50.
                            if (traces[traceNum].AddDifferentialOffset)
                            {
                                diffLevel += refMeanLevel;
                            }

                            traces[traceNum].DisplayBuff[i] = diffLevel; 
                        }            

                    }

                }


                // Tracking-generator traces are never drawn here; when they need drawing,
                // DrawTraceAndMarkers handles them through PlotPeakLine.
                if (!traces[traceNum].IsTrackgenTrace)
                {
                    Display.ScopeDisp.DrawTraceToBitmap(traces[traceNum], resizeRequestFlag);
                }
            }
        }

        /// <summary>
        /// The AllocatedToTrace test runs first, so a free marker with trace number -1 never
        /// indexes traces. The marker's frequency is mapped to a pixel column, its level is
        /// refreshed when MagnitudeTrack is set, and then it is drawn.
        /// </summary>
        public void PlotMarkers()
        {
            for (int i = 0; i < maxMarkers; i++)
                    {
                        if (markers[i].AllocatedToTrace && traces[markers[i].AllocatedTraceNumber].Visible)
                        {
                            int markerTraceNum = markers[i].AllocatedTraceNumber;

                            // Markers whose frequency maps to a negative column are not updated or
                            // drawn in this pass.
                            int tidx = (int)Display.ScopeDisp.XVirtToReal(markers[i].Frequency);
                            
                            if (tidx >= 0)
                            {
                                // A trace set to peak takes the level from its current peak entry.
                                // Otherwise a tracking marker reads the display level at its own
                                // column.
                                if (traces[markerTraceNum].IsSetToPeak && markers[i].MagnitudeTrack)
                                {
                                    markers[i].Level = traces[markerTraceNum].Peaks[markers[i].CurrentPeakNumber].Level;
                                }
                                else if (markers[i].MagnitudeTrack)
                                {
                                    markers[i].Level = traces[markerTraceNum].DisplayBuff[tidx];
                                }

                                // The current marker is drawn filled and all other allocated
                                // markers outlined, so the active one stands out.
                                if (i == currentMarker)
                                {
                                    Display.ScopeDisp.DrawMarker(markers[i], MarkerStyleT.FilledTriangleDown, true);
                                }
                                else
                                {
                                    Display.ScopeDisp.DrawMarker(markers[i], MarkerStyleT.TriangleDown, true);
                                }
                            }

                        }
                    }
        }
        #endregion

    }
}
