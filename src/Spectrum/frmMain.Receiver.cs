/*
 * Partial form logic that keeps the receiver controls, the options dialogue and the user settings
 * in step. Closing or cancelling the options dialogue moves a settings snapshot into
 * currentUserSettings: the working copy is saved to CurrentSettings.ini, or the rollback copy is
 * reapplied. The antenna, notch, bias-T and RSPduo tuner check boxes are enabled per device type;
 * their click handlers write the choice into rsp, remembering notch choices per RSPduo tuner and
 * re-initialising the device on a tuner swap. Centre-frequency changes go through checkSpan, which
 * keeps the span within 0 to 2000 MHz before sweepControl and displayControlPanel get the new
 * start and stop.
 */
using System;
using System.IO.Ports;
using System.Media;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO.MemoryMappedFiles;
using System.Diagnostics;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.TrackBar;
using ZalteBex;

namespace Spectrum
{
    public partial class frmMain : Form
    {
        public void OptionsFormClosing(object sender, EventArgs e)
        {
            // cancelPressed is the hand-off from OptionsCancel: when false the working copy
            // becomes the current settings and is written to disk; when true the rollback was
            // already applied, so nothing is saved.
            if (cancelPressed == false)
            {
                copySettings(ref workSettings, ref currentUserSettings);
                SettingsFileControl.saveSettings(ref currentUserSettings, ref sweepSettings, "CurrentSettings.ini");
            }
            else
            {
                // Reset here so that the next time the dialogue closes normally its settings are
                // saved again.
                cancelPressed = false;
            }
            // The Options button is re-enabled on both paths, since the dialogue is gone either
            // way.
            btnOptions.Enabled = true;
        }

        public void OptionsCancel(object sender, EventArgs e)
        {
            String Title = "";
            // Only the title spelling depends on the user's USAspelling choice; the question asked
            // is the same.
            if (workSettings.USAspelling == true)
            {
                Title = "RSP Spectrum Analyzer Options";
            }
            else
            {
                Title = "RSP Spectrum Analyser Options";
            }
            DialogResult result = MessageBox.Show("Restore original settings ?", Title, MessageBoxButtons.YesNo);

            // Answering No leaves the dialogue open with its edits in place; nothing is changed or
            // closed.
            if (result == DialogResult.Yes)
            {
                // The rollback snapshot overwrites the current settings and applyAllSettings
                // pushes them to the running display and hardware.
                copySettings(ref rollbackSettings, ref currentUserSettings);
                applyAllSettings(currentUserSettings);
                // Set before Close so that, if OptionsFormClosing runs as part of closing, it sees
                // the cancel and skips copying workSettings over the restored values and saving
                // them.
                cancelPressed = true;
                optionsDialogue.Close();
                btnOptions.Enabled = true;
            }
        }

        /// <summary>
        /// Copies the settings listed below field by field from src into dest; a GlobalUserSettings
        /// field left off this list is not carried across by options closing or cancel, so a new
        /// setting has to be added here to survive either path.
        /// </summary>
        private void copySettings(ref GlobalUserSettings src, ref GlobalUserSettings dest)
        {
            dest.UserFileName = src.UserFileName;
            dest.Trace_M_Colour = src.Trace_M_Colour;
            dest.Trace_1_Colour = src.Trace_1_Colour;
            dest.Trace_2_Colour = src.Trace_2_Colour;
            dest.Trace_3_Colour = src.Trace_3_Colour;
            dest.Trace_4_Colour = src.Trace_4_Colour;
            dest.Marker_A_Colour = src.Marker_A_Colour;
            dest.Marker_B_Colour = src.Marker_B_Colour;
            dest.Marker_C_Colour = src.Marker_C_Colour;
            dest.Marker_D_Colour = src.Marker_D_Colour;
            dest.Marker_F_Colour = src.Marker_F_Colour;

            dest.Peak_Marker_Colour = src.Peak_Marker_Colour;
            dest.Graticule_Colour = src.Graticule_Colour;
            dest.Screen_Colour = src.Screen_Colour;
            dest.TrackgenVersion = src.TrackgenVersion;
            dest.DDStype = src.DDStype;
            dest.DDSppmCorrection = src.DDSppmCorrection;
            dest.DDSresetPin = src.DDSresetPin;
            dest.DDSdataPin = src.DDSdataPin;
            dest.DDSupdatePin = src.DDSupdatePin;
            dest.DDSclockPin = src.DDSclockPin;
            dest.DDSsyncOutPin = src.DDSsyncOutPin;
            dest.ScreenShotFileName = src.ScreenShotFileName;
            dest.ScreenshotNumber = src.ScreenshotNumber;
            dest.USAspelling = src.USAspelling;
            dest.UseDefaultSettingsAtStartup = src.UseDefaultSettingsAtStartup;
            dest.dBmInputOffset = src.dBmInputOffset;
            dest.dBmInputOffsetEnable = src.dBmInputOffsetEnable;
            dest.dBmInputTrim = src.dBmInputTrim;
            dest.dBmInputTrimEnable = src.dBmInputTrimEnable;
            dest.displayOffsetDbm = src.displayOffsetDbm;
            dest.displayOffsetDbmIdx = src.displayOffsetDbmIdx;
            dest.displayOffsetEnable = src.displayOffsetEnable;
            dest.refrenceLeveldBm = src.refrenceLeveldBm;
            dest.refrenceLevelIdx = src.refrenceLevelIdx;
            dest.sdr_PPM_Correction = src.sdr_PPM_Correction;
            dest.use_Low_IF = src.use_Low_IF;
            dest.use_IF_2048 = src.use_IF_2048;
            dest.use_IF_450 = src.use_IF_450;
            dest.use_IF_Zero = src.use_IF_Zero;
            dest.samplingRateMHz = src.samplingRateMHz;
            dest.spanFreqMHz = src.spanFreqMHz;
            dest.centreFreqMHz = src.centreFreqMHz;
            dest.startFreqMHz = src.startFreqMHz;
            dest.stopFreqMHz = src.stopFreqMHz;
            dest.spanIdx = src.spanIdx;

            dest.CSV_FileName = src.CSV_FileName;
            dest.CSV_FileNumber = src.CSV_FileNumber;
            dest.CSV_ScreenOutputMode = src.CSV_ScreenOutputMode;
            dest.CSV_IncludeFrequency = src.CSV_IncludeFrequency;
            dest.CSV_IncludeIndex = src.CSV_IncludeIndex;
            dest.CSV_DelimType = src.CSV_DelimType;
            dest.CSV_DelimString = src.CSV_DelimString;
        }

