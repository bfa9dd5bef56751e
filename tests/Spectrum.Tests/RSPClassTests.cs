/*
 * Tests RSPClass through the main form's receiver object, and the gains editor that changes its
 * gain table. NextSpectrum takes one block from sdr_receiveEvent and turns it into a dB spectrum
 * with ProcessSpectrum, using window 3. Peak then finds the strongest bin, and the tests check
 * that bin's offset from the centre and its level after the system gain reduction is removed.
 * Reflection reaches the form's private handlers for device selection and the gains button, as
 * well as the editor's private controls. The constructor starts streaming for each test, since
 * xunit builds a new instance for every test.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static Spectrum.Tests.TestHost;

namespace Spectrum.Tests
{
    // One frmMain, started as the program starts it, holds the stand-in receiver for these tests.
    // RSPClass as frmMain drives it, against the receiver stand-in (default carriers: 10.1 MHz at
    // -40 dBm, 10.3 MHz at -70 dBm); and the gains editor that edits its gain table.
    [Collection("MainForm")]
    public class RSPClassTests
    {
        readonly frmMain frm;
        /// <summary>
        /// The same receiver object the form drives, not a separate one.
        /// </summary>
        readonly RSPClass rsp;

        public RSPClassTests(MainFormFixture fx)
        {
            frm = fx.frm;
            rsp = frm.rsp;
            // Runs once per test, because each test gets its own instance of this class.
            rsp.sdr_Start();
        }


        // The spectrum (dB, fft-shifted) of the next NFFT samples the receiver hands out.
        double[] NextSpectrum(out double freqMHz)
        {
            // A null i means nothing has been captured yet, so only the first block after
            // subscribing is kept. Because i is assigned last, seeing it set means q and the
            // frequency are set too. Both arrays are cloned so that the test owns its copy.
            double[] i = null, q = null;
            double f = 0;
            RSPClass.sdr_receiveEventHandler h = (s, e) =>
            {
                if (i != null) return;
                f = e.FreqMHz;
                q = (double[])e.QBuff.Clone();
                i = (double[])e.IBuff.Clone();
            };
            rsp.sdr_receiveEvent += h;
            Assert.True(WaitFor(() => i != null));
            rsp.sdr_receiveEvent -= h;
            freqMHz = f;

            // Buffers are sized to the receiver's NFFT; the output is fft-shifted, so bin NFFT/2
            // is the tuned frequency.
            ProcessSpectrum ps = new ProcessSpectrum();
            ps.realOutBuff = new double[rsp.NFFT];
            ps.imagOutBuff = new double[rsp.NFFT];
            ps.FFTwindowBuff = new double[rsp.NFFT];
            ps.FFTwindowNumber = 3;
            double[] db = new double[rsp.NFFT];
            ps.processSpectrum(i, q, db, rsp.NFFT);
            return db;
        }

        /// <summary>
        /// Returns the first index of the highest value; an empty array gives 0.
        /// </summary>
        static int Peak(double[] db)
        {
            int p = 0;
            for (int k = 1; k < db.Length; k++)
                if (db[k] > db[p]) p = k;
            return p;
        }

        [Fact]
        public void DeviceList_HoldsTheStandInReceiver()
        {
            // filled by sdr_getDevices when frmMain started
            frmMain.RSPList d = frm.RSPcurrentDevices.deviceList[0];
            Assert.Equal(255, d.hardwareVersion);
            Assert.Equal("RSP1A", d.deviceName);
            Assert.Equal("STANDIN001", d.strSerialNumber);
            Assert.Equal(1, d.deviceAvailable);
            Assert.Equal(RSPClass.mir_sdr_DeviceType_t.RSP1A, rsp.sdr_RSPdeviceType);
        }

        [Fact]
        public void ReceiveEvent_SpectrumPeaksAtTheCarrierOffset_AtItsLevel()
        {
            // 2.048 MHz IF: the samples come at a quarter of the 8.192 MHz sampling rate.
            rsp.fsMHz = 8.192;
            // With these settings one bin is 2.048 / NFFT MHz wide, which the offset check below
            // relies on.
            rsp.IFtype = RSPClass.mir_sdr_If_kHzT.mir_sdr_IF_2_048;
            rsp.bwType = RSPClass.mir_sdr_Bw_MHzT.mir_sdr_BW_1_536;
            frm.setGainReduction(-40, false);
            rsp.sdr_setRxFreqMHz(10.0);

            double freqMHz;
            double[] db = NextSpectrum(out freqMHz);
            int peak = Peak(db);
            // Read again so that m_gRdBsystem holds the gain now in use before it is subtracted.
            rsp.sdr_getCurrentGainReduction();

            Assert.Equal(10.0, freqMHz);
            // Worked example: with NFFT 2048 a bin is 0.001 MHz, so a peak at bin 1024 + 100 gives
            // an offset of 0.1 MHz.
            Assert.Equal(0.1, (peak - rsp.NFFT / 2) * 2.048 / rsp.NFFT, 4);
            // Adding back the system gain reduction must leave the carrier's input level, -40 dBm
            // within 1 dB.
            Assert.InRange(db[peak] - rsp.m_gRdBsystem, -41.0, -39.0);
        }

        [Fact]
        public void ReferenceLevelChange_SendsNewGains_RaisesGainEvent_LevelStays()
        {
            rsp.sdr_setRxFreqMHz(10.0);
            double[] level = new double[2];
            int[] gain = new int[2];
            double[] refLevels = { -20, -60 };
            for (int n = 0; n < 2; n++)
            {
                // The table entry expected for each reference level is looked up before the change
                // is made.
                RSPClass.GainTableEntry g = rsp.gainTable[rsp.sdr_getGainTableIndex(refLevels[n])];
                RSPClass.SDRgainChangeEventArgs seen = null;
                // Records the gain change event so that its LNA and system reductions can be
                // compared with the receiver's own.
                RSPClass.sdr_gainChangeEventHandler h = (s, e) => seen = e;
                rsp.sdr_gainChangeEvent += h;
                frm.setGainReduction(refLevels[n], false);
                Assert.True(WaitFor(() => seen != null));
                rsp.sdr_gainChangeEvent -= h;

                rsp.sdr_getCurrentGainReduction();
                Assert.Equal(refLevels[n], rsp.m_referenceLevel);
                Assert.Equal(g.IFgainReduction, rsp.m_gRdB);
                Assert.Equal((int)seen.lnaGRdB, rsp.m_lnaGRdB);
                Assert.Equal((int)seen.gRdBsystem, rsp.m_gRdBsystem);

                double freqMHz;
                double[] db = NextSpectrum(out freqMHz);
                // The level with gain removed is kept for each reference level.
                level[n] = db[Peak(db)] - rsp.m_gRdBsystem;
                gain[n] = rsp.m_gRdBsystem;
            }
            // The gains must differ, yet the corrected levels must agree within 1 dB, so the gain
            // reduction is fully allowed for.
            Assert.NotEqual(gain[0], gain[1]);
            Assert.InRange(level[1] - level[0], -1.0, 1.0);
        }

        // Chooses the receiver again from the device list, as the user does, with the stand-in
        // set to another model (null: its default, the RSP1A).
        void SelectReceiver(string hwId)
        {
            // Setting the variable to null removes it. The private device-list handler then
            // chooses the receiver again with a null sender, and streaming is restarted.
            Environment.SetEnvironmentVariable("RX_HW_ID", hwId);
            typeof(frmMain).GetMethod("cmbAvailableRSPlist_SelectedIndexChanged", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(frm, new object[] { null, EventArgs.Empty });
            rsp.sdr_Start();
        }

        [Fact]
        public void OtherModel_GetsTheTablesLNAreduction_NoOverload_LevelRight()
        {
            // An RSPdx has LNA states 0-27: the table's RSP1A state 3 at -60 dBm stands for its 9.
            SelectReceiver("4");
            try
            {
                Assert.Equal(RSPClass.mir_sdr_DeviceType_t.RSPdx, rsp.sdr_RSPdeviceType);
                rsp.fsMHz = 8.192;
                rsp.IFtype = RSPClass.mir_sdr_If_kHzT.mir_sdr_IF_2_048;
                rsp.bwType = RSPClass.mir_sdr_Bw_MHzT.mir_sdr_BW_1_536;
                rsp.sdr_setRxFreqMHz(10.0);
                frm.setGainReduction(-60, false);
                // The LNA reduction sent to the receiver is the RSPdx state 9, not the table's
                // RSP1A state 3.
                Assert.Equal(9, rsp.sdrPlay.RSP_LNAGainReduction);

                double freqMHz;
                double[] db = NextSpectrum(out freqMHz);
                rsp.sdr_getCurrentGainReduction();
                Assert.InRange(db[Peak(db)] - rsp.m_gRdBsystem, -41.0, -39.0);
                // The overload flag must clear within a second, so this gain does not overload the
                // receiver.
                Assert.True(WaitFor(() => !rsp.ADC_Overload_flag, 1000));
            }
            finally
            {
                // In finally, so the default model is restored even when an assertion fails.
                SelectReceiver(null);
            }
        }

        [Fact]
        public void PauseStreaming_StopsTheEvents_ClearingItResumes()
        {
            int events = 0;
            // The handler runs on the receiver's thread, hence Interlocked and Volatile for the
            // count.
            RSPClass.sdr_receiveEventHandler h = (s, e) =>
            {
                // as the sweep does: pause until the block is processed
                Interlocked.Increment(ref events);
                rsp.pauseStreaming = true;
            };
            rsp.sdr_receiveEvent += h;
            Assert.True(WaitFor(() => Volatile.Read(ref events) == 1));
            // After 200 ms the count must still be 1, so no block was sent while paused.
            Thread.Sleep(200);
            Assert.Equal(1, Volatile.Read(ref events));

            // Clearing the flag must let exactly one more block through, which pauses streaming
            // again.
            rsp.pauseStreaming = false;
            Assert.True(WaitFor(() => Volatile.Read(ref events) == 2));
            rsp.sdr_receiveEvent -= h;
            // Cleared once more after unsubscribing, so streaming is left running for later tests.
            rsp.pauseStreaming = false;
        }

        void ClickGainsEdit()
        {
            // The private click handler is invoked with a null sender, as for a button press.
            typeof(frmMain).GetMethod("btnGainsEdit_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(frm, new object[] { null, EventArgs.Empty });
        }

        static T Control<T>(Form f, string name)
        {
            // Reads a private control field of the form by name; a wrong name makes GetField
            // return null, and the GetValue call then throws.
            return (T)f.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
        }

        [Fact]
        public void GainsEdit_GainForTheCurrentReferenceLevelReachesTheReceiver()
        {
            // The editor must open on the table row for the current reference level of -100 dBm.
            frm.refLevel_dBm = -100;
            frm.setGainReduction(frm.refLevel_dBm, false);
            ClickGainsEdit();
            frmGainsEdit ed = frm.gainsEditDialogue;
            Assert.Equal(rsp.sdr_getGainTableIndex(-100), Control<ListBox>(ed, "lstReferenceLevels").SelectedIndex);

            // Changing the IF gain reduction in the editor is sent to the receiver at once; the
            // test then polls until the receiver reports 45.
            Control<NumericUpDown>(ed, "nmIFgainReduction").Value = 45;
            Assert.Equal(45, rsp.sdrPlay.RSP_IFGainReduction);
            Assert.True(WaitFor(() => { rsp.sdr_getCurrentGainReduction(); return rsp.m_gRdB == 45; }));
            ed.Close();
        }

        [Fact]
        public void GainsEdit_ClosingLetsTheButtonOpenItAgain()
        {
            ClickGainsEdit();
            frmGainsEdit first = frm.gainsEditDialogue;
            // A second click while the editor is open keeps the same instance.
            ClickGainsEdit();
            Assert.Same(first, frm.gainsEditDialogue);

            // Closing clears the active flag, so the next click builds a new editor.
            first.Close();
            Assert.False(frm.GainEditActive);
            ClickGainsEdit();
            Assert.NotSame(first, frm.gainsEditDialogue);
            Assert.True(frm.GainEditActive);
            frm.gainsEditDialogue.Close();
        }
    }
}
