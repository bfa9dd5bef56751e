/*
 * Runs the main window's working life: building default settings, listing and choosing receiver
 * devices, starting and stopping a sweep, refreshing status controls on a timer, laying out the
 * spectrum and waterfall panels, and loading, saving and editing settings. State lives in
 * currentUserSettings and sweepSettings. The load and options paths copy it into the display
 * panel, the tracking generator and the form's controls, and the close and save paths write it to
 * an ini file through SettingsFileControl. A device is chosen through the combo box handler before
 * startAll streams, and stopAll runs before the device is released on close. Many handlers do
 * nothing until appInitialised is set, so events raised while the form is being built are ignored.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO.Ports;
using System.Text; // For string builder
using Microsoft.Win32;
using Spectrum;
using SDRplayNameSpace;

namespace Spectrum
{
    public partial class frmMain : Form
    {
        // Make a suitable default user settings structure
        public void makeDefaultUserSettings(ref GlobalUserSettings defSettings)
        {
            // Overwrites the listed fields of the caller's structure in place. Fields not assigned
            // here, such as UseDefaultSettingsAtStartup, keep whatever value they already had.
            defSettings.UserFileName                   = "CurrentSettings.ini";
            defSettings.ScreenshotNumber               = 1;
            defSettings.ScreenShotFileName             = "ScreenShot";
            defSettings.USAspelling                    = false;

            // Colours are kept as packed ARGB integers; applyAllSettings and OptionsApply turn
            // them back into Color values with Color.FromArgb.
            defSettings.Trace_M_Colour                 = Color.White.ToArgb();
            defSettings.Trace_1_Colour                 = Color.Yellow.ToArgb();
            defSettings.Trace_2_Colour                 = Color.Cyan.ToArgb();
            defSettings.Trace_3_Colour                 = Color.Lime.ToArgb();
            defSettings.Trace_4_Colour                 = Color.Magenta.ToArgb();
            defSettings.Marker_A_Colour                = Color.White.ToArgb();
            defSettings.Marker_B_Colour                = Color.White.ToArgb();
            defSettings.Marker_C_Colour                = Color.White.ToArgb();
            defSettings.Marker_D_Colour                = Color.White.ToArgb();
            defSettings.Marker_F_Colour                = Color.Cyan.ToArgb();
            // Color.FromArgb with three components gives a fully opaque colour, so this value
            // carries alpha 255 like the named colours around it.
            defSettings.Peak_Marker_Colour             = Color.FromArgb(0x00, 0xFF, 0x40).ToArgb();
            defSettings.Graticule_Colour               = Color.White.ToArgb();
            defSettings.Screen_Colour                  = Color.Black.ToArgb();

            defSettings.sdr_PPM_Correction             = 0.0;

            defSettings.dBmInputTrim                   = 0.00;           // Trims the baseline up to 20 dB
            defSettings.dBmInputTrimEnable             = false;

            defSettings.dBmInputOffset                 = 0.00;            // Added to the signal being measured to covert dBfs to dBm
            defSettings.dBmInputOffsetEnable           = false;

            defSettings.displayOffsetDbm = 0.0;             // displayOffset_idx is the index into the display offsets array, displayOffsetDbm is it's value in dBm, displayOffsetEnable actiates or de-activates the feature
            defSettings.displayOffsetDbmIdx = 5;
            defSettings.displayOffsetEnable = false;

            defSettings.refrenceLeveldBm               = -60.0;            // User options for reference level
            defSettings.refrenceLevelIdx               = 8;

            defSettings.rangeDbm                       = 100;              // User options for dB span
            defSettings.rangeDbmIdx                    = 6;

            // btnLoadSettings copies these pin numbers into trackingGen, and OptionsApply sends
            // them out as clockpin=, datapin= and similar commands.
            defSettings.DDStype                        = 1;  // DDS options for module type
            defSettings.DDSresetPin                    = 10;
            defSettings.DDSdataPin                     = 11;
            defSettings.DDSupdatePin                   = 9;
            defSettings.DDSclockPin                    = 13;
            defSettings.DDSsyncOutPin                  = 8;

            // btnLoadSettings copies these four IF flags onto sweepSettings unchanged.
            defSettings.use_Low_IF                     = true;            // default is the IF 0.450 LO
            defSettings.use_IF_2048                    = true;
            defSettings.use_IF_450                     = false;
            defSettings.use_IF_Zero                    = false;

            defSettings.samplingRateMHz                = 8.192;         // It is defined in sample / second terms ( 1 MHz )

            defSettings.spanFreqMHz                    = 1.0;
            defSettings.centreFreqMHz                  = 10.0;
            // With the defaults above, centre 10.0 and span 1.0 give a start of 9.5 and a stop of
            // 10.5 MHz.
            defSettings.startFreqMHz = defSettings.centreFreqMHz - defSettings.spanFreqMHz / 2.0;
            defSettings.stopFreqMHz = defSettings.centreFreqMHz + defSettings.spanFreqMHz / 2.0;
            // On load spanIdx indexes both spanSettingsArray and spanButtons, so it must stay
            // inside both arrays or the load throws.
            defSettings.spanIdx                        = 9;

            defSettings.CSV_FileName                   = "DataDump";
            defSettings.CSV_FileNumber                 = 1;
            defSettings.CSV_ScreenOutputMode           = true;
            defSettings.CSV_IncludeFrequency           = true;
            defSettings.CSV_IncludeIndex               = false;
            defSettings.CSV_DelimType                  = 1;
            defSettings.CSV_DelimString                = "";            // User setable delimiter
        }

        /*** 
         *** frmMain_FormClosing
         ***/
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Shutdown runs in a set order: sweeping and streaming stop, the comms port closes,
            // the device is released, settings are saved, and the API is detached last, after
            // everything else that touches the device.
            if (DebugVersion) Console.WriteLine("\n\nCalling stop_all");
            stopAll();

            closeCommsPort();

            if (DebugVersion) Console.WriteLine("Releasing active RSP device");
            rsp.sdrPlay.ReleaseDevice();

            // engage the exit procedures here (SDR application, close file etc.)
            if (DebugVersion) Console.WriteLine("Saving current settings");
            // The fixed name CurrentSettings.ini is passed here whatever UserFileName holds, so
            // the state at exit goes to that same file each time.
            SettingsFileControl.saveSettings(ref currentUserSettings, ref sweepSettings, "CurrentSettings.ini");

            if (DebugVersion){
                Console.WriteLine("Application can close");
                Console.WriteLine("Press any key to continue...");
                // When DebugVersion is set, closing waits here, polling the console every 50 ms,
                // until a key is pressed.
                while (!Console.KeyAvailable)
                    System.Threading.Thread.Sleep(50);
                Console.WriteLine("Bye...");
                System.Threading.Thread.Sleep(250);
            }
            // Detaching comes after ReleaseDevice and the settings save, so no device call follows
            // it in this handler.
            rsp.sdrPlay.APIDetach();
        }

        /*** 
         *** getRSPdevices
         ***/
        public int getRSPdevices()
        {
            // sdr_getDevices fills RSPcurrentDevices.deviceList and returns the count used as the
            // loop bound below. Each entry i becomes combo item i in list order.
            // cmbAvailableRSPlist_SelectedIndexChanged relies on this when it uses SelectedIndex
            // as a device index.
            int retVal = 0;

            retVal = rsp.sdr_getDevices(ref RSPcurrentDevices.deviceList);

            // Add information to the RSP device selector combo box 
            // And update the device list indexes
            if (retVal == 0)
            {
                // With no devices a single None entry is shown, so the combo box has something to
                // select.
                cmbAvailableRSPlist.Items.Add("None");
                // Setting SelectedIndex can raise SelectedIndexChanged; that handler returns at
                // once while appInitialised is false.
                cmbAvailableRSPlist.SelectedIndex = 0;
            }
            // If there are rsp devices are available then list them.
            if (BlacklistCheckEnable)
            {
                // Every device's serial number is compared with each Blacklist entry. The first
                // match shows a modal frmFirmwareError dialogue and then ends the process with
                // exit code 1, so no later device is named or listed.
                if (retVal != 0)
                {
                    for (int devIdx = 0; devIdx < retVal; devIdx++)
                    {
                        foreach (var item in Blacklist)
                        {
                            if (item == RSPcurrentDevices.deviceList[devIdx].strSerialNumber)
                            {
                                frmFirmwareError blackListDialog = new frmFirmwareError(RSPcurrentDevices.deviceList[devIdx].hardwareVersion, RSPcurrentDevices.deviceList[devIdx].strSerialNumber);
                                blackListDialog.ShowDialog();
                                System.Environment.Exit(1);
                            }
                        }
                    }
                }
            }

            if (retVal != 0)
            {
                int rspDevType;
                for (int i = 0; i < retVal; ++i)
                {
                    // hardwareVersion is matched against mir_sdr_DeviceType_t values. A value that
                    // matches none of the cases leaves deviceName as it was.
                    rspDevType = RSPcurrentDevices.deviceList[i].hardwareVersion;
                    switch (rspDevType)
                    {
                        case (int)RSPClass.mir_sdr_DeviceType_t.RSPnone:
                            RSPcurrentDevices.deviceList[i].deviceName = "Uninit";
                            break;
                        case (int)RSPClass.mir_sdr_DeviceType_t.RSP1:
                            RSPcurrentDevices.deviceList[i].deviceName = "RSP1";
                            break;
                        case (int)RSPClass.mir_sdr_DeviceType_t.RSP2:
                            RSPcurrentDevices.deviceList[i].deviceName = "RSP2";
                            break;
                        case (int)RSPClass.mir_sdr_DeviceType_t.RSPduo:
                            RSPcurrentDevices.deviceList[i].deviceName = "RSPduo";
                            break;
                        case (int)RSPClass.mir_sdr_DeviceType_t.RSPdx:
                            RSPcurrentDevices.deviceList[i].deviceName = "RSPdx";
                            break;
                        case (int)RSPClass.mir_sdr_DeviceType_t.RSP1A:
                            RSPcurrentDevices.deviceList[i].deviceName = "RSP1A";
                            break;
                    }

                    // A deviceAvailable of 1 lists the device plainly, and any other value adds "
                    // U". RSP1 entries carry no serial number. For example, an unavailable RSP2
                    // with serial 123 shows as "RSP2 U - 123", and an available RSP1 shows as
                    // "RSP1".
                    if (RSPcurrentDevices.deviceList[i].deviceAvailable == 1)
                    {
                        if (RSPcurrentDevices.deviceList[i].deviceName == "RSP1")
                        {
                            this.cmbAvailableRSPlist.Items.Add(RSPcurrentDevices.deviceList[i].deviceName);
                        }
                        else
                        {
                            this.cmbAvailableRSPlist.Items.Add(RSPcurrentDevices.deviceList[i].deviceName + " - " + RSPcurrentDevices.deviceList[i].strSerialNumber);
                        }
                    }
                    else
                    {
                        if (RSPcurrentDevices.deviceList[i].deviceName == "RSP1")
                        {
                            this.cmbAvailableRSPlist.Items.Add(RSPcurrentDevices.deviceList[i].deviceName + " U");
                        }
                        else
                        {
                            this.cmbAvailableRSPlist.Items.Add(RSPcurrentDevices.deviceList[i].deviceName + " U - " + RSPcurrentDevices.deviceList[i].strSerialNumber);
                        }
                    }
                }

                // activate the first one
                this.cmbAvailableRSPlist.SelectedIndex = 0;
            }
            // The count is returned even when the process has not exited, so a caller can tell
            // that zero means only the None entry was added.
            return retVal;
        }

        /*** 
         *** cmbAvailableRSPlist_SelectedIndexChanged
         ***/
        private void cmbAvailableRSPlist_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Do not activate until the system is initialized.
            if (!appInitialised)
                return;

            // The device is uninitialised and the list re-read first, so the chosen index is
            // applied to a freshly filled deviceList. Select, read parameters and initialise run
            // in that order, and the antenna and tuner choices below are made only after
            // InitaliseDevice.
            int rspIdx = 0;

            // Get the selected index, this should be the same as the RSP index.
            rspIdx = cmbAvailableRSPlist.SelectedIndex;
            rsp.sdrPlay.UninitaliseDevice();
            rsp.sdr_getDevices(ref RSPcurrentDevices.deviceList);

            // The combo index is used directly as the device index, matching the
            // one-item-per-device order built by getRSPdevices.
            rsp.sdrPlay.RSP_ChosenDeviceIdx = rspIdx;
            rsp.sdrPlay.SelectDevice();

            rsp.sdrPlay.GetDeviceParameters();
            // RSPdeviceSet is raised before initialisation, as soon as parameters have been read
            // for the chosen device.
            RSPdeviceSet = true;

            RSPselectedDeviceName = RSPcurrentDevices.deviceList[rspIdx].deviceName;
            // hardwareVersion is cast back to the enum here, and this value drives each per-type
            // branch below and the antenna panel choice.
            rsp.sdr_RSPdeviceType = (RSPClass.mir_sdr_DeviceType_t)RSPcurrentDevices.deviceList[rspIdx].hardwareVersion;

            rsp.sdrPlay.InitaliseDevice();

            // RSPdx gets antenna 0, while RSP2 and RSPduo get antenna 1. Other types get no
            // sdr_selectAntenna call in this handler.
            if (rsp.sdr_RSPdeviceType == RSPClass.mir_sdr_DeviceType_t.RSPdx)
            {
                rsp.sdr_selectAntenna(0);
            }

            if (rsp.sdr_RSPdeviceType == RSPClass.mir_sdr_DeviceType_t.RSPduo)
            {
                // An RSPduo is put into single-tuner mode with tuner A as both the selected
                // resource and the programmed tuner. chkDuoTuner_1 is ticked so the form shows the
                // same choice.
                rsp.sdrPlay.RSPduo_Operating_Mode = SDRPlay.sdrplay_api_RspDuoModeT.sdrplay_api_RspDuoMode_Single_Tuner;
                rsp.sdrPlay.RSPduo_Tuner_Resource_Selected = SDRPlay.sdrplay_api_TunerSelectT.sdrplay_api_Tuner_A;
                rsp.sdrPlay.RSPduoProgrammedTuner = SDRPlay.sdrplay_api_TunerSelectT.sdrplay_api_Tuner_A;

                rsp.sdr_selectAntenna(1);
                chkDuoTuner_1.Checked = true;
            }

            if (rsp.sdr_RSPdeviceType == RSPClass.mir_sdr_DeviceType_t.RSP2)
            {
                rsp.sdr_selectAntenna(1);
            }

            // The centre frequency control's lower limit is reset to 0.0 on each device change.
            usrCentreFreqControl.MinValue = 0.0;

            // The antenna selection panel is rebuilt for the newly chosen device type.
            setDeviceAntennaSelectionPanel(rsp.sdr_RSPdeviceType);

            // AGC is switched off in the stored parameters, and UpdateParameters is called last,
            // after this and the tuner fields above have been set.
            rsp.sdrPlay.RSP_AGC_Enable = 0;
            rsp.sdrPlay.UpdateParameters();
        }

        /*** 
         *** InitialiseDisplay
         ***/
        private void InitialiseDisplay()
        {
            // Display range initialisation
            displayControlPanel.UpdateSweepSettings(sweepSettings);

            // Trace parameters are set for trace index 0 after the sweep settings have been passed
            // to the panel.
            displayControlPanel.SetTraceParams(0);

            // The display starts in spectrum-only mode, the same state that
            // SetSpecAndWaterfallDisplays(true, false) sets.
            splitDisplay.Panel1Collapsed = false;
            splitDisplay.Panel2Collapsed = true;

            // setup the default location of the Display
            // This assumes that the display panel is located entirely inside the splitDisplay panel1 area
            SetSpecDisplayPosition();
            // The waterfall is positioned even though its panel starts collapsed.
            SetWaterfallDisplayPosition();
        }

        /*** 
         *** sdrcallbacks - API error messages,  streaming callback is called directly
         *** by the sdr object.
         ***/
        public void sdr_errorEventHandler(object sender, RSPClass.SDRerrorEventArgs args)
        {
            // Errors are printed only when DebugVersion or API_DebugVersion is set; otherwise this
            // handler drops them.
            if (DebugVersion || API_DebugVersion) {
                Console.WriteLine(args.context.ToString() + "  " + args.errorMessage);
            }
        }
        /*** 
         *** applyAllSettings
         ***/
        public void applyAllSettings(GlobalUserSettings gs)
        {
            // Trace index 0 is the M trace and indices 1 to 4 are the numbered ones. Marker index
            // 4 takes the F colour, so both arrays are used up to index 4.
            displayControlPanel.traces[0].TraceColour = Color.FromArgb(gs.Trace_M_Colour);
            displayControlPanel.traces[1].TraceColour = Color.FromArgb(gs.Trace_1_Colour);
            displayControlPanel.traces[2].TraceColour = Color.FromArgb(gs.Trace_2_Colour);
            displayControlPanel.traces[3].TraceColour = Color.FromArgb(gs.Trace_3_Colour);
            displayControlPanel.traces[4].TraceColour = Color.FromArgb(gs.Trace_4_Colour);
            // The trace panel is refreshed only after all five trace colours have been assigned,
            // so it picks them up in one pass.
            displayControlPanel.RefreshTracePanelColours();
            displayControlPanel.markers[0].MarkerColour = Color.FromArgb(gs.Marker_A_Colour);
            displayControlPanel.markers[1].MarkerColour = Color.FromArgb(gs.Marker_B_Colour);
            displayControlPanel.markers[2].MarkerColour = Color.FromArgb(gs.Marker_C_Colour);
            displayControlPanel.markers[3].MarkerColour = Color.FromArgb(gs.Marker_D_Colour);
            displayControlPanel.markers[4].MarkerColour = Color.FromArgb(gs.Marker_F_Colour);
            displayControlPanel.PeakMarker.MarkerColour = Color.FromArgb(gs.Peak_Marker_Colour);
            // Screen and graticule colours go to the scope display itself, not to a trace or
            // marker.
            displayControlPanel.Display.ScopeDisp.ScreenColour = Color.FromArgb(gs.Screen_Colour);
            displayControlPanel.Display.ScopeDisp.GraticuleColour = Color.FromArgb(gs.Graticule_Colour);
        }

        /*** 
         *** getRegistryInfo
         ***/
        private string getRegistryInfo()
        {
            // Builds the path of the API library from the install directory held in the registry.
            // An empty or missing directory gives an empty string. For example, an install
            // directory of C:\API gives C:\API\x86\sdrplay_api.dll.
            string installLocation;
            string version;
            string apiPath = "";

            installLocation = ReadRegistryKey("InstallDir");
            if (!string.IsNullOrEmpty(installLocation))
            {
                version = ReadRegistryKey("Version");
                double.TryParse(version, out double value);

                apiPath = installLocation + "\\x86\\sdrplay_api.dll";
            }

            return apiPath;
        }

        /*** 
         *** ReadRegistryKey - version
         ***/
        public string ReadRegistryKey(string KeyName)
        {
            string res = "";
            RegistryKey regkey;
            RegistryKey rootkey;

            // Reads from HKEY_LOCAL_MACHINE under the API's service key. Only the names InstallDir
            // and Version are recognised, mapped to the registry values Install_Dir and VERSION.
            // Any other name, or a missing key, returns an empty string.
            rootkey = Registry.LocalMachine;
            regkey = rootkey.OpenSubKey("SOFTWARE\\SDRplay\\Service\\API\\");

            if (regkey != null)
            {
                try
                {
                    if (KeyName == "InstallDir")
                    {
                        // GetValue returns null when the value is absent, so a caller can receive
                        // null rather than an empty string. A value that is not a string makes the
                        // cast throw; the catch swallows that, leaving res as it was.
                        res = (string)regkey.GetValue("Install_Dir");
                    }
                    else if (KeyName == "Version")
                    {
                        res = (string)regkey.GetValue("Version".ToUpper());
                    }
                }

                catch (Exception)
                {
                }
                // The key is closed whether or not the read succeeded, because the catch above
                // lets control fall through to here.
                regkey.Close();
            }

            return res;
        }

        /*** 
         *** startAll
         ***/
        private void startAll()
        {
            // While running, settings load and save are disabled, snapshots are enabled, and
            // device selection is locked; stopAll reverses each of these.
            btnSaveSettings.Enabled = false;
            btnLoadSettings.Enabled = false;
            btnDataSnapshot.Enabled = true;

            cmbAvailableRSPlist.Enabled = false;

            btnStart.Enabled = false;
            btnStop.Enabled = true;

            // Alter and store the PPM correction
            double ppm = (double)nmSDR_PPM_Correction.Value;
            // The PPM value is stored in currentUserSettings, so it is saved with them. It is
            // handed to the device before sdr_Start.
            currentUserSettings.sdr_PPM_Correction = ppm;
            rsp.sdr_set_PPMcorrection(ppm);
            
            // Kick off the sdr device //
            switch (rsp.sdr_Start())
            {
                // On success the bandwidth, the reference level gain and the range are set up
                // before Sdr_initialised is raised. On any other result, device selection and
                // Start are enabled again and Stop is disabled.
                case RSPClass.SDRplayErrorMessages.sdr_OK:
                    // Generate the filter lookup table which will change (correct_filter=true) depending on the bandwidth type
                    rsp.bwType = sweepSettings.Filter_BandwidthMHz; // create a local copy so that Zero_IF offeset is taken account of...
                    
                    // gainReductionCurrent must be generated first otherwise there is a race condition;
                    refLevel_dBm = displayControlPanel.refLevel_dBm;
                    setGainReduction(refLevel_dBm, false);    // keeps the same gain setting for now...

                    // The range is copied from the display panel after the gain has been set from
                    // its reference level.
                    range_dB = displayControlPanel.range_dB;

                    sweepControl.Sdr_initialised = true;
                    if (DebugVersion) Console.WriteLine("Main: RSP initialised and streaming");
                    break;
                default:
                    sweepControl.Sdr_initialised = false;
                    if (DebugVersion) Console.WriteLine("Main: * Could not initialise RSP *");
                    cmbAvailableRSPlist.Enabled = true;
                    btnStart.Enabled = true;
                    btnStop.Enabled = false;
                    break;
            }
            // The sweep controller is then started with real data and the current centre
            // frequency, whichever branch ran above.
            sweepControl.useDummyData = false;
            sweepSettings.centreFreqMHz = usrCentreFreqControl.Value;
            sweepControl.startSweepControl(sweepSettings);
        }

        /*** 
         *** stopAll
         ***/
        private void stopAll()
        {
            btnSaveSettings.Enabled = true;
            btnLoadSettings.Enabled = true;
            btnDataSnapshot.Enabled = false;

            // The sweep controller is stopped before streaming, so sweeping has ended by the time
            // sdr_Stop runs.
            sweepControl.stopSweepControl();
            if (DebugVersion) Console.WriteLine("Main: SweepControl has shut down");

            rsp.sdr_Stop();
            if (DebugVersion) Console.WriteLine("Main: RSP streaming stopped");
            btnStart.Enabled = true;
            btnStop.Enabled = false;
            cmbAvailableRSPlist.Enabled = true;
        }

        /*** 
         *** setGainReduction
         */
        public void setGainReduction(double referenceLevel, bool forceUpdate)
        {
            // Does nothing until appInitialised is set. Holding rsp.sdr_gainChangeLock means this
            // change cannot run at the same time as other code holding that lock. forceUpdate is
            // passed straight through.
            if (appInitialised)
            {
                lock (rsp.sdr_gainChangeLock)
                {
                    rsp.sdr_SetReferenceLevelGains(referenceLevel, forceUpdate);
                }
            }
        }

        /*** 
         *** RSPgainChangedEventHandler
         *  Stores the gain reduction values reported by the RSP gain change callback.
         */
        private void RSPgainChangedEventHandler(object sender, RSPClass.SDRgainChangeEventArgs e)
        {
            // These three fields are overwritten from rsp.m_gRdB, m_lnaGRdB and m_gRdBsystem on
            // each refresh timer tick, so the labels show whichever values were written last.
            gainCallback_gRdB = e.gRdB;
            gainCallbackg_lnaGRdB = e.lnaGRdB;
            gainCallback_gRsystem = e.gRdBsystem;
        }

        /*** 
         *** nmInputOffsetDBm_ValueChanged
         ***/
        private void nmInputOffsetDBm_ValueChanged(object sender, EventArgs e)
        {
        }

        /*** 
         *** tmrControlsRefresh_Tick
         ***/
        private void tmrControlsRefresh_Tick(object sender, EventArgs e)
        {
            // The tracking generator checkbox can be used only while TrackGenConnected is true,
            // and the status panel shows green or red to match.
            if (TrackGenConnected) {
                pnlArduinoStatus.BackColor = Color.Green;
                chkEnableTrackingGenerator.Enabled = true;
            } else { 
                pnlArduinoStatus.BackColor = Color.Red;
                chkEnableTrackingGenerator.Enabled = false;
            }

            updateSweepRangeDisplay();
            // CommsLock guards commsMsgStr and CommsMsgReadyFlag. Clearing the flag inside the
            // lock means a ready message is copied to the text box once.
            lock (CommsLock)
            {
                if (CommsMsgReadyFlag)
                {
                    txtArduinoReply.Text = commsMsgStr;
                    CommsMsgReadyFlag = false;
                }
            }

            lblSpecResolution.Text = sweepControl.spectrumResolution.ToString("0.00");
            // The checkbox states are copied on every tick into both currentUserSettings, which is
            // what gets saved, and the sweep controller. A change therefore takes effect within
            // one tick without a separate handler.
            currentUserSettings.dBmInputOffsetEnable = chkInputOffsetEnable.Checked;
            currentUserSettings.dBmInputTrimEnable = chkdBmTrimEnable.Checked;
            sweepControl.dBmInputTrimEnabled = currentUserSettings.dBmInputTrimEnable;
            sweepControl.InputOffsetDBmEnabled = currentUserSettings.dBmInputOffsetEnable;

            // The gain values are read straight from the rsp object and cast to uint before being
            // shown.
            gainCallback_gRdB = (uint)rsp.m_gRdB;
            gainCallbackg_lnaGRdB = (uint)rsp.m_lnaGRdB;
            gainCallback_gRsystem = (uint)rsp.m_gRdBsystem;

            lblLgainReductionLNA.Text = gainCallbackg_lnaGRdB.ToString("0");     // This is the LNA gain reduction 
            lblGainReductionSystem.Text = gainCallback_gRsystem.ToString("0");   // This is the overall system gain reduction based on the application reference level
            lblCurrentGainReduction.Text = gainCallback_gRdB.ToString();         // shows the total gain reduction from the RSP fornt end

            double currentSweepTimeMs = sweepControl.sweepTime;

            // The sweep time label is filled only for spans above 1.0 MHz, and the value is
            // divided by 1000 first. For example, a sweepTime of 2500 shows as 2.50, and a 1.0 MHz
            // span leaves the label blank.
            if (sweepSettings.spanFreqMHz > 1.0)
            {
                currentSweepTimeMs = currentSweepTimeMs / 1000.0;
                lblSweepTime.Text = currentSweepTimeMs.ToString("0.00");
            }
            else
            {
                lblSweepTime.Text = "";
            }
            // The non-short-circuit | evaluates all three flags. The status turns red when any one
            // of input trim, input offset or differential mode is on, and green only when all are
            // off.
            if (currentUserSettings.dBmInputTrimEnable | currentUserSettings.dBmInputOffsetEnable | this.displayControlPanel.chkDifferentialModeEnable.Checked)
            {
                lblCalibrationStatus.BackColor = Color.Red;
            }
            else
            {
                lblCalibrationStatus.BackColor = Color.Green;
            }

            // On ADC overload the total gain reduction label is overwritten with ---. This
            // assignment replaces the number written a few lines earlier in the same tick.
            if (rsp.ADC_Overload_flag)
            {
                lblADCstatus.ForeColor = Color.White;
                lblADCstatus.BackColor = Color.Red;   
                lblCurrentGainReduction.Text = "---";
            }
            else
            {
                lblADCstatus.ForeColor = Color.White;
                lblADCstatus.BackColor = Color.Green;
                lblCurrentGainReduction.Text = gainCallback_gRdB.ToString();
            }
        }
        /*** 
         *** BlockReadyEventHandler - raised by the SweepControl object
         ***/
        private void BlockReadyEventHandler(SweepEventArgs args)
        {
            // Passes each block from the sweep controller on to BlockReadyToPlotEvent. With no
            // subscribers nothing happens.
            BlockReadyToPlotEvent?.Invoke(args);
        }
        /*** 
         *** SetSpecDisplayPosition
         ***/
        public void SetSpecDisplayPosition()
        {
            if (GraphicsDebugVersion) Console.WriteLine("SetSpecDisplayPosition called");
            // resizing is true only while the request event runs, because the event is invoked
            // synchronously and the flag is cleared right after.
            resizing = true;

            if (GraphicsDebugVersion) Console.WriteLine("Raising resize event");
            // ResizeEventArgs takes height first, then width.
            ResizeEventArgs resize = new ResizeEventArgs(splitDisplay.Panel1.Height, splitDisplay.Panel1.Width);
            SpectrumResizeRequestEvent?.Invoke(this,resize);
            resizing = false;
        }
        /*** 
         *** SetWaterfallDisplayPosition
         ***/
        public void SetWaterfallDisplayPosition()
        {
            if (GraphicsDebugVersion) Console.WriteLine("SetWaterfallDisplayPosition called");
            resizing = true;

            try
            {
                // The picture box is made to fill panel 2 from its top-left corner. Any exception
                // here is replaced by a plain Exception with the message Resize problem - 2, so
                // the original exception's type and message are not passed on.
                pbWaterfall.Left = 0;
                pbWaterfall.Top = 0;
                pbWaterfall.Height = splitDisplay.Panel2.Height;
                pbWaterfall.Width = splitDisplay.Panel2.Width;
            }
            catch
            {
                throw new Exception("Resize problem - 2");
            }

            // Now send a resize request to the waterfall, as well
            if (GraphicsDebugVersion) Console.WriteLine("Calling Waterfall.resize");
            ResizeEventArgs resize = new ResizeEventArgs(splitDisplay.Panel2.Height, splitDisplay.Panel2.Width);
            // Waterfall subscribers get the same panel 2 size that the picture box was just given.
            WaterfallResizeRequestEvent?.Invoke(this, resize);

            resizing = false;
        }
        /*** 
         *** splitDisplay_Panel1_Resize
         ***/
        private void splitDisplay_Panel1_Resize(object sender, EventArgs e)
        {
            // Ignored until appInitialised, so panel resizes during form construction raise no
            // request; InitialiseDisplay sets the first size through SetSpecDisplayPosition.
            if (appInitialised)
            {
                if (GraphicsDebugVersion) Console.WriteLine("Panel 1 resize");
                ResizeEventArgs resize = new ResizeEventArgs(splitDisplay.Panel1.Height, splitDisplay.Panel1.Width);
                SpectrumResizeRequestEvent?.Invoke(this,resize);
            }
        }

        /*** 
         *** splitDisplay_Panel2_Resize
         ***/
        private void splitDisplay_Panel2_Resize(object sender, EventArgs e)
        {
            // Like the panel 1 handler, this one is ignored until appInitialised and sends the
            // panel 2 size to the waterfall subscribers.
            if (appInitialised)
            {
                if (GraphicsDebugVersion) Console.WriteLine("Panel 2 resize");
                ResizeEventArgs resize = new ResizeEventArgs(splitDisplay.Panel2.Height, splitDisplay.Panel2.Width);
                WaterfallResizeRequestEvent?.Invoke(this,resize);
            }
        }
        /*** 
         *** SetSpecAndWaterfallDisplays
         ***/
        public void SetSpecAndWaterfallDisplays(bool spectrum,bool waterfall)
        {
            // Three of the four flag combinations are handled. When both are false no branch
            // matches, and the collapse state stays as it was.
            if (spectrum && !waterfall)      // spectrum mode only
            {
                splitDisplay.Panel1Collapsed = false;
                splitDisplay.Panel2Collapsed = true;
            }

            if (!spectrum && waterfall)      // waterfall only
            {
                splitDisplay.Panel1Collapsed = true;
                splitDisplay.Panel2Collapsed = false;
            }

            if (spectrum && waterfall)      // both spectrum and waterfall
            {
                splitDisplay.Panel1Collapsed = false;
                splitDisplay.Panel2Collapsed = false;
            }

            // Both displays are repositioned only after initialisation, because the panel sizes
            // have just changed.
            if (appInitialised)
            {
                SetSpecDisplayPosition();
                SetWaterfallDisplayPosition();
            }
        }
        /*** 
         *** chkHideControlPanels_CheckedChanged
         ***/
        private void chkHideControlPanels_CheckedChanged(object sender, EventArgs e)
        {
            // The checkbox text names the action that the next click will perform.
            if (chkHideControlPanels.Checked)
            {
                PlotDisplayOnly = true;
                chkHideControlPanels.Text = "Show controls";
            }
            else
            {
                PlotDisplayOnly = false;
                chkHideControlPanels.Text = "Hide controls";
            }

            if (PlotDisplayOnly)    // Only want to see the spectrum display
            {
                pnlSweep.Hide();
                pnlTrackingGenerator.Hide();
                pnlInputSelect.Hide();
                displayControlPanel.Hide();
                // With the controls hidden, the display and top panel take the form width less 32
                // pixels, and the display height is left unchanged. For example, a 1200-pixel form
                // gives a 1168-pixel display.
                splitDisplay.Width = this.Width - 32;
                pnlTopPanel.Width = this.Width - 32;
                pnl_InputTrackGenSelect.Visible = false;
                rbTrackingGenerator.Visible = false;
                rbInput.Visible = false;
            }
            else
            {
                pnlSweep.Show();
                pnlTrackingGenerator.Show();
                pnlInputSelect.Show();
                displayControlPanel.Show();
                // Example: a 1200-pixel form, a 200-pixel pnlSweep and a 250-pixel control panel
                // give 1200 - 496 = 704 for the display. The top panel is then 704 + 250 + 7 =
                // 961, and the display height is the form height less 100.
                splitDisplay.Width = (this.Width - (pnlSweep.Width + displayControlPanel.Width + 46));
                splitDisplay.Height = this.Height - 100;
                pnlTopPanel.Width = (splitDisplay.Width + displayControlPanel.Width + 7);
                pnl_InputTrackGenSelect.Visible = true;
                rbTrackingGenerator.Visible = true;
                rbInput.Visible = true;

                // Only one of the tracking generator and input panels is left visible, chosen by
                // rbTrackingGenerator, even though both were shown just above.
                if (rbTrackingGenerator.Checked)
                {
                    pnlInputSelect.Visible = false;
                    pnlTrackingGenerator.Visible = true;
                }
                else
                {
                    pnlTrackingGenerator.Visible = false;
                    pnlInputSelect.Visible = true;
                }
            }
        }
        /*** 
         *** btnStart_Click, btnStop_Click
         ***/
        private void btnStart_Click(object sender, EventArgs e)
        {
            // The device and sweep are started before the display panel is told that sweeping has
            // begun.
            startAll();
            displayControlPanel.SweepStarted();
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            // Sweeping and streaming stop before the display panel is told.
            stopAll();
            displayControlPanel.SweepStopped();
        }
        /*** 
         *** btnSaveSettings_Click
         ***/
        private void btnSaveSettings_Click(object sender, EventArgs e)
        {
            // The first call, given an empty name, returns a file name, and that name is stored in
            // UserFileName. The second call then writes the settings, including that name, to
            // CurrentSettings.ini.
            string filename = SettingsFileControl.saveSettings(ref currentUserSettings, ref sweepSettings, "");
            currentUserSettings.UserFileName = filename;
            SettingsFileControl.saveSettings(ref currentUserSettings, ref sweepSettings, "CurrentSettings.ini");
        }
        /*** 
         *** btnLoadSettings_Click
         ***/
        private void btnLoadSettings_Click(object sender, EventArgs e)
        {
            // An empty file name is passed, and both settings structures are filled by reference
            // from whatever file loadSettings reads.
            SettingsFileControl.loadSettings (ref currentUserSettings, ref sweepSettings, "");

            applyAllSettings(currentUserSettings);

            // Pin numbers are only copied into trackingGen here; OptionsApply is where they are
            // sent out as commands.
            trackingGen.DDStype = currentUserSettings.DDStype;
            trackingGen.DDSresetPin = currentUserSettings.DDSresetPin;
            trackingGen.DDSdataPin = currentUserSettings.DDSdataPin;
            trackingGen.DDSupdatePin = currentUserSettings.DDSupdatePin;
            trackingGen.DDSclockPin = currentUserSettings.DDSclockPin;
            trackingGen.DDSsyncOutPin = currentUserSettings.DDSsyncOutPin;

            nmSDR_PPM_Correction.Value = Convert.ToDecimal(currentUserSettings.sdr_PPM_Correction);

            nmDBmInputTrim.Value = Convert.ToDecimal(currentUserSettings.dBmInputTrim);
            chkdBmTrimEnable.Checked = currentUserSettings.dBmInputTrimEnable;
            // Each checkbox text mirrors its checked state as On or Off.
            chkdBmTrimEnable.Text = chkdBmTrimEnable.Checked ? "On" : "Off";
            chkInputOffsetEnable.Checked = currentUserSettings.dBmInputOffsetEnable;
            chkInputOffsetEnable.Text = chkInputOffsetEnable.Checked ? "On" : "Off";

            // Get the current centreFreqMHz (at this point it has been updated from then settings file)
            usrCentreFreqControl.Value = currentUserSettings.centreFreqMHz;

            // The whole of sweepSettings is replaced by the span preset, so every sweep field not
            // reassigned below takes the preset's value. The IF flags, sampling rate, span index,
            // centre and start/stop are then laid over it. For example, a centre of 14.0 with a
            // 2.0 MHz preset span gives a start of 13.0 and a stop of 15.0.
            sweepSettings = spanSettingsArray[currentUserSettings.spanIdx]; // Gets span and RBW values

            // Use IF selection sets the trim values
            sweepSettings.use_IF_Zero = currentUserSettings.use_IF_Zero;
            sweepSettings.use_IF_2048 = currentUserSettings.use_IF_2048;
            sweepSettings.use_IF_450 = currentUserSettings.use_IF_450;
            sweepSettings.use_Low_IF = currentUserSettings.use_Low_IF;

            sweepSettings.SamplingRateMHz = currentUserSettings.samplingRateMHz;
            // Zero_IF_SamplingRate is kept equal to the loaded sampling rate.
            Zero_IF_SamplingRate = sweepSettings.SamplingRateMHz;

            sweepSettings.spanIdx = currentUserSettings.spanIdx;
            // The matching span button is checked so the buttons agree with the loaded span index.
            spanButtons[sweepSettings.spanIdx].Checked = true;
            sweepSettings.centreFreqMHz = usrCentreFreqControl.Value;
            sweepSettings.startFreqMHz = sweepSettings.centreFreqMHz - sweepSettings.spanFreqMHz / 2.0;
            sweepSettings.stopFreqMHz = sweepSettings.centreFreqMHz + sweepSettings.spanFreqMHz / 2.0;

            // Ensures the frequency ranges drag box are alligned with the spans buttons...
            setSpan(sweepSettings.spanIdx);
        }
        /*** 
         *** btnSaveScreenshot_Click
         ***/
        private void btnSaveScreenshot_Click(object sender, EventArgs e)
        {
            // The file goes to the user's Documents folder plus RootSettingsFolder plus
            // ScreenShots, named from the base name and a counter. For example, the base name
            // ScreenShot with counter 1 gives ScreenShot-1.bmp. CreateDirectory does nothing if
            // the folder already exists.
            string fileName = currentUserSettings.ScreenShotFileName;
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            path += SettingsFileControl.RootSettingsFolder;

            System.IO.Directory.CreateDirectory(path + "ScreenShots");
            path += "ScreenShots\\";
            string file = fileName + "-" + (currentUserSettings.ScreenshotNumber).ToString() + ".bmp";
            path += file;
            displayControlPanel.SaveImage(path);
            // The counter moves on only after the save, so the next screenshot gets a new name. It
            // lives in currentUserSettings, so it is saved with them.
            currentUserSettings.ScreenshotNumber++;
        }
        /*** 
         *** cmbWindowType_SelectedIndexChanged
         ***/
        private void cmbWindowType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (appInitialised)
            {
                // Both the window's name and its position in the combo list are handed to the
                // spectrum processor.
                procSpec.FFTwindowName   = cmbWindowType.Text;
                procSpec.FFTwindowNumber = cmbWindowType.SelectedIndex;
            }
        }

        /*** 
         *** btnOptions_Click
         ***/
        private void btnOptions_Click(object sender, EventArgs e)
        {
            // Here userSettings is the main program's settings that are updated on OK and ignored on CANCEL.
            // If Apply is pressed then userSettings is updated and the "rollback" structure is loaded with
            // the current settings so that CANCEL only reverts the settings back to the point at which APPLY
            // was last pressed.

            workSettings = new GlobalUserSettings();
            // Both copies are filled from currentUserSettings: workSettings is edited by the
            // dialogue, and rollbackSettings holds the values to restore.
            rollbackSettings = new GlobalUserSettings();

            copySettings(ref currentUserSettings, ref workSettings);
            copySettings(ref currentUserSettings, ref rollbackSettings);

            // Veriable used for rollback to previous pin settings (not part of the gui)
            // So that they can reversed on restoring the previous values.
            rollbackClockPin = trackingGen.DDSclockPin;
            rollbackDataPin = trackingGen.DDSdataPin;
            rollbackResetPin = trackingGen.DDSresetPin;
            rollbackUpdatePin = trackingGen.DDSupdatePin;
            rollbackSyncOutPin = trackingGen.DDSsyncOutPin;

            // cancelPressed is reset each time the dialogue is opened.
            cancelPressed = false;

            // The Options button stays disabled until OptionsClose enables it again.
            btnOptions.Enabled = false;

            // The dialogue is given this form and workSettings, and it is shown modally.
            // OptionsApply and OptionsClose are public, so they can be wired from outside this
            // form. The dialogue is disposed once ShowDialog returns.
            optionsDialogue = new frmOptionsDialogue(this, ref workSettings, ref defaultSettings);
            optionsDialogue.ShowDialog();
            optionsDialogue.Dispose();
        }

        /*** 
         *** OptionsApply
         ***/
        public void OptionsApply(object sender, EventArgs e)
        {
            // Reads the dialogue's choices into workSettings, applies the colours to the display
            // at once, then updates and sends the tracking generator pins. currentUserSettings is
            // updated only at the very end, so an exception partway leaves it unchanged.
            workSettings.Trace_M_Colour                   = optionsDialogue.Trace_M_Colour;
            workSettings.Trace_1_Colour                   = optionsDialogue.Trace_1_Colour;
            workSettings.Trace_2_Colour                   = optionsDialogue.Trace_2_Colour;
            workSettings.Trace_3_Colour                   = optionsDialogue.Trace_3_Colour;
            workSettings.Trace_4_Colour                   = optionsDialogue.Trace_4_Colour;
            workSettings.Marker_A_Colour                  = optionsDialogue.Marker_A_Colour;
            workSettings.Marker_B_Colour                  = optionsDialogue.Marker_B_Colour;
            workSettings.Marker_C_Colour                  = optionsDialogue.Marker_C_Colour;
            workSettings.Marker_D_Colour                  = optionsDialogue.Marker_D_Colour;
            workSettings.Marker_F_Colour                  = optionsDialogue.Marker_F_Colour;
            workSettings.Peak_Marker_Colour               = optionsDialogue.Peak_Marker_Colour;
            workSettings.Graticule_Colour                 = optionsDialogue.Graticule_Colour;
            workSettings.Screen_Colour                    = optionsDialogue.Screen_Colour;

            displayControlPanel.traces[0].TraceColour     = Color.FromArgb(workSettings.Trace_M_Colour);
            displayControlPanel.traces[1].TraceColour     = Color.FromArgb(workSettings.Trace_1_Colour);
            displayControlPanel.traces[2].TraceColour     = Color.FromArgb(workSettings.Trace_2_Colour);
            displayControlPanel.traces[3].TraceColour     = Color.FromArgb(workSettings.Trace_3_Colour);
            displayControlPanel.traces[4].TraceColour     = Color.FromArgb(workSettings.Trace_4_Colour);
            displayControlPanel.RefreshTracePanelColours();

            displayControlPanel.markers[0].MarkerColour   = Color.FromArgb(workSettings.Marker_A_Colour);
            displayControlPanel.markers[1].MarkerColour   = Color.FromArgb(workSettings.Marker_B_Colour);
            displayControlPanel.markers[2].MarkerColour   = Color.FromArgb(workSettings.Marker_C_Colour);
            displayControlPanel.markers[3].MarkerColour   = Color.FromArgb(workSettings.Marker_D_Colour);
            displayControlPanel.markers[4].MarkerColour   = Color.FromArgb(workSettings.Marker_F_Colour);

            displayControlPanel.PeakMarker.MarkerColour   = Color.FromArgb(workSettings.Peak_Marker_Colour);

            displayControlPanel.Display.ScopeDisp.ScreenColour      = Color.FromArgb(workSettings.Screen_Colour);
            displayControlPanel.Display.ScopeDisp.GraticuleColour   = Color.FromArgb(workSettings.Graticule_Colour);
 
            // The DDS type stored is the position of the selected entry in the dialogue's combo
            // list.
            workSettings.DDStype = optionsDialogue.cmbDDStype.SelectedIndex;

            workSettings.DDSclockPin = optionsDialogue.DDSclockPin;
            workSettings.DDSdataPin = optionsDialogue.DDSdataPin;
            workSettings.DDSresetPin = optionsDialogue.DDSresetPin;
            workSettings.DDSupdatePin = optionsDialogue.DDSupdatePin;
            workSettings.DDSsyncOutPin = optionsDialogue.DDSsyncOutPin;

            trackingGen.DDStype = workSettings.DDStype;
            trackingGen.DDSclockPin = workSettings.DDSclockPin;
            trackingGen.DDSdataPin = workSettings.DDSdataPin;
            trackingGen.DDSresetPin = workSettings.DDSresetPin;
            trackingGen.DDSupdatePin = workSettings.DDSupdatePin;
            trackingGen.DDSsyncOutPin = workSettings.DDSsyncOutPin;

            // Seven commands are sent, each followed by a 100 ms pause, so this method waits at
            // least 700 ms. They are sent on every Apply, whether or not the values changed.
            SendToArduino("clockpin=" + trackingGen.DDSclockPin.ToString());
            System.Threading.Thread.Sleep(100);
            SendToArduino("datapin=" + trackingGen.DDSdataPin.ToString());
            System.Threading.Thread.Sleep(100);
            SendToArduino("resetpin=" + trackingGen.DDSresetPin.ToString());
            System.Threading.Thread.Sleep(100);
            SendToArduino("updatepin=" + trackingGen.DDSupdatePin.ToString());
            System.Threading.Thread.Sleep(100);
            SendToArduino("syncoutpin=" + trackingGen.DDSsyncOutPin.ToString());
            System.Threading.Thread.Sleep(100);
            SendToArduino("setDDStype=" + trackingGen.DDStype.ToString());
            System.Threading.Thread.Sleep(100);
            // ppmtrim sends trackingGen.PPMcorrection, which this method does not change.
            SendToArduino("ppmtrim=" + trackingGen.PPMcorrection.ToString());
            System.Threading.Thread.Sleep(100);

            workSettings.ScreenshotNumber = optionsDialogue.screenShotNumber;
            workSettings.ScreenShotFileName = optionsDialogue.screenShotName;
            workSettings.UseDefaultSettingsAtStartup = optionsDialogue.useDefaultSettingsAtStartup;
            workSettings.USAspelling = optionsDialogue.USAspelling;

            // The spelling choice takes effect at once, changing the window title and the centre
            // frequency label text.
            if (workSettings.USAspelling)
            {
                this.Text = "RSP Spectrum Analyzer";
                lblCentreFreqMHz.Text = "Center frequency - MHz";
            }
            else
            {
                this.Text = "RSP Spectrum Analyser";
                lblCentreFreqMHz.Text = "Centre  frequency - MHz";
            }

            // Copying workSettings into currentUserSettings last is what makes the applied values
            // the ones saved on exit.
            copySettings(ref workSettings, ref currentUserSettings);
        }

        /*** 
         *** OptionsClose
         ***/
        public void OptionsClose(object sender, EventArgs e)
        {
            // Closes the dialogue and re-enables the Options button that btnOptions_Click
            // disabled.
            optionsDialogue.Close();
            btnOptions.Enabled = true;
        }
    }
}