        /// <summary>
        /// Clears the console only when one of the debug flags is set; in other builds the button
        /// does nothing.
        /// </summary>
        private void btnClearConsole_Click(object sender, EventArgs e)
        {
            //Clear the console window
            if (DebugVersion || API_DebugVersion || GraphicsDebugVersion)
                Console.Clear();
        }


        /// <summary>
        /// Sets which receiver check boxes can be used and their starting ticks for the given
        /// device type; a type with no case here leaves every box as it was.
        /// </summary>
        private void setDeviceAntennaSelectionPanel(RSPClass.mir_sdr_DeviceType_t hwType)
        {

            switch (hwType)
            {
                // RSPdx: both antennas, all three notches and bias-T usable, antenna A ticked,
                // everything else cleared; the RSPduo tuner boxes stay disabled.
                case RSPClass.mir_sdr_DeviceType_t.RSPdx:
                    //all options available
                    chkAntennaA.Enabled = true;
                    chkAntennaB.Enabled = true;
                    chkBCFMnotch.Enabled = true;
                    chkDABnotch.Enabled = true;
                    chkMWnotch.Enabled = true;
                    chkDuoTuner_1.Enabled = false;
                    chkDuoTuner_2.Enabled = false;
                    chkBiasT.Enabled = true;
                    chkAntennaA.Checked = true;
                    chkAntennaB.Checked = false;
                    chkDABnotch.Checked = false;
                    chkBCFMnotch.Checked = false;
                    chkMWnotch.Checked = false;
                    chkDuoTuner_1.Checked = false;
                    chkDuoTuner_2.Checked = false;
                    chkBiasT.Checked = false;

                    break;
                // RSP1: every box disabled and unticked.
                case RSPClass.mir_sdr_DeviceType_t.RSP1:
                    //all options unavailable
                    chkAntennaA.Enabled = false;
                    chkAntennaB.Enabled = false;
                    chkBCFMnotch.Enabled = false;
                    chkDABnotch.Enabled = false;
                    chkMWnotch.Enabled = false;
                    chkDuoTuner_1.Enabled = false;
                    chkDuoTuner_2.Enabled = false;
                    chkBiasT.Enabled = false;
                    chkAntennaA.Checked = false;
                    chkAntennaB.Checked = false;
                    chkDABnotch.Checked = false;
                    chkBCFMnotch.Checked = false;
                    chkMWnotch.Checked = false;
                    chkDuoTuner_1.Checked = false;
                    chkDuoTuner_2.Checked = false;
                    chkBiasT.Checked = false;
                    break;
                // RSP2: antennas A and B, broadcast FM notch and bias-T usable; DAB and MW notches
                // and tuner boxes disabled; antenna A ticked.
                case RSPClass.mir_sdr_DeviceType_t.RSP2:
                    //2 ant selections + BCFM notch
                    chkAntennaA.Enabled = true;
                    chkAntennaB.Enabled = true;
                    chkBCFMnotch.Enabled = true;
                    chkDABnotch.Enabled = false;
                    chkMWnotch.Enabled = false;
                    chkDuoTuner_1.Enabled = false;
                    chkDuoTuner_2.Enabled = false;
                    chkBiasT.Enabled = true;
                    chkAntennaA.Checked = true;
                    chkAntennaB.Checked = false;
                    chkDABnotch.Checked = false;
                    chkBCFMnotch.Checked = false;
                    chkMWnotch.Checked = false;
                    chkDuoTuner_1.Checked = false;
                    chkDuoTuner_2.Checked = false;
                    chkBiasT.Checked = false;
                    break;
                // RSP1A: no antenna choice, but broadcast FM and DAB notches and bias-T usable;
                // nothing ticked.
                case RSPClass.mir_sdr_DeviceType_t.RSP1A:
                    //BCFM notch + DAB notch only
                    chkAntennaA.Enabled = false;
                    chkAntennaB.Enabled = false;
                    chkBCFMnotch.Enabled = true;
                    chkDABnotch.Enabled = true;
                    chkMWnotch.Enabled = false;
                    chkDuoTuner_1.Enabled = false;
                    chkDuoTuner_2.Enabled = false;
                    chkBiasT.Enabled = true;
                    chkAntennaA.Checked = false;
                    chkAntennaB.Checked = false;
                    chkDABnotch.Checked = false;
                    chkBCFMnotch.Checked = false;
                    chkMWnotch.Checked = false;
                    chkDuoTuner_1.Checked = false;
                    chkDuoTuner_2.Checked = false;
                    chkBiasT.Checked = false;
                    break;

                // RSPduo: only the two tuner boxes are enabled unconditionally; the other boxes
                // are set by whichever tuner box is already ticked, and if neither is ticked they
                // keep their current state.
                case RSPClass.mir_sdr_DeviceType_t.RSPduo:
                    //DuoTunerPanel
                    chkDuoTuner_1.Enabled = true;
                    chkDuoTuner_2.Enabled = true;

                    // Records tuner 1 in rsp.sdr_DuoTunerNumber so the notch handlers below file
                    // their choices under tuner 1.
                    if (chkDuoTuner_1.Checked)
                    {
                        rsp.sdr_DuoTunerNumber = RSPClass.mir_sdr_rspDuo_TunerSelT.mir_sdr_rspDuo_Tuner_1;
                        //BCFM notch + DAB notch only
                        chkMWnotch.Enabled = false;
                        chkMWnotch.Checked = false;
                        chkAntennaA.Enabled = false;
                        chkAntennaB.Enabled = false;
                        chkBCFMnotch.Enabled = true;
                        chkDABnotch.Enabled = true;
                        chkDuoTuner_1.Enabled = true;
                        chkDuoTuner_2.Enabled = true;
                        chkBiasT.Enabled = true;
                        chkAntennaA.Checked = false;
                        chkAntennaB.Checked = false;
                        chkDABnotch.Checked = false;
                        chkBCFMnotch.Checked = false;
                        chkDuoTuner_1.Checked = true;
                        chkDuoTuner_2.Checked = false;
                    }

                    // Checked after the tuner 1 block, so if both boxes were ticked on entry tuner
                    // 2 wins and tuner 1 is unticked.
                    if (chkDuoTuner_2.Checked)
                    {
                        rsp.sdr_DuoTunerNumber = RSPClass.mir_sdr_rspDuo_TunerSelT.mir_sdr_rspDuo_Tuner_2;
                        //BCFM notch + DAB notch only
                        chkAntennaA.Enabled = false;
                        chkAntennaB.Enabled = false;
                        chkBCFMnotch.Enabled = true;
                        chkDABnotch.Enabled = true;
                        chkMWnotch.Enabled = false;
                        chkDuoTuner_1.Enabled = true;
                        chkDuoTuner_2.Enabled = true;
                        chkBiasT.Enabled = true;
                        chkAntennaA.Checked = false;
                        chkAntennaB.Checked = false;
                        chkDABnotch.Checked = false;
                        chkBCFMnotch.Checked = false;
                        chkMWnotch.Checked = false;
                        chkDuoTuner_1.Checked = false;
                        chkDuoTuner_2.Checked = true;
                    }

                    break;

            }
        }


