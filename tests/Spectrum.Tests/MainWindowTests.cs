/*
 * Drives one shared main form the way a user would: it clicks span buttons, sets the centre
 * frequency, and changes combo boxes, check boxes and numeric fields. It then reads the receiver
 * object, the sweep settings and the display panel back to confirm that each change arrived.
 * Controls are fetched by their private field names through TestHost.Get and pressed with
 * TestHost.Click, and WaitFor polls conditions that a sweep or the receiver sets later. Every test
 * in the "MainForm" collection sees the same form, so tests that move the span, centre or other
 * settings set them back before they end, mostly to a 1 MHz span at 10 MHz.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static Spectrum.Tests.TestHost;
using ZalteBex;

namespace Spectrum.Tests
{
    // frmMain's own jobs, as a user drives them, against the receiver stand-in (carriers at 10.1 MHz
    // -40 dBm and 10.3 MHz -70 dBm).
    [Collection("MainForm")]
    public class MainWindowTests
    {
        /// <summary>
        /// The form comes from the collection fixture, so anything a test leaves changed here is
        /// what the next test in the collection starts with.
        /// </summary>
        readonly frmMain frm;

        public MainWindowTests(MainFormFixture fx)
        {
            frm = fx.frm;
        }

        DisplayControlPanel Panel
        {
            // Looked up again on every read, through the form's private field.
            get { return Get<DisplayControlPanel>(frm, "displayControlPanel"); }
        }

        void SetCentre(double mhz)
        {
            CentreFreqUserControl ctl = Get<CentreFreqUserControl>(frm, "usrCentreFreqControl");
            ctl.Value = mhz;
            // After the control is given its value, the handler is called with the same frequency,
            // as the control reports a user's change, so the sweep range is worked out again from
            // it.
            frm.FrequencyChangeHandler(ctl, new CentreFreqEventArgs(mhz));
        }

        [Fact]
        public void Sweep_ShowsTheCarrierAtItsFrequencyAndLevel_UntilStopped()
        {
            // A 1 MHz span centred on 10 MHz runs from 9.5 to 10.5 MHz, so both carriers fall
            // inside the sweep.
            Click(Get<RadioButton>(frm, "rb1mhz"));
            SetCentre(10.0);
            int sweeps = 0;
            // The event is static, so the counter is removed in the finally block; otherwise it
            // would keep counting during later tests.
            frmMain.BlockReadyToPlotHandler counter = e => sweeps++;
            frmMain.BlockReadyToPlotEvent += counter;
            try
            {
                Click(Get<Button>(frm, "btnStart"));
                // Several completed sweeps are awaited so that the display buffer has been filled
                // before it is read.
                Assert.True(WaitFor(() => sweeps > 3));
                TraceClass main = Panel.traces[0];
                Assert.True(WaitFor(() => main.DisplayBuffItems > 0));
                // The index of the highest display bin is converted to MHz by XRealToVirt and must
                // lie within 3 kHz of 10.1 MHz, at a level within 2 dB of -40 dBm.
                int peak = Enumerable.Range(0, main.DisplayBuffItems).OrderByDescending(i => main.DisplayBuff[i]).First();
                Assert.InRange(Panel.ScopeDisp.XRealToVirt(peak), 10.097, 10.103);
                Assert.InRange(main.DisplayBuff[peak], -42.0, -38.0);

                // a span change restarts the sweep: the old sweep thread has ended
                Thread old = frmMain.SweepControl.SweepProcessThread;
                // The thread is checked at once after the click, so the span change must already
                // have waited for the old sweep thread to end.
                Click(Get<RadioButton>(frm, "rb500khz"));
                Assert.False(old.IsAlive);
                Click(Get<RadioButton>(frm, "rb1mhz"));
            }
            finally
            {
                // The stop sits in finally so that a failed assertion does not leave the sweep
                // running into other tests.
                Click(Get<Button>(frm, "btnStop"));
                frmMain.BlockReadyToPlotEvent -= counter;
            }
            // The condition never holds, so each WaitFor here acts as a fixed pause of the given
            // milliseconds.
            WaitFor(() => false, 300);
            int stopped = sweeps;
            WaitFor(() => false, 500);
            Assert.Equal(stopped, sweeps);
        }

        [Fact]
        public void SpanButtonAndCentreFrequency_SetTheSweepRange_KeptWithinTheReceiversRange()
        {
            // Worked example: a 10 MHz span at 100 MHz starts at 100 - 5 = 95 and ends at 105,
            // shown to six decimals.
            Click(Get<RadioButton>(frm, "rb10mhz"));
            SetCentre(100.0);
            // Called directly so the labels are brought up to date before they are read.
            frm.updateSweepRangeDisplay();
            Assert.Equal("95.000000", Get<Label>(frm, "lblStartFreq").Text);
            Assert.Equal("105.000000", Get<Label>(frm, "lblEndFreq").Text);
            // Checks that the centre reached the sweep controller's own settings, not only the
            // form's.
            Assert.Equal(100.0, frm.sweepControl.currentSettings.centreFreqMHz);

            // a sweep that would start below 0 MHz is moved up to start at 0
            SetCentre(1.0);
            // A 10 MHz span at 1 MHz would run from -4 to 6 MHz; it is shifted up by 4 to run from
            // 0 to 10, so the centre becomes 5.
            Assert.Equal(5.0, frm.sweepSettings.centreFreqMHz);
            Assert.Equal(0.0, frm.sweepSettings.startFreqMHz);
            Click(Get<RadioButton>(frm, "rb1mhz"));
            SetCentre(10.0);
        }

        [Fact]
        public void FftSizeAndWindow_ReachTheReceiverAndTheSpectrum_CappedOnWideSpans()
        {
            ComboBox nfft = Get<ComboBox>(frm, "cmbNFFT");
            // Index 5 selects 65536 points, which must reach both the receiver and the sweep
            // settings.
            nfft.SelectedIndex = 5;
            Assert.Equal(65536, frm.rsp.NFFT);
            Assert.Equal(65536, frm.sweepSettings.sweepNFFT);
            // The window index is passed on unchanged as the spectrum's window number.
            Get<ComboBox>(frm, "cmbWindowType").SelectedIndex = 1;
            Assert.Equal(1, frm.procSpec.FFTwindowNumber);

            // On the 2 GHz span the FFT is limited to 8192 points, and the combo moves back to
            // index 2 so that it shows the limited size.
            Click(Get<RadioButton>(frm, "rb2ghz"));
            Assert.Equal(8192, frm.rsp.NFFT);
            Assert.Equal(2, nfft.SelectedIndex);

            // Span, FFT size and window are put back to the selections that later tests in the
            // collection find.
            Click(Get<RadioButton>(frm, "rb1mhz"));
            nfft.SelectedIndex = 4;
            Get<ComboBox>(frm, "cmbWindowType").SelectedIndex = 3;
        }

        [Fact]
        public void ReferenceLevelRangeAndOffset_ReachTheReceiverAndTheSettings()
        {
            DisplayControlPanel panel = Panel;
            // Started first, so the three combos are changed while a sweep is running.
            Click(Get<Button>(frm, "btnStart"));
            // Index 6 gives -40 dBm, which must appear both as the receiver's reference level and
            // in the user settings.
            panel.cmbRefLeveldBm.SelectedIndex = 6;
            Assert.Equal(-40.0, frm.rsp.m_referenceLevel);
            Assert.Equal(-40.0, frm.currentUserSettings.refrenceLeveldBm);
            panel.cmbDBmDisplayRange.SelectedIndex = 4;
            Assert.Equal(80.0, frm.currentUserSettings.rangeDbm);
            // The offset is kept in the settings as the combo index, not as a dB value.
            panel.cmbDisplayOffsetDBM.SelectedIndex = 6;
            Assert.Equal(6, frm.currentUserSettings.displayOffsetDbmIdx);

            // The previous selections are restored before the sweep is stopped.
            panel.cmbRefLeveldBm.SelectedIndex = 8;
            panel.cmbDBmDisplayRange.SelectedIndex = 6;
            panel.cmbDisplayOffsetDBM.SelectedIndex = 5;
            Click(Get<Button>(frm, "btnStop"));
        }

        [Fact]
        public void InputTrimOffsetAndPpm_ReachTheSweepAndTheReceiver()
        {
            // The values are set before the boxes are ticked, so the sweep picks them up when the
            // options are switched on.
            Get<NumericUpDown>(frm, "nmDBmInputTrim").Value = 5;
            Get<NumericUpDown>(frm, "nmInputOffsetDBm").Value = -3;
            CheckBox trim = Get<CheckBox>(frm, "chkdBmTrimEnable");
            CheckBox offset = Get<CheckBox>(frm, "chkInputOffsetEnable");
            Click(trim);
            Click(offset);
            // Polled because the sweep controller's flags may not yet be set when the clicks
            // return.
            WaitFor(() => frm.sweepControl.dBmInputTrimEnabled && frm.sweepControl.InputOffsetDBmEnabled);
            Assert.Equal("On", trim.Text);
            Assert.Equal(5.0, frm.sweepControl.dBmInputTrim);
            Assert.Equal(-3.0, frm.sweepControl.InputOffsetDBm);
            Assert.True(frm.sweepControl.InputOffsetDBmEnabled);

            // The decimal 2.5 arrives as a double 2.5 both on the receiver and in the user
            // settings.
            Get<NumericUpDown>(frm, "nmSDR_PPM_Correction").Value = 2.5m;
            Assert.Equal(2.5, frm.rsp.sdrPlay.RSP_PPM);
            Assert.Equal(2.5, frm.currentUserSettings.sdr_PPM_Correction);

            // A second click turns each option off; the values are zeroed, and the test waits
            // until the sweep has seen the trim turned off.
            Click(trim);
            Click(offset);
            Get<NumericUpDown>(frm, "nmDBmInputTrim").Value = 0;
            Get<NumericUpDown>(frm, "nmInputOffsetDBm").Value = 0;
            Get<NumericUpDown>(frm, "nmSDR_PPM_Correction").Value = 0;
            WaitFor(() => !frm.sweepControl.dBmInputTrimEnabled);
        }

        [Fact]
        public void DeviceListAndEachDeviceTypesInputControls()
        {
            // A list entry is the model name and the serial number joined by " - ".
            Assert.Equal("RSP1A - STANDIN001", Get<ComboBox>(frm, "cmbAvailableRSPlist").Items[0]);
            // The private method rebuilds the antenna and notch controls for a given device type,
            // so each model's panel can be tested with one receiver.
            MethodInfo panelFor = typeof(frmMain).GetMethod("setDeviceAntennaSelectionPanel", BindingFlags.NonPublic | BindingFlags.Instance);
            // Kept so that the finally block can put back the real type and its panel.
            RSPClass.mir_sdr_DeviceType_t own = frm.rsp.sdr_RSPdeviceType;
            try
            {
                // On an RSP2, the DAB notch box is disabled and antenna B sets the RSP2 selection
                // value; ticking B must untick A.
                frm.rsp.sdr_RSPdeviceType = RSPClass.mir_sdr_DeviceType_t.RSP2;
                panelFor.Invoke(frm, new object[] { frm.rsp.sdr_RSPdeviceType });
                Assert.False(Get<CheckBox>(frm, "chkDABnotch").Enabled);
                Click(Get<CheckBox>(frm, "chkAntennaB"));
                Assert.Equal((int)SDRplayNameSpace.SDRPlay.sdrplay_api_Rsp2_AntennaSelectT.sdrplay_api_Rsp2_ANTENNA_B, frm.rsp.sdrPlay.RSP2_Antenna_Select);
                Assert.False(Get<CheckBox>(frm, "chkAntennaA").Checked);
                Click(Get<CheckBox>(frm, "chkBiasT"));
                Assert.True(frm.rsp.BiasTenable);

                // On an RSPdx, the MW notch is switched on through its box and antenna B gives
                // selection 1.
                frm.rsp.sdr_RSPdeviceType = RSPClass.mir_sdr_DeviceType_t.RSPdx;
                panelFor.Invoke(frm, new object[] { frm.rsp.sdr_RSPdeviceType });
                Click(Get<CheckBox>(frm, "chkMWnotch"));
                Assert.True(frm.rsp.MWnotchEnable);
                Click(Get<CheckBox>(frm, "chkAntennaB"));
                Assert.Equal(1, frm.rsp.sdrPlay.RSPdx_Antenna_Select);

                // On an RSP1, neither the antenna choice nor the bias-T can be used.
                frm.rsp.sdr_RSPdeviceType = RSPClass.mir_sdr_DeviceType_t.RSP1;
                panelFor.Invoke(frm, new object[] { frm.rsp.sdr_RSPdeviceType });
                Assert.False(Get<CheckBox>(frm, "chkAntennaA").Enabled);
                Assert.False(Get<CheckBox>(frm, "chkBiasT").Enabled);
            }
            finally
            {
                // The notch and bias-T flags were set on the receiver by clicks, so they are
                // cleared directly before the type and panel are restored.
                frm.rsp.MWnotchEnable = false;
                frm.rsp.BiasTenable = false;
                frm.rsp.sdr_RSPdeviceType = own;
                panelFor.Invoke(frm, new object[] { own });
            }
        }

        [Fact]
        public void ClockSpurReduction_RemovesThe24MHzSpurFromABlock()
        {
            CheckBox spurs = Get<CheckBox>(frm, "chkEnableClockSpurReduction");
            // Ticking the box changes its caption to "On".
            spurs.Checked = true;
            Assert.Equal("On", spurs.Text);
            // Both the centre and the current block frequency are set to 24 MHz, so the block is
            // tuned where the spur falls.
            SetCentre(24.0);
            frmMain.SweepSettings s = frm.sweepControl.currentSettings;
            s.currentFreqMHz = 24.0;
            // A flat -100 dB block with a -20 dB spike in the middle bin, which in an fft-shifted
            // block is the tuned frequency; after the private method runs, nothing may stand above
            // -99 dB.
            double[] block = Enumerable.Repeat(-100.0, s.sweepNFFT).ToArray();
            block[s.sweepNFFT / 2] = -20.0;
            typeof(frmMain.SweepControl).GetMethod("removeClockSpurs", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(frm.sweepControl, new object[] { block, s.sweepNFFT });
            Assert.True(block.Max() < -99.0);
            // The option and centre are set back for later tests.
            spurs.Checked = false;
            SetCentre(10.0);
        }

        [Fact]
        public void HideControls_LeavesOnlyTheDisplay()
        {
            CheckBox hide = Get<CheckBox>(frm, "chkHideControlPanels");
            // Hiding removes the sweep panel and the display controls and widens the split display
            // to the form width less 32.
            hide.Checked = true;
            Assert.False(Get<Panel>(frm, "pnlSweep").Visible);
            Assert.False(Panel.Visible);
            Assert.Equal(frm.Width - 32, frm.splitDisplay.Width);
            // Unticking must bring both panels back.
            hide.Checked = false;
            Assert.True(Get<Panel>(frm, "pnlSweep").Visible);
            Assert.True(Panel.Visible);
        }

        [Fact]
        public void SettingsSavedChangedAndLoaded_ComeBack_AndTheStartUpFileIsApplied()
        {
            // Three fields are given distinctive values, saved to Test.ini, blanked, and must come
            // back when the file is read.
            frmMain.GlobalUserSettings gs = frm.currentUserSettings;
            gs.Trace_2_Colour = 0x123456;
            gs.CSV_DelimString = ";";
            gs.refrenceLevelIdx = 7;
            frm.SettingsFileControl.saveSettings(ref frm.currentUserSettings, ref frm.sweepSettings, "Test.ini");
            gs.Trace_2_Colour = 0;
            gs.CSV_DelimString = "";
            gs.refrenceLevelIdx = 0;
            // As asserted here, loadSettings returns false when the file was read and true when it
            // is missing.
            Assert.False(frm.SettingsFileControl.loadSettings(ref frm.currentUserSettings, ref frm.sweepSettings, "Test.ini"));
            Assert.Equal(0x123456, gs.Trace_2_Colour);
            Assert.Equal(";", gs.CSV_DelimString);
            Assert.Equal(7, gs.refrenceLevelIdx);
            Assert.True(frm.SettingsFileControl.loadSettings(ref frm.currentUserSettings, ref frm.sweepSettings, "Missing.ini"));

            // CurrentSettings.ini, as written at close, is what the start-up reads
            Click(Get<RadioButton>(frm, "rb5mhz"));
            // The saved span index 11 and centre of 50 MHz must be applied on start-up; with the 5
            // MHz span the start is 50 - 2.5 = 47.5, and trace 2 takes the colour saved earlier.
            SetCentre(50.0);
            gs.spanIdx = 11;
            gs.centreFreqMHz = 50.0;
            frm.SettingsFileControl.saveSettings(ref frm.currentUserSettings, ref frm.sweepSettings, "CurrentSettings.ini");
            frm.loadUserSettings();
            Assert.Equal(11, frm.sweepSettings.spanIdx);
            Assert.Equal(0x123456, Panel.traces[2].TraceColour.ToArgb());
            Assert.Equal(47.5, frm.sweepSettings.startFreqMHz);
            // Span and centre go back to the collection's usual 1 MHz at 10 MHz.
            Click(Get<RadioButton>(frm, "rb1mhz"));
            SetCentre(10.0);
        }

        [Fact]
        public void Screenshot_WritesTheNextNumberedImage()
        {
            // The number is read before the click; the expected file is deleted first so that
            // reading it proves this click wrote it, and the counter must move on by one.
            int n = frm.currentUserSettings.ScreenshotNumber;
            string file = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/RSP Spectrum Analyser/ScreenShots/"
                + frm.currentUserSettings.ScreenShotFileName + "-" + n + ".bmp";
            File.Delete(file);
            Click(Get<Button>(frm, "btnSaveScreenshot"));
            byte[] image = File.ReadAllBytes(file);
            // A bitmap file starts with the two ASCII bytes "BM".
            Assert.Equal("BM", System.Text.Encoding.ASCII.GetString(image, 0, 2));
            Assert.Equal(n + 1, frm.currentUserSettings.ScreenshotNumber);
        }

        [Fact]
        public void OptionsDialog_ApplyChangesTraceColours_CancelRestoresThem_CloseKeepsThem()
        {
            // Kept so that the finally block can restore the real colour.
            int own = Panel.traces[0].TraceColour.ToArgb();
            int red = System.Drawing.Color.Red.ToArgb();
            string answer = "btnCancel";
            int seenAfterApply = 0;
            string shownAfterRestore = "";
            // A Windows Forms timer ticks on the UI thread while the modal dialog's message loop
            // runs, so it can act as the user while Click on the options button waits for the
            // dialog to close.
            System.Windows.Forms.Timer user = new System.Windows.Forms.Timer { Interval = 100 };
            user.Tick += (s, e) =>
            {
                // Copied to an array because the open-forms collection can change while dialogs
                // close.
                foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
                {
                    // A zero seenAfterApply marks a dialog not yet worked in this pass, so each
                    // dialog is handled once; it is reset to 0 before the second pass.
                    if (open is frmOptionsDialogue dialog && seenAfterApply == 0)
                    {
                        // Restore Defaults (in the pass that Cancel undoes) shows the default clock pin 13 and UK spelling again
                        if (answer == "btnCancel")
                        {
                            // The clock pin and spelling are moved away from their defaults first,
                            // so that Restore Defaults has something to undo; "13False" is the
                            // expected result.
                            Get<ComboBox>(dialog, "cmbClockPin").SelectedIndex = 0;
                            Get<CheckBox>(dialog, "chkUSAspelling").Checked = true;
                            Click(Get<Button>(dialog, "btnRestoreDefaults"));
                            shownAfterRestore = Get<ComboBox>(dialog, "cmbClockPin").Text + Get<CheckBox>(dialog, "chkUSAspelling").Checked;
                        }
                        // The dialog's colour is set to red and applied, and the trace colour is
                        // recorded before the dialog is answered.
                        dialog.Trace_M_Colour = red;
                        Click(Get<Button>(dialog, "btnApply"));
                        seenAfterApply = Panel.traces[0].TraceColour.ToArgb();
                        // Cancel asks in a message box of its own: clicked after this tick, so the timer answers it
                        dialog.BeginInvoke((Action)(() => Click(Get<Button>(dialog, answer))));
                    }
                    else if (open.GetType().Name == "MessageBoxForm")
                        open.DialogResult = DialogResult.Yes;
                }
            };
            user.Start();
            try
            {
                // First pass: Cancel, confirmed with Yes, must undo the applied red on both the
                // trace and the settings.
                Click(frm.btnOptions);
                Assert.Equal("13False", shownAfterRestore);
                Assert.Equal(red, seenAfterApply);
                Assert.Equal(own, Panel.traces[0].TraceColour.ToArgb());
                Assert.Equal(own, frm.currentUserSettings.Trace_M_Colour);

                // Second pass: Close must keep red, and the options button must be usable again
                // afterwards.
                answer = "btnClose";
                seenAfterApply = 0;
                Click(frm.btnOptions);
                Assert.Equal(red, Panel.traces[0].TraceColour.ToArgb());
                Assert.Equal(red, frm.currentUserSettings.Trace_M_Colour);
                Assert.True(frm.btnOptions.Enabled);
            }
            finally
            {
                // The timer is stopped and the first trace's colour restored on the form.
                user.Stop();
                frm.currentUserSettings.Trace_M_Colour = own;
                frm.applyAllSettings(frm.currentUserSettings);
            }
        }
    }
}
