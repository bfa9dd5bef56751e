/*
 * Saves the analyser settings to a Key=Value text file and runs the background sweep that turns
 * buffered IQ samples into corrected dBm spectra. initSweepControl stops and joins any earlier
 * worker, derives the frequency limits, block count and resolution from SweepSettings, tunes the
 * receiver, and then starts either the single-block or the multi-block worker thread. Each worker
 * polls mBlockDataReadyFlag, runs processSpectrum on iBuf and qBuf under rsp.streamBuffLock, and
 * applies the gain and trim corrections. It then passes the block on and clears
 * rsp.pauseStreaming. The run flags and Sweep_initialised are shared with the worker under static
 * locks, and stopSweepControl clears the run flags so the worker leaves its loop.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using System.Media;

namespace Spectrum
{
	public partial class frmMain : Form
	{
		public partial class AnalyserSettingsControl
		{
			/// <summary>
			/// Writes the user and sweep settings as Key=Value lines in blank-line groups and
			/// returns the bare file name written, or "" when the dialog is cancelled. An empty
			/// fname opens a save dialog. Any other fname is taken as a name inside the
			/// SpecSettings folder, so "Band2.ini" is written to SpecSettings\Band2.ini under the
			/// settings root. An existing file of that name is overwritten.
			/// </summary>
			public string saveSettings(ref GlobalUserSettings gs, ref SweepSettings sweepSettings, string fname)
			{
				string saveIniName = "";

				// The root is the user's Personal (Documents) folder with RootSettingsFolder
				// appended by plain concatenation, so the subfolder names below join correctly
				// only if RootSettingsFolder ends in a path separator.
				string tFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
				tFolder = tFolder + RootSettingsFolder;

				// CreateDirectory does nothing when the folder already exists, so these calls can
				// run on every save and make sure the dialog's start folder and the write target
				// exist.
				Directory.CreateDirectory(tFolder + "ScreenShots"); //create to be sure it's there
				Directory.CreateDirectory(tFolder + "SpecSettings"); //create to be sure it's there

				SaveFileDialog fileDlg = new SaveFileDialog();

				if (fname == "")
				{
					//Browse for file
					fileDlg.Filter = "ini files (*.ini) | *.ini";
					fileDlg.Title = "Save spectrum analyser settings";
					fileDlg.AddExtension = true;
					fileDlg.DefaultExt = "ini";

					fileDlg.FileName = "Default.ini";
					fileDlg.InitialDirectory = tFolder + "SpecSettings";
					// Cancel leaves fname empty, which skips the write and makes the method return
					// "".
					if (fileDlg.ShowDialog() == DialogResult.OK)
						fname = fileDlg.FileName;
					else
						fname = "";
				}
				else
				{
					saveIniName = fname;
					fname = tFolder + "SpecSettings\\" + fname;
				}

				if (fname != "")
				{
					// StreamWriter creates or truncates the file, and an IO error here propagates
					// to the caller before any line is written.
					System.IO.StreamWriter SettingsFile = new System.IO.StreamWriter(fname);

					// Only the name part is returned, whichever branch chose the path, so for a
					// file inside SpecSettings it can be passed back in as fname to reach the same
					// file.
					saveIniName = System.IO.Path.GetFileName(fname);
					SettingsFile.WriteLine("UserFileName=" + gs.UserFileName);
					SettingsFile.WriteLine("ScreenShotFileName=" + gs.ScreenShotFileName);
					// Values go through ToString(), so bools appear as True or False and doubles
					// use the current culture's decimal separator; anything reading this file must
					// parse with the same conventions.
					SettingsFile.WriteLine("ScreenShotNumber=" + gs.ScreenshotNumber.ToString());
					SettingsFile.WriteLine("USAspelling=" + gs.USAspelling.ToString());
					SettingsFile.WriteLine("UseDefaultSettingsAtStartup=" + gs.UseDefaultSettingsAtStartup.ToString());
					//Colours
					SettingsFile.WriteLine("");
					SettingsFile.WriteLine("Trace_M_Colour=" + gs.Trace_M_Colour.ToString());
					SettingsFile.WriteLine("Trace_1_Colour=" + gs.Trace_1_Colour.ToString());
					SettingsFile.WriteLine("Trace_2_Colour=" + gs.Trace_2_Colour.ToString());
					SettingsFile.WriteLine("Trace_3_Colour=" + gs.Trace_3_Colour.ToString());
					SettingsFile.WriteLine("Trace_4_Colour=" + gs.Trace_4_Colour.ToString());
					SettingsFile.WriteLine("Marker_A_Colour=" + gs.Marker_A_Colour.ToString());
					SettingsFile.WriteLine("Marker_B_Colour=" + gs.Marker_B_Colour.ToString());
					SettingsFile.WriteLine("Marker_C_Colour=" + gs.Marker_C_Colour.ToString());
					SettingsFile.WriteLine("Marker_D_Colour=" + gs.Marker_D_Colour.ToString());
					SettingsFile.WriteLine("Marker_F_Colour=" + gs.Marker_F_Colour.ToString());
					SettingsFile.WriteLine("Peak_Marker_Colour=" + gs.Peak_Marker_Colour.ToString());
					SettingsFile.WriteLine("Graticule_Colour=" + gs.Graticule_Colour.ToString());
					SettingsFile.WriteLine("Screen_Colour=" + gs.Screen_Colour.ToString());
					//Pinouts
					SettingsFile.WriteLine("");
					SettingsFile.WriteLine("DDStype=" + gs.DDStype);
					SettingsFile.WriteLine("DDSresetPin=" + gs.DDSresetPin.ToString());
					SettingsFile.WriteLine("DDSdataPin=" + gs.DDSdataPin.ToString());
					SettingsFile.WriteLine("DDSupdatePin=" + gs.DDSupdatePin.ToString());
					SettingsFile.WriteLine("DDSclockPin=" + gs.DDSclockPin.ToString());
					SettingsFile.WriteLine("DDSsyncOutPin=" + gs.DDSsyncOutPin.ToString());
					//Freqs
					SettingsFile.WriteLine("");
					// Frequencies are written in MHz as stored in SweepSettings, while SpanIdx is
					// taken from the user settings gs, not from sweepSettings.
					SettingsFile.WriteLine("CentreFreq=" + sweepSettings.centreFreqMHz);
					SettingsFile.WriteLine("StartFreq=" + sweepSettings.startFreqMHz);
					SettingsFile.WriteLine("StopFreq=" + sweepSettings.stopFreqMHz);
					SettingsFile.WriteLine("SpanFreq=" + sweepSettings.spanFreqMHz);
					SettingsFile.WriteLine("SpanIdx=" + gs.spanIdx);
					SettingsFile.WriteLine("UseLowIF=" + sweepSettings.use_Low_IF.ToString());
					SettingsFile.WriteLine("UseIF2048=" + sweepSettings.use_IF_2048.ToString());
					SettingsFile.WriteLine("UseIF450=" + sweepSettings.use_IF_450.ToString());
					SettingsFile.WriteLine("UseIFzero=" + sweepSettings.use_IF_Zero.ToString());
					SettingsFile.WriteLine("SamplingRate=" + sweepSettings.SamplingRateMHz);
					SettingsFile.WriteLine("SDR_PPM_Correction=" + gs.sdr_PPM_Correction.ToString());
					//dBm trim
					SettingsFile.WriteLine("");
					SettingsFile.WriteLine("InputTrim_dBm=" + gs.dBmInputTrim.ToString());
					SettingsFile.WriteLine("InputTrim_dBm_Enabled=" + gs.dBmInputTrimEnable.ToString());
					//dBm input offset
					SettingsFile.WriteLine("");
					SettingsFile.WriteLine("InputOffset_dBm=" + gs.dBmInputOffset.ToString());
					SettingsFile.WriteLine("InputOffset_dBm_Enabled=" + gs.dBmInputOffsetEnable.ToString());
					//Gain settings
					SettingsFile.WriteLine("");
					// Key strings differ from some field spellings, such as refrenceLeveldBm
					// written as ReferenceLevel_dBm, so a reader must match these keys and not the
					// field names.
					SettingsFile.WriteLine("ReferenceLevel_dBm=" + gs.refrenceLeveldBm.ToString());
					SettingsFile.WriteLine("ReferenceLevel_Idx=" + gs.refrenceLevelIdx.ToString());
					SettingsFile.WriteLine("Range_dBm=" + gs.rangeDbm.ToString());
					SettingsFile.WriteLine("Range_Idx=" + gs.rangeDbmIdx.ToString());
					SettingsFile.WriteLine("DisplayOffset_dBm=" + gs.displayOffsetDbm.ToString());
					SettingsFile.WriteLine("DisplayOffset_Idx=" + gs.displayOffsetDbmIdx.ToString());
					SettingsFile.WriteLine("DisplayOffset_Enable=" + gs.displayOffsetEnable.ToString());
					//CSV
					SettingsFile.WriteLine("");
					SettingsFile.WriteLine("CSV_FileName=" + gs.CSV_FileName);
					SettingsFile.WriteLine("CSV_FileNumber=" + gs.CSV_FileNumber);
					SettingsFile.WriteLine("CSV_UseScreenData=" + gs.CSV_ScreenOutputMode.ToString());
					SettingsFile.WriteLine("CSV_IncludeIndex=" + gs.CSV_IncludeIndex.ToString());
					SettingsFile.WriteLine("CSV_IncludeFrequency=" + gs.CSV_IncludeFrequency.ToString());
					SettingsFile.WriteLine("CSV_DelimType=" + gs.CSV_DelimType);
					SettingsFile.WriteLine("CSV_DelimOther=" + gs.CSV_DelimString);
					// Close flushes the buffered lines to disk; the Dispose after it has nothing
					// more to release.
					SettingsFile.Close();
					SettingsFile.Dispose();
				}
				return saveIniName;
			}

		}
		//########################################################
		public class SweepEventArgs : EventArgs
		{
			/// <summary>
			/// Carries one processed block from a sweep worker to its subscribers. RawBuff is the
			/// dBm array itself, not a copy, and BlockLen is its valid length. StartIdx and
			/// MagFactor pick the centred window to show: a 4096-point block with MagFactor 4 gives
			/// StartIdx 1536. The single-block worker sends MultiBlock false, TotalBlocks 1,
			/// CurrentBlockNum 1 and SweepComplete true.
			/// </summary>
			public double[] RawBuff { get; set; }
			public int BlockLen { get; set; }
			public double MagFactor { get; set; }
			public int StartIdx { get; set; }

			public bool MultiBlock { get; set; }
			public int TotalBlocks { get; set; }
			public int CurrentBlockNum { get; set; }
			public bool SweepComplete { get; set; }
			public SweepEventArgs(double[] rawbuff, int blockLen, bool multiBlock, int totalBlocks, int currentBlockNum, bool sweepComplete, double magFactor, int startIdx)
			{
				RawBuff = rawbuff;
				BlockLen = blockLen;
				MultiBlock = multiBlock;
				TotalBlocks = totalBlocks;
				CurrentBlockNum = currentBlockNum;
				SweepComplete = sweepComplete;
				MagFactor = magFactor;
				StartIdx = startIdx;
			}
		}
		//########################################################
		public class SweepSettings
		{
			/// <summary>
			/// Holds one sweep configuration. initSweepControl rewrites numBlocks and the start,
			/// stop and current frequencies in place, and in low-IF multi-block mode it also
			/// rewrites SamplingRateMHz and IF_450_FilterBandwidthMHz, so an object passed to
			/// startSweepControl is changed. SamplingRateMHz is given in MHz and feeds both
			/// rsp.fsMHz and the resolution bandwidth.
			/// </summary>
			public double SamplingRateMHz;
			//IQ decimation factor
			public RSPClass.mir_sdr_DecimationFactorT Decimation;
			//IF freq type
			public RSPClass.mir_sdr_If_kHzT IFfreq;
			//Normal IF lo and high pass filter bandwidth
			public RSPClass.mir_sdr_Bw_MHzT Filter_BandwidthMHz;
			//Extra IF lo and high pass filter bandwidth
			public RSPClass.mir_sdr_Bw_MHzT IF_450_FilterBandwidthMHz;
			//Calculated
			public double MagFactor;
			//IF selection
			public bool use_Low_IF;
			/// <summary>
			/// The IF flags are tested independently. When use_Low_IF is set and both use_IF_2048
			/// and use_IF_450 are true, the 450 kHz branch runs last, so its block count and
			/// sampling rate win.
			/// </summary>
			public bool use_IF_2048;
			public bool use_IF_450;
			public bool use_IF_Zero;
			//IF possibles
			public bool can_use_LowIF;
			public bool can_use_IF_2048;
			public bool can_use_IF_450;
			public bool can_use_IF_Zero;
			//Magfactors
			public double IF_2048_MagFactor;
			public double IF_450_600_MagFactor;
			public double IF_450_300_MagFactor;
			public double IF_450_200_MagFactor;
			public double IF_2048_SampRate;
			public double IF_450_600_SampRate;
			public double IF_450_300_SampRate;
			public double IF_450_200_SampRate;
			//Block control
			public bool multiBlockReqd;
			/// <summary>
			/// numBlocks is the number of tuning steps across the span. currentBlock is reset to 0
			/// at init, and the multi-block worker starts its timer whenever it finds currentBlock
			/// at 0.
			/// </summary>
			public int numBlocks;
			public int currentBlock;
			//Gain control
			public double refrenceLeveldBm;
			public int referenceLevelIdx;
			/// <summary>
			/// sweepNFFT is the FFT length: the number of bins processSpectrum fills, the range of
			/// the dBm correction loops, and the divisor in CalcResolutionBandwidth.
			/// </summary>
			public int sweepNFFT;
			//Freq Settings
			public double spanFreqMHz;
			public double centreFreqMHz;
			public double startFreqMHz;
			public double stopFreqMHz;
			public double currentFreqMHz;
			public int spanIdx;
		}
		//########################################################
		public partial class SweepControl
		{
			/// <summary>
			/// These fields take the array references held by TsweepBuff, TmultiblockSweepBuff,
			/// TiBuf and TqBuf, so every instance works on the same array objects as those fields.
			/// </summary>
			private double[] sweepBuff = TsweepBuff;
			private double[] multiblockSweepBuff = TmultiblockSweepBuff;
			private double[] iBuf = TiBuf;
			private double[] qBuf = TqBuf;
			private int BigBlkSize;
			//Buffer settings
			public bool takeFFTdataSnapshot;
			public int BufSize;
			//Sweep settings
			private volatile bool multiBlock;
			private volatile bool singleBlock;
			/// <summary>
			/// Sweep_initialised is written under mSweepLock. A worker that reads it as false at
			/// the top of its loop returns at once.
			/// </summary>
			public volatile bool Sweep_initialised;
			public volatile bool Sdr_initialised;
			//Magnitude factor
			private double magFactor;
			public int displayWidth;
			public int mMAX_FFT;
			//Input trim dBm
			public double dBmInputTrim;
			public bool dBmInputTrimEnabled;
			public double InputOffsetDBm;
			public bool InputOffsetDBmEnabled;

			public double currentGainReduction;
			public double spectrumResolution;

			/// <summary>
			/// Handshake with the data source. Setting this flag to true marks a block as ready.
			/// Each worker polls it every 5 ms under mBlockDataReadyLock, clears it, and processes
			/// exactly one block before clearing rsp.pauseStreaming.
			/// </summary>
			public volatile bool mBlockDataReadyFlag;

			/// <summary>
			/// The CanRun flags keep a worker looping and are cleared under sweepThreadCanRunLock
			/// by stopSweepControl. A worker sets its IsRunning flag on entry and clears it when it
			/// leaves its loop, but not when it returns early because Sweep_initialised is false.
			/// </summary>
			private volatile bool singleSweepThreadCanRun;
			private volatile bool singleSweepThreadIsRunning;
			private volatile bool multiSweepThreadCanRun;
			private volatile bool multiSweepThreadIsRunning;
			private volatile bool blockFurtherData;
			/// <summary>
			/// These lock objects are static yet are created anew in every constructor, so all
			/// instances share whichever objects the most recent constructor made.
			/// </summary>
			private static volatile object mBlockDataReadyLock;
			private static volatile object mSweepLock;
			private static volatile object sweepThreadCanRunLock;
			private static volatile object sweepThreadIsRunningLock;


			public bool mainInitialised;
			public bool useDummyData;

			/// <summary>
			/// Counts the receiver retunes made by the multi-block worker since the last init.
			/// </summary>
			private int numFreqSets;

			//Classes
			RSPClass rsp;
			ProcessSpectrum processSpectrum;
			public SweepSettings currentSettings;
			TrackingGenerator trackingGen;

			private Stopwatch ticktimer = new Stopwatch();
			private Stopwatch delayTimer = new Stopwatch();

			//Block spacing
			private double blkBandwidth;
			/// <summary>
			/// Both are used only in zero-IF multi-block mode. blkBandwidth is the span in MHz
			/// covered per block, chosen from the sampling rate. offsetFromDC is set to 0.1 MHz and
			/// places the first tuning point that far below startFreqMHz.
			/// </summary>
			private double offsetFromDC;
			//Timing
			private long elapsedMs;
			public long sweepTime;

			/// <summary>
			/// Held around each sdr_setRxFreqMHz call the workers make; it is public, so other code
			/// that takes it cannot run during a retune.
			/// </summary>
			public object freqChangeLock = new object();

			//Threads
			public static Thread SweepProcessThread;
			//event handling
			public delegate void SweepStartEventHandler(object source, SweepEventArgs e);
			public event SweepStartEventHandler sweepStartEvent;

			/// <summary>
			/// The single-block worker raises this event on its own thread, not the UI thread, so a
			/// handler that touches form controls must marshal to the UI thread.
			/// </summary>
			public delegate void SweepEndEventHandler(SweepEventArgs e);
			public event SweepEndEventHandler sweepEndEvent;
			public bool sweepEndedFlag;
			public frmMain frm;
			/// <summary>
			/// Stores the shared objects and leaves every run flag false. No thread starts until
			/// initSweepControl runs. BufSize mirrors rsp.streamBuffSize and is read again on each
			/// init.
			/// </summary>
			public SweepControl(RSPClass rspPtr, ProcessSpectrum specprocPtr, SweepSettings sweepSettingsPtr, TrackingGenerator trkGenPtr, frmMain parentfrm)
			{
				frm = parentfrm;
				rsp = rspPtr;
				processSpectrum = specprocPtr;
				currentSettings = sweepSettingsPtr;	//Settings used for sweep
				trackingGen = trkGenPtr;

				mBlockDataReadyLock = new object();
				mSweepLock = new object();
				sweepThreadCanRunLock = new object();
				sweepThreadIsRunningLock = new object();


				singleSweepThreadIsRunning = false;
				singleSweepThreadCanRun = false;
				multiSweepThreadCanRun = false;
				multiSweepThreadIsRunning = false;
				Sweep_initialised = false;
				BufSize = rsp.streamBuffSize;

			}
			/// <summary>
			/// Replaces currentSettings even when the start fails, so a worker that is already
			/// running reads the new object from then on. Both mainInitialised and rsp.initialised
			/// must be true. Otherwise nothing is reinitialised and false is returned, and any
			/// earlier worker keeps running.
			/// </summary>
			public bool startSweepControl(SweepSettings newSettings)
			{
				bool success = true;
				currentSettings = newSettings;

				if (DebugVersion) Console.WriteLine("");
				if (DebugVersion) Console.WriteLine("Sweep start: External start request");

				if (mainInitialised == false)
				{
					if (DebugVersion) Console.WriteLine("Sweep start: MAIN not initialised - could not start");
					success = false;
				}


				if (rsp.initialised == false)
				{
					if (DebugVersion) Console.WriteLine("Sweep start: RSP not initialised - could not start");
					success = false;
				}

				if (success == true)
				{
					initSweepControl();
				}

				return success;
			}

			/// <summary>
			/// Clears both CanRun flags under their lock, which a waiting worker notices within
			/// about 5 ms before leaving its loop. This method does not wait for the thread to end.
			/// It then marks the sweep uninitialised.
			/// </summary>
			public void stopSweepControl()
			{
				if (DebugVersion) Console.WriteLine("");

				if (DebugVersion) Console.WriteLine("Sweep stop: Stop request");

				if (DebugVersion) Console.WriteLine("Sweep stop: Thread is running - waiting for thread close");

				lock (sweepThreadCanRunLock)
				{
					this.singleSweepThreadCanRun = false;
					this.multiSweepThreadCanRun = false;
				}

				if (DebugVersion) Console.WriteLine("Sweep stop: Thread now closed");


				lock (mSweepLock)
				{
					Sweep_initialised = false;
				}
			}

			public void initSweepControl()
			{
				if (DebugVersion) Console.WriteLine("Sweep init: Initialising...");

				//Ensure threads stopped first
				singleSweepThreadCanRun = false;
				multiSweepThreadCanRun = false;
				// Wait for the previous sweep thread to exit, so it cannot run beside the new one.
				if (SweepProcessThread != null) SweepProcessThread.Join();
				// Stays false while the settings are recomputed below and is set to true only
				// afterwards, under mSweepLock.
				Sweep_initialised = false;
				//Size of buffers
				BufSize = rsp.streamBuffSize;
				//Calc RF freq and block size
				if (currentSettings.multiBlockReqd == false)
				{   //Single block
					singleBlock = true;
					multiBlock = false;

					// Single block: the receiver sits at the centre frequency. For example, centre
					// 100 MHz with span 2 gives start 99, stop 101 and a tuning of 100.
					currentSettings.numBlocks = 1;
					currentSettings.startFreqMHz = currentSettings.centreFreqMHz - currentSettings.spanFreqMHz / 2.0;
					currentSettings.stopFreqMHz = currentSettings.centreFreqMHz + currentSettings.spanFreqMHz / 2.0;
					currentSettings.currentFreqMHz = currentSettings.centreFreqMHz;
					if (DebugVersion) Console.WriteLine("Sweep init: Set start RF :" + currentSettings.currentFreqMHz.ToString());
				}

				//Calculations for multi block
				if (currentSettings.multiBlockReqd == true)
				{
					BigBlkSize = rsp.streamBuffSize;

					singleBlock = false;
					multiBlock = true;
					currentSettings.currentBlock = 0;
					// With the 2.048 MHz IF each block covers 1 MHz, so a 10 MHz span gives 10
					// blocks at 8.192 MHz sampling. With the 450 kHz IF it gives 20 blocks at 2
					// MHz sampling with the 600 kHz filter. The int cast truncates the span, so
					// 10.7 MHz also gives 10 or 20 blocks.
					if (currentSettings.use_Low_IF == true)
					{
						//2.048 MHz iF
						if (currentSettings.use_IF_2048 == true)
						{
							//blocks are not equal for +-500kHz at each end ie smaller by 0.5MHz overall
							currentSettings.numBlocks = (int)(currentSettings.spanFreqMHz);
							currentSettings.SamplingRateMHz = 8.192;
						}
						//450kHz IF
						if (currentSettings.use_IF_450 == true)
						{
							//blocks are not equal for +-125kHz at each end ie smaller by 0.25MHz overall
							currentSettings.numBlocks = (int)(currentSettings.spanFreqMHz) * 2;
							currentSettings.SamplingRateMHz = 2;
							currentSettings.IF_450_FilterBandwidthMHz = RSPClass.mir_sdr_Bw_MHzT.mir_sdr_BW_0_600;
						}
					}
					//DC IF
					if (currentSettings.use_IF_Zero == true)
					{
						// Block width follows the sampling rate: 6 MHz gives 2 MHz blocks, 8 gives
						// 3, and 10 gives 3.5. The count rounds up, so a span of 10 at 8 MHz gives
						// ceil(3.33) = 4 blocks. Any other rate leaves numBlocks and blkBandwidth
						// as they were.
						offsetFromDC = 0.1;
						if (currentSettings.SamplingRateMHz == 6)
						{
							blkBandwidth = 2.0;
							currentSettings.numBlocks = (int)Math.Ceiling(currentSettings.spanFreqMHz / blkBandwidth);
						}
						if (currentSettings.SamplingRateMHz == 8)
						{
							blkBandwidth = 3.0;
							currentSettings.numBlocks = (int)Math.Ceiling(currentSettings.spanFreqMHz / blkBandwidth);
						}
						if (currentSettings.SamplingRateMHz == 10)
						{
							blkBandwidth = (3.5);
							currentSettings.numBlocks = (int)Math.Ceiling(currentSettings.spanFreqMHz / blkBandwidth);
						}
					}

					currentSettings.startFreqMHz = currentSettings.centreFreqMHz - currentSettings.spanFreqMHz / 2.0;
					currentSettings.stopFreqMHz = currentSettings.centreFreqMHz + currentSettings.spanFreqMHz / 2.0;

					//RF Centre frequency
					if (currentSettings.use_Low_IF == true)
					{
						if (currentSettings.use_IF_2048 == true)
						{
							currentSettings.currentFreqMHz = currentSettings.startFreqMHz + 0.5;
						}
						if (currentSettings.use_IF_450 == true)
						{
							currentSettings.currentFreqMHz = currentSettings.startFreqMHz + 0.25;
						}
					}
					if (currentSettings.use_IF_Zero == true)
					{
						currentSettings.currentFreqMHz = currentSettings.startFreqMHz - offsetFromDC;
					}
					if (DebugVersion) Console.WriteLine("Sweep init: Set start RF :" + currentSettings.currentFreqMHz.ToString());
				}
				// Computed after the sampling rate may have been replaced above, so the result
				// reflects the rate actually used.
				spectrumResolution = CalcResolutionBandwidth();

				if ((DebugVersion) || (DebugNoiseChange))
				{
					Console.WriteLine("Sweep init: New settings");
					Console.WriteLine(" ");
					Console.WriteLine("  IF Freq         = " + currentSettings.IFfreq.ToString());
					Console.WriteLine("  Filter BWidth   = " + currentSettings.Filter_BandwidthMHz);
					Console.WriteLine("  IF 450 BWidth   = " + currentSettings.IF_450_FilterBandwidthMHz);
					Console.WriteLine("  Sampling rate   = " + currentSettings.SamplingRateMHz.ToString());
					Console.WriteLine("  Ref Idx         = " + frm.currentUserSettings.refrenceLevelIdx.ToString());
					Console.WriteLine("  Ref level - usr = " + frm.currentUserSettings.refrenceLeveldBm.ToString());
					Console.WriteLine("  Ref level - rsp = " + rsp.m_referenceLevel.ToString());
					Console.WriteLine("");
					Console.WriteLine("Sweep init: Sweep params initialised");
					Console.WriteLine("");
				}

				numFreqSets = 0;

				lock (mSweepLock)
				{
					Sweep_initialised = true;
				}

				// Sweep_initialised is already true here, so this return leaves the sweep marked
				// initialised while no thread is running and the receiver is untouched.
				if ((Sdr_initialised == false) || (rsp.initialised == false))
				{
					//No rsp to get data from
					if (DebugVersion) Console.WriteLine("Sweep init: SDR or RSP not initialised - Thread will not be started");
					return;
				}

				// Gains are reapplied after the frequency is set, the same order the workers use
				// after each retune.
				rsp.fsMHz = currentSettings.SamplingRateMHz;
				rsp.sdr_setRxFreqMHz(currentSettings.currentFreqMHz);
				rsp.sdr_SetReferenceLevelGains(rsp.m_referenceLevel, false);
				rsp.sdrPlay.UpdateParameters();
				rsp.bwType = currentSettings.Filter_BandwidthMHz;
				rsp.IFtype = currentSettings.IFfreq;
				//Start thread

				if (singleBlock == true)
				{
					singleSweepThreadCanRun = true;
					multiSweepThreadCanRun = false;
					SweepProcessThread = new Thread(singleBlockSweepThread);

				}

				if (multiBlock == true)
				{
					singleSweepThreadCanRun = false;
					multiSweepThreadCanRun = true;
					SweepProcessThread = new Thread(multiBlockSweepThread);

				}

				// As a background thread it does not keep the process alive once the form's
				// foreground threads end.
				SweepProcessThread.IsBackground = true;
				SweepProcessThread.Priority = ThreadPriority.Normal;
				SweepProcessThread.Start();

				if (DebugVersion) Console.WriteLine("");
				if (DebugVersion) Console.WriteLine("Sweep init: ### Sweep thread running ###");
				if (DebugVersion) Console.WriteLine("");
			}
			public double CalcResolutionBandwidth()
			{
				// Decimation stays 1 for zero IF, and also for the 450 kHz IF with a filter other
				// than 200, 300 or 600 kHz. For example, 2 MHz sampling with the 600 kHz filter
				// and sweepNFFT 1024 gives 2e6 / 2 / 1024 = 976.5625 Hz.
				double decimationFactor = 1;
				if (currentSettings.use_Low_IF == true)
				{
					if (currentSettings.use_IF_2048 == true)
					{
						//IF 2,048MHz
						decimationFactor = 4;
					}
					//450kHz IF 
					if (currentSettings.use_IF_450 == true)
					{
						//IF 450kHz
						if (currentSettings.IF_450_FilterBandwidthMHz == RSPClass.mir_sdr_Bw_MHzT.mir_sdr_BW_0_200)
						{
							//0.2MHz
							decimationFactor = 4;
						}
						else if (currentSettings.IF_450_FilterBandwidthMHz == RSPClass.mir_sdr_Bw_MHzT.mir_sdr_BW_0_300)
						{
							//0.3MHz
							decimationFactor = 4;
						}
						else if (currentSettings.IF_450_FilterBandwidthMHz == RSPClass.mir_sdr_Bw_MHzT.mir_sdr_BW_0_600)
						{
							// 0.6MHz
							decimationFactor = 2;
						}
					}
				}

				// RBW = sample rate / decimationFactor / FFT length. For example, at 8.192 MHz with
				// decimationFactor 4 and sweepNFFT 4096, that is 8.192e6 / 4 / 4096 = 500 Hz. A
				// sweepNFFT of 0 divides by zero and gives infinity.
				return ((currentSettings.SamplingRateMHz * 1.0E6) / decimationFactor / currentSettings.sweepNFFT);
			}

			/// <summary>
			/// Each pass waits for a ready block, computes its spectrum, corrects it to dBm, raises
			/// sweepEndEvent with the whole block and resumes streaming. It loops until
			/// singleSweepThreadCanRun is cleared.
			/// </summary>
			public void singleBlockSweepThread()
			{
				bool ThreadCanRun = true;

				singleSweepThreadIsRunning = true;

				while (ThreadCanRun == true)
				{
					bool localSweepThreadCanRun;
					bool localSweep_initialised;

					//Thread closed but maybe restarted - check
					lock (sweepThreadCanRunLock)
					{
						localSweepThreadCanRun = this.singleSweepThreadCanRun;
					}

					// The continue ends the outer loop because ThreadCanRun is now false, so the
					// IsRunning flag is cleared after it.
					if (localSweepThreadCanRun == false)
					{//close
						ThreadCanRun = false;
						continue;
					}

					lock (mSweepLock)
					{
						localSweep_initialised = this.Sweep_initialised;
					}
					// An early return here skips the singleSweepThreadIsRunning reset at the end
					// of the method.
					if (localSweep_initialised == false) return;
					//Hold if init changing
					localSweep_initialised = false;
					// This is a busy-wait with no sleep. It spins while Sweep_initialised is
					// false and the thread may run, but the check just above already returned
					// in that case unless a stop came in between.
					while ((localSweep_initialised == false) && (singleSweepThreadCanRun == true))
					{
						lock (mSweepLock)
						{
							localSweep_initialised = this.Sweep_initialised;
						}
					}

					// The break leaves with the flag already cleared under the lock, so each ready
					// block is taken once. If a stop arrives, the loop ends without data and the
					// check below skips processing.
					while (singleSweepThreadCanRun == true)
					{
						lock (mBlockDataReadyLock)
						{
							if (mBlockDataReadyFlag == true)
							{
								//data ready - stop iq arrival
								mBlockDataReadyFlag = false;
								break;
							}
						}

						Thread.Sleep(5);
					};

					if (singleSweepThreadCanRun == true)
					{

						if (DebugVersion) Console.WriteLine("Sweep thread single: Data ready for: " + currentSettings.centreFreqMHz.ToString());

						//Set RF freq in RSP
						if (rsp.rfMHz != currentSettings.centreFreqMHz)
						{
							lock (freqChangeLock)
							{
								rsp.sdr_setRxFreqMHz(currentSettings.centreFreqMHz);
							}
							lock (rsp.sdr_gainChangeLock)
							{
								rsp.sdr_SetReferenceLevelGains(rsp.m_referenceLevel, false);
							}
						}

						//Calc Power
						lock (rsp.streamBuffLock)
						{
							processSpectrum.processSpectrum(iBuf, qBuf, sweepBuff, currentSettings.sweepNFFT);
						}
						//Gain control
						rsp.sdr_getCurrentGainReduction();
						//Display dBm and Clock spurs
						for (int ip = 0; ip < currentSettings.sweepNFFT; ip++)
						{
							//Trim dBm to system gain settings
							sweepBuff[ip] -= rsp.m_gRdBsystem;
							//Trim dBm with user trim-up (could be electrical offset in hardware)
							if (dBmInputTrimEnabled == true) sweepBuff[ip] += dBmInputTrim;
							if (InputOffsetDBmEnabled == true) sweepBuff[ip] += InputOffsetDBm;
						}
						//Clock spurs
						if (frm.chkEnableClockSpurReduction.Checked == true) removeClockSpurs(sweepBuff, currentSettings.sweepNFFT);

						// The window spans sweepNFFT / MagFactor bins around the middle bin. For
						// example, 4096 bins with MagFactor 4 give magLen 1024 and magStart 2048 -
						// 512 = 1536, covering bins 1536 to 2559, while MagFactor 1 gives the
						// whole block from 0.
						int magLen = 0;
						int magStart = 0;
						magFactor = currentSettings.MagFactor;
						int ic = currentSettings.sweepNFFT / 2;

						magLen = (int)(currentSettings.sweepNFFT / magFactor);
						magStart = ic - magLen / 2;

						sweepEndedFlag = true;
						//Data complete
						SweepEventArgs sweepData = new SweepEventArgs(sweepBuff, currentSettings.sweepNFFT, false, 1, 1, sweepEndedFlag, magFactor, magStart);
						//Tell main to collect and place sweep
						if (sweepEndEvent != null) sweepEndEvent(sweepData);
						sweepEndedFlag = false;
						blockFurtherData = false;
						if (DebugVersion) Console.WriteLine("Sweep thread single: Data unlocked");
						// Clearing the pause only after the handler returns means streaming
						// resumes once this block has been fully delivered.
						rsp.pauseStreaming = false;
					}

				}

				singleSweepThreadIsRunning = false;
				if (DebugVersion) Console.WriteLine("Sweep thread: Single Block: Exiting thread");
			}
			/// <summary>
			/// Each block gets the same wait, FFT and dBm correction as in the single-block worker.
			/// It is then passed to multiBlockSweep_NonZeroIF or multiBlockSweep_ZeroIF by
			/// use_Low_IF, and the receiver is retuned to currentFreqMHz as it stands after that
			/// call. This worker raises no event itself.
			/// </summary>
			public void multiBlockSweepThread()
			{
				bool ThreadCanRun = true;
				bool localSweepThreadCanRun;
				bool localSweep_initialised;

				multiSweepThreadIsRunning = true;

				while (ThreadCanRun == true)
				{
					//Thread closed but maybe restarted - check
					lock (sweepThreadCanRunLock)
					{
						localSweepThreadCanRun = multiSweepThreadCanRun;
					}

					if (localSweepThreadCanRun == false)
					{//close
						ThreadCanRun = false;
						continue;
					}

					lock (mSweepLock)
					{
						localSweep_initialised = this.Sweep_initialised;
					}

					if (localSweep_initialised == false) return;
					//Hold if init changing
					localSweep_initialised = false;
					while ((localSweep_initialised == false) && (multiSweepThreadCanRun == true))
					{
						lock (mSweepLock)
						{
							localSweep_initialised = this.Sweep_initialised;
						}
					}

					//Wait for RF to change
					while (multiSweepThreadCanRun == true)
					{
						lock (mBlockDataReadyLock)
						{
							if (mBlockDataReadyFlag == true)
							{
								//data ready - stop iq arrival
								mBlockDataReadyFlag = false;
								break;
							}
						}

						Thread.Sleep(5);
					};

					if (multiSweepThreadCanRun == true)
					{
						// The timer is started whenever currentBlock is 0, which marks the first
						// block of the span.
						if (currentSettings.currentBlock == 0) measureTime(true);
						lock (rsp.streamBuffLock)
						{
							processSpectrum.processSpectrum(iBuf, qBuf, sweepBuff, currentSettings.sweepNFFT);
						}
						//Gain control
						rsp.sdr_getCurrentGainReduction();
						//Display dBm and Clock spurs
						for (int ip = 0; ip < currentSettings.sweepNFFT; ip++)
						{
							sweepBuff[ip] -= rsp.m_gRdBsystem;
							if (dBmInputTrimEnabled == true) sweepBuff[ip] += dBmInputTrim;
							if (InputOffsetDBmEnabled == true) sweepBuff[ip] += InputOffsetDBm;
						}

						if (frm.chkEnableClockSpurReduction.Checked == true) removeClockSpurs(sweepBuff, currentSettings.sweepNFFT);


						if (DebugVersion) Console.WriteLine("Sweep thread multi: Current block " + currentSettings.currentBlock.ToString() + " Data ready for: " + currentSettings.currentFreqMHz.ToString());

						if (currentSettings.use_Low_IF == true)
						{
							multiBlockSweep_NonZeroIF();
							if (DebugVersion) Console.WriteLine("Sweep thread multi NZIF: Data processed");
						}
						else
						{
							multiBlockSweep_ZeroIF();
							if (DebugVersion) Console.WriteLine("Sweep thread multi ZIF: Data processed");
						}
						//Set freq etc
						lock (freqChangeLock)
						{
							rsp.sdr_setRxFreqMHz(currentSettings.currentFreqMHz);
						}
						lock (rsp.sdr_gainChangeLock)
						{
							rsp.sdr_SetReferenceLevelGains(rsp.m_referenceLevel, false);
						}

						if (DebugVersion) Console.WriteLine("Sweep thread multi: Freq set time: " + ticktimer.ElapsedMilliseconds.ToString());


						numFreqSets++;
						blockFurtherData = false;
						if (DebugVersion) Console.WriteLine("Sweep thread multi: Data unlocked");

						// Resuming streaming last means the next ready block is gathered at the
						// newly tuned frequency.
						rsp.pauseStreaming = false;
					}
				}

				multiSweepThreadIsRunning = false;
				if (DebugVersion) Console.WriteLine("Sweep thread multi: Exiting thread");
			}



		}

	}
}