        /// <summary>
        /// WinForms toggles an auto-check box before raising Click, so Checked here is the new
        /// state. Selecting tuner 1 reprograms the RSPduo to tuner A and restores that tuner's
        /// remembered notch choices; clicking an already ticked box just re-ticks it, so one tuner
        /// always stays selected.
        /// </summary>
        private void chkDuoTuner_1_Click(object sender, EventArgs e)
        {
            if (chkDuoTuner_1.Checked)
            {
                //turn other one off
                chkDuoTuner_2.Checked = false;

                // A tuner swap needs the device uninitialised and re-selected; when streaming, the
                // sweep is stopped first and restarted afterwards.
                if (rsp.Streaming)
                {
                    stopAll();
                    rsp.sdrPlay.UninitaliseDevice();
                    rsp.sdr_DuoTunerNumber = RSPClass.mir_sdr_rspDuo_TunerSelT.mir_sdr_rspDuo_Tuner_1;

                    // Both the programmed tuner and the selected tuner resource are set to tuner A
                    // before SelectDevice, which runs after them.
                    rsp.sdrPlay.RSPduoProgrammedTuner = SDRplayNameSpace.SDRPlay.sdrplay_api_TunerSelectT.sdrplay_api_Tuner_A;
                    rsp.sdrPlay.RSPduo_Tuner_Resource_Selected = SDRplayNameSpace.SDRPlay.sdrplay_api_TunerSelectT.sdrplay_api_Tuner_A;
                    rsp.sdrPlay.SelectDevice();
                    rsp.sdrPlay.GetDeviceParameters();
                    rsp.sdrPlay.InitaliseDevice();
                    // The sampling rate is copied back after InitaliseDevice so rsp works with the
                    // sweep's rate after the re-initialisation.
                    rsp.fsMHz = sweepSettings.SamplingRateMHz;
                    startAll();
                    // After restarting, the gain reduction is reapplied from the display panel's
                    // reference level.
                    refLevel_dBm = displayControlPanel.refLevel_dBm;
                    setGainReduction(refLevel_dBm, true);
                }
                else
                {
                    // Not streaming: the same uninitialise, tuner, select and initialise sequence,
                    // but the sweep is not started.
                    rsp.sdrPlay.UninitaliseDevice();
                    rsp.sdr_DuoTunerNumber = RSPClass.mir_sdr_rspDuo_TunerSelT.mir_sdr_rspDuo_Tuner_1;
                    rsp.sdrPlay.RSPduoProgrammedTuner = SDRplayNameSpace.SDRPlay.sdrplay_api_TunerSelectT.sdrplay_api_Tuner_A;
                    rsp.sdrPlay.RSPduo_Tuner_Resource_Selected = SDRplayNameSpace.SDRPlay.sdrplay_api_TunerSelectT.sdrplay_api_Tuner_A;
                    rsp.sdrPlay.SelectDevice();
                    rsp.sdrPlay.GetDeviceParameters();
                    rsp.sdrPlay.InitaliseDevice();
                    rsp.fsMHz = sweepSettings.SamplingRateMHz;
                }
                chkAntennaA.Enabled = false;
                chkAntennaA.Checked = false;

                // Antenna changes are made under sweepControl.freqChangeLock, the lock every
                // sdr_selectAntenna call in this file takes.
                lock (sweepControl.freqChangeLock)
                {
                    rsp.sdr_selectAntenna(1);
                }

                // With tuner 1 the MW notch box is disabled and its flags cleared, while broadcast
                // FM and DAB notches stay usable.
                chkMWnotch.Enabled = false;
                chkBCFMnotch.Enabled = true;
                chkDABnotch.Enabled = true;
                chkMWnotch.Checked = false;
              
                rsp.MWnotchEnable_Duo_Tuner_1 = false;
                rsp.MWnotchEnable = false;


                // The per-tuner flag holds the choice last made for tuner 1; it is copied into the
                // shared BCFMnotchEnable flag and the box so the display matches the hardware
                // after the swap.
                if (rsp.BCFMnotchEnable_Duo_Tuner_1)
                {
                    chkBCFMnotch.Checked = true;
                    rsp.BCFMnotchEnable_Duo_Tuner_1 = true;
                    rsp.BCFMnotchEnable = true;
                }
                else
                {
                    chkBCFMnotch.Checked = false;
                    rsp.BCFMnotchEnable_Duo_Tuner_1 = false;
                    rsp.BCFMnotchEnable = false;
                }

                // Same restore for the DAB notch, from the tuner 1 memory into the shared flag and
                // the box.
                if (rsp.DABnotchEnable_Duo_Tuner_1)
                {
                    chkDABnotch.Checked = true;
                    rsp.DABnotchEnable_Duo_Tuner_1 = true;
                    rsp.DABnotchEnable = true;
                }
                else
                {
                    chkDABnotch.Checked = false;
                    rsp.DABnotchEnable_Duo_Tuner_1 = false;
                    rsp.DABnotchEnable = false;
                }

                chkBiasT.Enabled = true;
                // Bias-T has one shared flag, so the box only mirrors rsp.BiasTenable rather than
                // a per-tuner value.
                if (rsp.BiasTenable)
                {
                    chkBiasT.Checked = true;
                }
                else
                {
                    chkBiasT.Checked = false;
                }
            }
            else
            {
                //if first selected
                chkDuoTuner_1.Checked = true;
            }
        }

