using System.Diagnostics;
using System.Threading;
using SDRplayNameSpace;
using Xunit;

namespace Spectrum.Tests
{
    // The program's SDRPlay class against the receiver API stand-in (stubs/sdrplay_api).
    public class SDRPlayTests
    {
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
            sdr.SDRPlay_receiveEvent += (s, e) => Interlocked.Increment(ref blocks);
            Assert.True(sdr.InitaliseDevice());
            Assert.True(WaitFor(() => Volatile.Read(ref blocks) > 2));

            sdr.RSP_RxFrequency = 100.0;
            sdr.RSP_GainUpdate(40, 3);
            Assert.True(sdr.UpdateParameters());

            Assert.True(sdr.UninitaliseDevice());
            int stopped = Volatile.Read(ref blocks);
            Thread.Sleep(50);
            Assert.Equal(stopped, Volatile.Read(ref blocks));
            sdr.APIDetach();
        }

        [Fact]
        public void ReleaseDeviceWhileStreamingEndsTheStream()
        {
            int blocks = 0;
            SDRPlay sdr = StartReceiver();
            sdr.SDRPlay_receiveEvent += (s, e) => Interlocked.Increment(ref blocks);
            Assert.True(sdr.InitaliseDevice());
            Assert.True(WaitFor(() => Volatile.Read(ref blocks) > 2));

            Assert.True(sdr.ReleaseDevice());
            int stopped = Volatile.Read(ref blocks);
            Thread.Sleep(50);
            Assert.Equal(stopped, Volatile.Read(ref blocks));
        }

        [Fact]
        public void OverloadIsAcknowledgedUntilCorrected()
        {
            int overloadEvents = 0;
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
                Assert.True(WaitFor(() => Volatile.Read(ref overloadEvents) == 1));

                // Only an acknowledged overload reports its end, which less gain brings.
                sdr.RSP_GainUpdate(59, 9);
                Assert.True(sdr.UpdateParameters());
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
