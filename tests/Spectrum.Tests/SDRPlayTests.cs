/*
 * Tests for the program's SDRPlay class, run against the receiver API the test process loads. The
 * class is driven through attach, device query, selection, initialisation, parameter updates and
 * teardown. StartReceiver gives most tests an attached, selected device whose parameters have
 * already been read. Each test then subscribes to the receive or event callbacks, initialises
 * streaming, and asserts on what the callbacks deliver. The counters these handlers share with the
 * test are raised with Interlocked and read with Volatile, because the handlers may run on a
 * thread other than the test's.
 */
using System.Diagnostics;
using System.Threading;
using SDRplayNameSpace;
using Xunit;

namespace Spectrum.Tests
{
    // The program's SDRPlay class against the receiver API stand-in (stubs/sdrplay_api).
    public class SDRPlayTests
    {
        /// <summary>
        /// Each step needs the one before it: devices are queried only after attach, and the index
        /// chosen from that query is what SelectDevice and GetDeviceParameters act on. The asserts
        /// pin the single device the API reports.
        /// </summary>
        static SDRPlay StartReceiver()
        {
            SDRPlay sdr = new SDRPlay();
            Assert.True(sdr.APIAttach());
            Assert.True(sdr.QueryDevices());
            Assert.Equal(1, sdr.RSP_NumberOfDevices);
            Assert.Equal(255u, sdr.RSP_AttachedDevices[0]);
            Assert.Equal("STANDIN001", sdr.RSP_AttachedSerialNumbers[0]);
            sdr.RSP_ChosenDeviceIdx = 0;
            Assert.True(sdr.SelectDevice());
            Assert.True(sdr.GetDeviceParameters());
            return sdr;
        }

        /// <summary>
        /// Polls every 5 ms for up to 2 s and returns a final check, so a condition that comes true
        /// at the deadline still passes. Unlike TestHost.WaitFor, it pumps no window messages.
        /// </summary>
        static bool WaitFor(System.Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 2000)
                Thread.Sleep(5);
            return done();
        }

        [Fact]
        public void StreamsRetunesAndStops()
        {
            int blocks = 0;
            SDRPlay sdr = StartReceiver();
            // The handler is attached before InitaliseDevice, so blocks that arrive straight after
            // start are counted too.
            sdr.SDRPlay_receiveEvent += (s, e) => Interlocked.Increment(ref blocks);
            Assert.True(sdr.InitaliseDevice());
            // More than two blocks shows a running stream rather than one stray callback.
            Assert.True(WaitFor(() => Volatile.Read(ref blocks) > 2));

            sdr.RSP_RxFrequency = 100.0;
            sdr.RSP_GainUpdate(40, 3);
            Assert.True(sdr.UpdateParameters());

            // A retune sent with an extension (RSPdx) setting is confirmed too.
            sdr.RSPdx_Antenna_Select = 1;
            sdr.RSP_RxFrequency = 50.0;
            Assert.True(sdr.UpdateParameters());

            // A frequency the receiver refuses is never confirmed; stream processing resumes anyway.
            sdr.RSP_RxFrequency = 3000.0;
            // The refused retune makes UpdateParameters return false, and stream processing must
            // still not stay suspended.
            Assert.False(sdr.UpdateParameters());
            Assert.Equal(0, sdr.RSP_SuspendStreamBProcessing);

            Assert.True(sdr.UninitaliseDevice());
            // Snapshots the count, waits 50 ms and compares, so any block delivered after
            // UninitaliseDevice fails the test.
            int stopped = Volatile.Read(ref blocks);
            Thread.Sleep(50);
            Assert.Equal(stopped, Volatile.Read(ref blocks));
            sdr.APIDetach();
        }