        /// <summary>
        /// Mirror of the tuner 1 handler for tuner 2 (tuner B); unlike tuner 1 it makes no antenna
        /// call and also disables both antenna boxes.
        /// </summary>
        private void chkDuoTuner_2_Click(object sender, EventArgs e)
        {
            if (chkDuoTuner_2.Checked)
            {
                //swap off tuner_1
                chkDuoTuner_1.Checked = false;

                // As for tuner 1, streaming is stopped around the uninitialise and re-initialise
                // so the tuner change can be applied, then restarted with the gain reduction
                // reapplied.
                if (rsp.Streaming)
                {
                    stopAll();
                    rsp.sdrPlay.UninitaliseDevice();
                    rsp.sdr_DuoTunerNumber = RSPClass.mir_sdr_rspDuo_TunerSelT.mir_sdr_rspDuo_Tuner_2;
                    rsp.sdrPlay.RSPduoProgrammedTuner = SDRplayNameSpace.SDRPlay.sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B;
                    rsp.sdrPlay.RSPduo_Tuner_Resource_Selected = SDRplayNameSpace.SDRPlay.sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B;
                    rsp.sdrPlay.SelectDevice();
                    rsp.sdrPlay.GetDeviceParameters();
                    rsp.sdrPlay.InitaliseDevice();
                    rsp.fsMHz = sweepSettings.SamplingRateMHz;
                    startAll();
                    refLevel_dBm = displayControlPanel.refLevel_dBm;
                    setGainReduction(refLevel_dBm, true);
                }
                else
                {
                    rsp.sdrPlay.UninitaliseDevice();
                    rsp.sdr_DuoTunerNumber = RSPClass.mir_sdr_rspDuo_TunerSelT.mir_sdr_rspDuo_Tuner_2;
                    rsp.sdrPlay.RSPduoProgrammedTuner = SDRplayNameSpace.SDRPlay.sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B;
                    rsp.sdrPlay.RSPduo_Tuner_Resource_Selected = SDRplayNameSpace.SDRPlay.sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B;
                    rsp.sdrPlay.SelectDevice();
                    rsp.sdrPlay.GetDeviceParameters();
                    rsp.sdrPlay.InitaliseDevice();
                    rsp.fsMHz = sweepSettings.SamplingRateMHz;
                }

                chkDABnotch.Enabled = true;
                chkBCFMnotch.Enabled = true;

                // Restores the broadcast FM notch choice remembered for tuner 2 into the shared
                // flag and the box.
                if (rsp.BCFMnotchEnable_Duo_Tuner_2)
                {
                    chkBCFMnotch.Checked = true;
                    rsp.BCFMnotchEnable_Duo_Tuner_2 = true;
                    rsp.BCFMnotchEnable = true;
                }
                else
                {
                    chkBCFMnotch.Checked = false;
                    rsp.BCFMnotchEnable_Duo_Tuner_2 = false;
                    rsp.BCFMnotchEnable = false;
                }

                // Restores the DAB notch choice remembered for tuner 2.
                if (rsp.DABnotchEnable_Duo_Tuner_2)
                {
                    chkDABnotch.Checked = true;
                    rsp.DABnotchEnable_Duo_Tuner_2 = true;
                    rsp.DABnotchEnable = true;
                }
                else
                {
                    chkDABnotch.Checked = false;
                    rsp.DABnotchEnable_Duo_Tuner_2 = false;
                    rsp.DABnotchEnable = false;
                }

                // MW notch and both antenna boxes are turned off and disabled with tuner 2
                // selected.
                chkMWnotch.Enabled = false;
                chkMWnotch.Checked = false;
                chkAntennaA.Enabled = false;
                chkAntennaA.Checked = false;
                chkAntennaB.Enabled = false;
                chkAntennaB.Checked = false;
                // The bias-T box is ticked to match the shared flag; its Enabled state is not
                // changed here.
                if (rsp.BiasTenable)
                {
                    chkBiasT.Checked = true;
                }
                else
                {
                    chkBiasT.Checked = false;
                }

            }
            else
            {
                //if first selected
                chkDuoTuner_2.Checked = true;
            }

        }

        /// <summary>
        /// Antennas A and B act as a radio pair: ticking A unticks B, and clicking an already
        /// ticked A re-ticks it so one antenna stays chosen.
        /// </summary>
        private void chkAntennaA_Click(object sender, EventArgs e)
        {
            if (chkAntennaA.Checked)
            {
                //turn other one off
                chkAntennaB.Checked = false;

                lock (sweepControl.freqChangeLock)
                {
                    // Index 0 is passed for antenna A, under the same frequency-change lock as the
                    // other antenna calls.
                    rsp.sdr_selectAntenna(0);
                }

                // On an RSPduo using tuner 1 the notch boxes are re-set as in the tuner 1 handler
                // and the bias-T box is made to match rsp.BiasTenable.
                if ((rsp.sdr_RSPdeviceType == RSPClass.mir_sdr_DeviceType_t.RSPduo) && (rsp.sdr_DuoTunerNumber == RSPClass.mir_sdr_rspDuo_TunerSelT.mir_sdr_rspDuo_Tuner_1))
                {
                    chkMWnotch.Enabled = false;
                    chkMWnotch.Checked = false;
                    chkDABnotch.Enabled = true;
                    chkBCFMnotch.Enabled = true;


                    if (rsp.BiasTenable)
                    {
                        rsp.BiasTenable = true;
                        chkBiasT.Checked = true;
                    }
                    else
                    {
                        chkBiasT.Checked = false;
                        rsp.BiasTenable = false;
                    }
                }

            }
            else
            {
                chkAntennaA.Checked = true;
            }
        }
        /// <summary>
        /// Antenna B: the index sent depends on device type, 1 for the RSPdx and 2 for the RSP2;
        /// other types only untick antenna A.
        /// </summary>
        private void chkAntennaB_Click(object sender, EventArgs e)
        {
            if (chkAntennaB.Checked)
            {
                chkAntennaA.Checked = false;
                if (rsp.sdr_RSPdeviceType == RSPClass.mir_sdr_DeviceType_t.RSPdx)
                {
                    lock (sweepControl.freqChangeLock)
                    {
                        rsp.sdr_selectAntenna(1);
                    }
                }

                if (rsp.sdr_RSPdeviceType == RSPClass.mir_sdr_DeviceType_t.RSP2)
                {
                    chkAntennaA.Checked = false;
                    lock (sweepControl.freqChangeLock)
                    {
                        rsp.sdr_selectAntenna(2);
                    }
                }
            }
            else
            {
                // Clicking an already ticked B re-ticks it, keeping one antenna selected.
                chkAntennaB.Checked = true;
            }
        }
        /// <summary>
        /// The MW notch flag is changed only for an RSPdx or when tuner 1 is the recorded RSPduo
        /// tuner; for tuner 1 the per-tuner memory is updated too, so a later tuner swap restores
        /// it.
        /// </summary>
        private void chkMWnotch_Click(object sender, EventArgs e)
        {
            if (chkMWnotch.Checked)
            {
                if (rsp.sdr_RSPdeviceType == RSPClass.mir_sdr_DeviceType_t.RSPdx)
                {
                    rsp.MWnotchEnable = true;
                }

                // This test uses the recorded tuner number alone, not the device type.
                if (rsp.sdr_DuoTunerNumber == RSPClass.mir_sdr_rspDuo_TunerSelT.mir_sdr_rspDuo_Tuner_1)
                {
                    rsp.MWnotchEnable_Duo_Tuner_1 = true;
                    rsp.MWnotchEnable = true;
                }
            }
            else
            {
                if (rsp.sdr_DuoTunerNumber == RSPClass.mir_sdr_rspDuo_TunerSelT.mir_sdr_rspDuo_Tuner_1)
                {
                    rsp.MWnotchEnable_Duo_Tuner_1 = false;
                    rsp.MWnotchEnable = false;
                }

                if (rsp.sdr_RSPdeviceType == RSPClass.mir_sdr_DeviceType_t.RSPdx)
                {
                    rsp.MWnotchEnable = false;
                }
            }
           
        }
        /// <summary>
        /// The shared broadcast FM notch flag always follows the box; the per-tuner memory is also
        /// updated for whichever RSPduo tuner is recorded, so tuner swaps restore the choice.
        /// </summary>
        private void chkBCFMnotch_Click(object sender, EventArgs e)
        {
            if (chkBCFMnotch.Checked)
            {
                rsp.BCFMnotchEnable = true;
                if (rsp.sdr_DuoTunerNumber == RSPClass.mir_sdr_rspDuo_TunerSelT.mir_sdr_rspDuo_Tuner_1)
                {
                    rsp.BCFMnotchEnable_Duo_Tuner_1 = true;
                }
                if (rsp.sdr_DuoTunerNumber == RSPClass.mir_sdr_rspDuo_TunerSelT.mir_sdr_rspDuo_Tuner_2)
                {
                    rsp.BCFMnotchEnable_Duo_Tuner_2 = true;
                }
            }
            else
            {
                rsp.BCFMnotchEnable = false;
                if (rsp.sdr_DuoTunerNumber == RSPClass.mir_sdr_rspDuo_TunerSelT.mir_sdr_rspDuo_Tuner_1)
                {
                    rsp.BCFMnotchEnable_Duo_Tuner_1 = false;
                }
                if (rsp.sdr_DuoTunerNumber == RSPClass.mir_sdr_rspDuo_TunerSelT.mir_sdr_rspDuo_Tuner_2)
                {
                    rsp.BCFMnotchEnable_Duo_Tuner_2 = false;
                }
            }
        }
        /// <summary>
        /// Same scheme as the broadcast FM notch: shared flag always, plus the memory of the
        /// recorded tuner.
        /// </summary>
        private void chkDABnotch_Click(object sender, EventArgs e)
        {
            if (chkDABnotch.Checked)
            {
                rsp.DABnotchEnable = true;
                if (rsp.sdr_DuoTunerNumber == RSPClass.mir_sdr_rspDuo_TunerSelT.mir_sdr_rspDuo_Tuner_1)
                {
                    rsp.DABnotchEnable_Duo_Tuner_1 = true;
                }
                if (rsp.sdr_DuoTunerNumber == RSPClass.mir_sdr_rspDuo_TunerSelT.mir_sdr_rspDuo_Tuner_2)
                {
                    rsp.DABnotchEnable_Duo_Tuner_2 = true;
                }
            }
            else
            {
                rsp.DABnotchEnable = false;
                if (rsp.sdr_DuoTunerNumber == RSPClass.mir_sdr_rspDuo_TunerSelT.mir_sdr_rspDuo_Tuner_1)
                {
                    rsp.DABnotchEnable_Duo_Tuner_1 = false;
                }
                if (rsp.sdr_DuoTunerNumber == RSPClass.mir_sdr_rspDuo_TunerSelT.mir_sdr_rspDuo_Tuner_2)
                {
                    rsp.DABnotchEnable_Duo_Tuner_2 = false;
                }
            }
        }
        /// <summary>
        /// Bias-T has one flag for every device type and both tuners; the box state is copied
        /// straight to rsp.
        /// </summary>
        private void chkBiasT_Click(object sender, EventArgs e)
        {
            if (chkBiasT.Checked)
            {
                rsp.BiasTenable = true;
            }
            else
            {
                rsp.BiasTenable = false;
            }
        }