        [Fact]
        public void DualTuner_TunerBGainReachesTunerB()
        {
            uint eventGain = 0;
            System.Environment.SetEnvironmentVariable("RX_HW_ID", "3");
            try
            {
                SDRPlay sdr = new SDRPlay();
                Assert.True(sdr.APIAttach());
                Assert.True(sdr.QueryDevices());
                // The RSPduo mode and tuner choices are set before SelectDevice, which is the call
                // that uses them.
                sdr.RSPduo_Operating_Mode = SDRPlay.sdrplay_api_RspDuoModeT.sdrplay_api_RspDuoMode_Dual_Tuner;
                sdr.RSPduo_Tuner_Resource_Selected = SDRPlay.sdrplay_api_TunerSelectT.sdrplay_api_Tuner_Both;
                sdr.RSPduoProgrammedTuner = SDRPlay.sdrplay_api_TunerSelectT.sdrplay_api_Tuner_B;
                Assert.True(sdr.SelectDevice());
                Assert.True(sdr.InitaliseDevice());
                unsafe
                {
                    // EventParams is a pointer, so reading the gain needs the unsafe block.
                    sdr.SDRPlay_eventEvent += (s, e) =>
                    {
                        if (e.eventId == SDRPlay.sdrplay_api_EventT.sdrplay_api_GainChange)
                            eventGain = (*e.EventParams).gainParams.gRdB;
                    };
                }

                // LNA state 3 of the RSPduo's ten is 20 dB.
                sdr.RSP_GainUpdate(40, 3);
                Assert.True(sdr.UpdateParameters());
                // The gain-change event must carry the 40 dB reduction sent for tuner B.
                Assert.True(WaitFor(() => eventGain == 40));
                // 40 dB gain reduction plus the 20 dB of LNA state 3 gives 60.
                Assert.Equal(60, sdr.RSP_SystemGainReduction);
                Assert.True(sdr.UninitaliseDevice());
                sdr.APIDetach();
            }
            finally
            {
                // Cleared in finally so later tests in the same process start without it, even
                // when an assert fails.
                System.Environment.SetEnvironmentVariable("RX_HW_ID", null);
            }
        }

        [Fact]
        public void ReleaseDeviceWhileStreamingEndsTheStream()
        {
            int blocks = 0;
            SDRPlay sdr = StartReceiver();
            sdr.SDRPlay_receiveEvent += (s, e) => Interlocked.Increment(ref blocks);
            Assert.True(sdr.InitaliseDevice());
            Assert.True(WaitFor(() => Volatile.Read(ref blocks) > 2));

            // ReleaseDevice alone, with no UninitaliseDevice before it, must stop the callbacks,
            // which the snapshot and 50 ms wait check.
            Assert.True(sdr.ReleaseDevice());
            int stopped = Volatile.Read(ref blocks);
            Thread.Sleep(50);
            Assert.Equal(stopped, Volatile.Read(ref blocks));
        }

        [Fact]
        public void OverloadIsAcknowledgedUntilCorrected()
        {
            int overloadEvents = 0;
            // Set before StartReceiver so the API sees it when the receiver starts; it is cleared
            // in finally.
            System.Environment.SetEnvironmentVariable("RX_CARRIERS", "100:-30");
            try
            {
                SDRPlay sdr = StartReceiver();
                sdr.SDRPlay_eventEvent += (s, e) =>
                {
                    if (e.eventId == SDRPlay.sdrplay_api_EventT.sdrplay_api_PowerOverloadChange)
                        Interlocked.Increment(ref overloadEvents);
                };
                sdr.RSP_RxFrequency = 100.0;
                sdr.RSP_GainUpdate(20, 0);
                Assert.True(sdr.InitaliseDevice());
                // Exactly one overload event is expected with gain reduction 20 and LNA state 0.
                Assert.True(WaitFor(() => Volatile.Read(ref overloadEvents) == 1));

                // Only an acknowledged overload reports its end, which less gain brings.
                sdr.RSP_GainUpdate(59, 9);
                Assert.True(sdr.UpdateParameters());
                // A second event is the end of the overload after the gain is lowered.
                Assert.True(WaitFor(() => Volatile.Read(ref overloadEvents) == 2));
                Assert.True(sdr.UninitaliseDevice());
                sdr.APIDetach();
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("RX_CARRIERS", null);
            }
        }
    }
}