        /// <summary>
        /// Turns a centre-frequency change into a new sweep window: checkSpan returns a centre that
        /// keeps the window in range, start and stop are set half a span either side, then
        /// sweepControl and the display panel get the settings and trace 0's parameters are
        /// refreshed.
        /// </summary>
        public void FrequencyChangeHandler(object sender, CentreFreqEventArgs e)
      {
            double currentCentreFreqMHz = checkSpan();
            sweepSettings.centreFreqMHz = currentCentreFreqMHz;
            sweepSettings.startFreqMHz = sweepSettings.centreFreqMHz - (sweepSettings.spanFreqMHz / 2);
            sweepSettings.stopFreqMHz = sweepSettings.centreFreqMHz + (sweepSettings.spanFreqMHz / 2);

            sweepControl.updateCentreFreq(sweepSettings);
            displayControlPanel.UpdateSweepSettings(sweepSettings);
            displayControlPanel.SetTraceParams(0);
        }

        /// <summary>
        /// Takes the centre from the frequency control and the span from sweepSettings, and returns
        /// a centre whose window fits between 0 and 2000 MHz, writing any corrected value back to
        /// the control.
        /// </summary>
        public double checkSpan()
        {
            double session_spanFreqMHz = 0;

            double centerFreq = 0;
            double startFreqMHz = 0;
            double stopFreqMHz = 0;
            double centreFreqMHz = 0;

            centreFreqMHz = this.usrCentreFreqControl.Value;

            session_spanFreqMHz = sweepSettings.spanFreqMHz;


            // Example: centre 100 MHz and span 10 MHz give start 95 and stop 105, so the returned
            // centre stays 100.
            startFreqMHz = centreFreqMHz - (session_spanFreqMHz / 2);
            stopFreqMHz = centreFreqMHz + (session_spanFreqMHz / 2);
            centerFreq = (startFreqMHz + stopFreqMHz) / 2;

            // The low-end threshold differs by device: below 0.01 MHz for the RSP1 and below 0.001
            // MHz for the rest.
            if (rsp.sdr_RSPdeviceType == RSPClass.mir_sdr_DeviceType_t.RSP1)
            {
                if (startFreqMHz < 0.01)
                {
                    startFreqMHz = 0;
                    // Example: centre 3 MHz with span 10 MHz gives start -2, so the centre becomes
                    // 5 MHz and the window runs 0 to 10 MHz.
                    centerFreq = session_spanFreqMHz / 2;
                    usrCentreFreqControl.Value = centerFreq;
                }
            }
            else
            {
                if (startFreqMHz < 0.001)
                {
                    startFreqMHz = 0;
                    centerFreq = session_spanFreqMHz / 2;
                    usrCentreFreqControl.Value = centerFreq;
                }

            }

            // Example: centre 1998 MHz with span 10 MHz gives stop 2003, so the centre becomes
            // 1995 MHz and the window ends at 2000. This test runs after the low-end one, so when
            // both apply this result is the one returned.
            if (stopFreqMHz > 2000)
            {
                centerFreq = 2000 - session_spanFreqMHz / 2;
                usrCentreFreqControl.Value = centerFreq;
            }

            return centerFreq;
        }
        private void rbTrackingGenerator_CheckedChanged(object sender, EventArgs e)
        {
            if (rbTrackingGenerator.Checked == true)
            {
                pnlInputSelect.Visible = false;
                pnlTrackingGenerator.Visible = true;
            }
        }

        private void rbInput_CheckedChanged(object sender, EventArgs e)
        {
            if (rbInput.Checked)
            {
                pnlTrackingGenerator.Visible = false;
                pnlInputSelect.Visible = true;
            }
        }

        /// <summary>
        /// The value is stored in the user settings before the device call, so it is kept even when
        /// the call fails.
        /// </summary>
        private void nmPPMcorrection_ValueChanged(object sender, EventArgs e)
        {
            Double ppm = (Double)nmSDR_PPM_Correction.Value;
            currentUserSettings.sdr_PPM_Correction = ppm;

            // A non-zero result from sdr_set_PPMcorrection is reported as the SDR not being
            // initialised.
            int res = (int)rsp.sdr_set_PPMcorrection(ppm);
           
            if (res !=0)
            {
                MessageBox.Show("SDR not initialised - Cannot set PPM correction");
            }
        }

        /// <summary>
        /// Stores the trim enable flag and updates the box text; the trim value itself reaches
        /// sweepControl through nmDBmInputTrim_ValueChanged.
        /// </summary>
        private void chkdBmTrimEnable_Click(object sender, EventArgs e)
        {
            if (chkdBmTrimEnable.Checked == true)
            {
                currentUserSettings.dBmInputTrimEnable = true;
                chkdBmTrimEnable.Text = "On";
            }
            else
            {
                chkdBmTrimEnable.Text = "Off";
                currentUserSettings.dBmInputTrimEnable = false;
            }

        }

        /// <summary>
        /// Stores the input offset enable flag and updates the box text; the offset value is pushed
        /// to sweepControl by nmInputOffsetDBm_ValueChanged_1.
        /// </summary>
        private void chkInputOffsetEnable_Click(object sender, EventArgs e)
        {
            if (chkInputOffsetEnable.Checked == true)
            {
                currentUserSettings.dBmInputOffsetEnable = true;
                chkInputOffsetEnable.Text = "On";
            }
            else
            {
                currentUserSettings.dBmInputOffsetEnable = false;
                chkInputOffsetEnable.Text = "Off";
            }
        }

        /// <summary>
        /// The trim is stored in settings and passed to sweepControl at once, whatever the enable
        /// box shows.
        /// </summary>
        private void nmDBmInputTrim_ValueChanged(object sender, EventArgs e)
        {
            currentUserSettings.dBmInputTrim = (Double)nmDBmInputTrim.Value;
            sweepControl.dBmInputTrim = currentUserSettings.dBmInputTrim;
        }

        /// <summary>
        /// The input offset goes to both settings and sweepControl on each change, whatever the
        /// enable box shows.
        /// </summary>
        private void nmInputOffsetDBm_ValueChanged_1(object sender, EventArgs e)
        {
            currentUserSettings.dBmInputOffset = (Double)nmInputOffsetDBm.Value;
            sweepControl.InputOffsetDBm = currentUserSettings.dBmInputOffset;
        }


        private void btnAbout_Click(object sender, EventArgs e)
        {
            // Modal, so the main form waits until the About box is closed.
            frmAbout frmAbout = new frmAbout(spectrumVersion, currentUserSettings.USAspelling);
            frmAbout.ShowDialog();
        }

        /// <summary>
        /// Asks to save the selected trace as CSV, then sets takeScreenDataSnapshot and waits for
        /// another part of the program to clear it once the data is written.
        /// </summary>
        private void btnDataSnapshot_Click(object sender, EventArgs e)
        {

            string msgTitle;
            int ctr = 0;
            Boolean timeout = false;

            if (currentUserSettings.USAspelling)
            {
                msgTitle = "RSP Spectrum Analyzer";
            }
            else
            {
                msgTitle = "RSP Spectrum Analyser";
            }

            string CSVfilename = "";
            string snapshotTraceName = "";

            // Example: CSV_FileName "scan" with CSV_FileNumber 3 gives "scan_3.csv".
            CSVfilename = currentUserSettings.CSV_FileName + "_" + currentUserSettings.CSV_FileNumber.ToString() + ".csv";
            int traceNo = displayControlPanel.selectedTrace;
            // Trace 0 is the main trace; other numbers are shown as "Trace n".
            if (traceNo == 0)
            {
                snapshotTraceName = "Main trace ";
            }
            else
            {
                snapshotTraceName = "Trace " + traceNo.ToString();
            }

            snapshotTraceName = snapshotTraceName + " will be saved as: \n\n" + CSVfilename;
            DialogResult result = MessageBox.Show(snapshotTraceName, msgTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Information);

            if (result == DialogResult.OK)
            {
                this.Cursor = Cursors.WaitCursor;

                displayControlPanel.takeScreenDataSnapshot = true;
                // Polls every 200 ms; the loop ends when the flag is cleared elsewhere or when ctr
                // passes 25, that is after 26 sleeps or about 5.2 seconds.
                while (displayControlPanel.takeScreenDataSnapshot == true)
                {
                    Thread.Sleep(200);
                    ctr++;
                    // wait 5 seconds max
                    if (ctr > 25)
                    {
                        // Clearing the flag here ends the loop and withdraws the request, and
                        // timeout records that the data was not confirmed as saved.
                        displayControlPanel.takeScreenDataSnapshot = false;
                        timeout = true;
                    }

                }
                if (timeout)
                {
                    MessageBox.Show("Could not save data", msgTitle);
                }
                else
                {
                    MessageBox.Show("CSV Data is saved", msgTitle);
                }

                this.Cursor = Cursors.Default;
            }
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            // The display's panel has its final size only once the form is laid out.
            SetSpecDisplayPosition();
        }

        private void btnGainsEdit_Click(object sender, EventArgs e)
        {
            // GainEditActive allows one gains editor at a time; once set, further clicks open
            // nothing until it is cleared again.
            if (GainEditActive == false)
            {
                gainsEditDialogue = new frmGainsEdit(this);
                gainsEditDialogue.Show();
                GainEditActive = true;
            }

        }

        private void btnCSVoptions_Click(object sender, EventArgs e)
        {
            DialogResult dialogResult;
            // The CSV options form is given currentUserSettings; only an OK result triggers a save
            // of the settings file.
            frmCSVoptions frmCSV = new frmCSVoptions(currentUserSettings);
            dialogResult = frmCSV.ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                //  a new file name was entered
                // save setting now
                SettingsFileControl.saveSettings(ref currentUserSettings, ref sweepSettings, "CurrentSettings.ini");
            }
            // Forms shown with ShowDialog are not disposed when closed, so this one is released
            // here.
            frmCSV.Dispose();
        }

        private void chkEnableClockSpurReduction_CheckedChanged(object sender, EventArgs e)
        {
            // Only the box label changes here; no setting or device call is made in this handler.
            if (chkEnableClockSpurReduction.Checked == true)
            {
                chkEnableClockSpurReduction.Text = "On";
            }
            else
            {
                chkEnableClockSpurReduction.Text = "Off";
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container when called from Dispose rather than a
            // finaliser, then lets the base form release its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
