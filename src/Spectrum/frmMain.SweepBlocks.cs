/*
 * Builds one wide spectrum from a series of narrow blocks. Each block's FFT output is cut down to
 * its valid slice and written into multiblockSweepBuff at an offset of currentBlock × slice width.
 * sweepEndEvent is raised after every block; on the last block it is raised with sweepEndedFlag
 * true while dispReadyFlagLock is held, and then the tuning frequency and block index go back to
 * their start values. The receive handler copies I/Q data only while a sweep thread is running,
 * and then sets blockFurtherData, pauses streaming and raises mBlockDataReadyFlag together, so
 * events are dropped until the block is processed. Settings updates stop and join the sweep thread
 * before replacing the settings. The file also removes clock spurs and declares plain data types,
 * delegates and enums.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.IO.Ports;
using Timer = System.Windows.Forms.Timer;

namespace Spectrum
{
    public partial class frmMain : Form
    {
        #region Public class for handling the sweeping control

        public partial class SweepControl
        {
            #region Sweep state types and declarations      
            enum sdr_sweepStatus { Idle, Starting, Running, Complete };
            #endregion  

            //=================================// Multi-block Non-Zero-IF Routine \\============//
            private void multiBlockSweep_NonZeroIF()
            {
                int cutStart = 0;
                useDummyData = false; // use good data
                if (useDummyData)  // dummy data
                {
                    for (int k = 0; k < currentSettings.sweepNFFT; k++)
                        sweepBuff[k] = (currentSettings.currentBlock * 10) + -150;
                }
                double binSize = 0;
                int startBin = 0;
                int numBins = 0;
                if (currentSettings.use_IF_2048)
                {
                    // In 2048 kHz IF mode the kept slice is 1 MHz wide and centred on the middle
                    // bin. For example, with SamplingRateMHz 8 and sweepNFFT 2048, binSize is
                    // 8e6/4/2048 = 976.5625 Hz, startBin is 1024 − 512 = 512 and numBins is 1024.
                    binSize = currentSettings.SamplingRateMHz * 1e6 / 4 / currentSettings.sweepNFFT;
                    startBin = currentSettings.sweepNFFT / 2 - (int)(0.5e6 / binSize);
                    numBins = (int)(1e6 / binSize);
                }
                if (currentSettings.use_IF_450)
                {
                    binSize = currentSettings.SamplingRateMHz * 1e6 / 2 / currentSettings.sweepNFFT;
                    startBin = currentSettings.sweepNFFT / 2 - (int)(0.25e6 / binSize);
                    numBins = (int)(1e6 / binSize);
                    numBins /= 2;
                }
                // cutStart holds the slice width, so every block occupies the same number of
                // entries in the combined buffer.
                cutStart = numBins;

                // extract valid spectrum bins, ignoring the rest
                int multiBuffIndex = currentSettings.currentBlock * cutStart;
                for (int m = 0; m < numBins; m++)
                {
                    multiblockSweepBuff[m + multiBuffIndex] = sweepBuff[m + startBin];
                }
                // For a block that is not the last, listeners get a partial update with
                // sweepEndedFlag false. The tuning frequency then moves up by exactly the slice
                // width (1 MHz or 0.5 MHz), so adjacent slices meet without a gap.
                if (currentSettings.currentBlock < currentSettings.numBlocks - 1)
                {
                    int multiBlockBins = cutStart * currentSettings.numBlocks;
                    sweepEndedFlag = false;
                    SweepEventArgs args = new SweepEventArgs(multiblockSweepBuff, multiBlockBins, true, currentSettings.numBlocks, currentSettings.currentBlock, sweepEndedFlag, 1.0, 0);
                    sweepEndEvent?.Invoke(args);
                    currentSettings.currentBlock++;
                    if (currentSettings.use_IF_2048)
                    {
                        currentSettings.currentFreqMHz += 1;
                    }
                    if (currentSettings.use_IF_450)
                    {
                        currentSettings.currentFreqMHz += 0.5;
                    }
                }
                else  // done with sweep
                {
                    sweepTime = measureTime(false);
                    int multiBlockBins = cutStart * currentSettings.numBlocks;
                    // Holding dispReadyFlagLock means a reader that takes the same lock sees
                    // sweepEndedFlag true only while this final event is being delivered. It is
                    // cleared again before the lock is released.
                    lock (dispReadyFlagLock)     // To guarantee dispReadyFlag synchronisation, both for read and write
                    {
                        sweepEndedFlag = true;
                        SweepEventArgs args = new SweepEventArgs(multiblockSweepBuff, multiBlockBins, true, currentSettings.numBlocks, currentSettings.currentBlock, sweepEndedFlag, 1.0, 0);
                        sweepEndEvent?.Invoke(args);
                        sweepEndedFlag = false;
                    }
                    if (currentSettings.use_IF_2048)
                    {
                        // Tuning goes back to half a slice above startFreqMHz, so the first
                        // block's slice begins at startFreqMHz. For example, a start of 100 MHz
                        // gives a tuning of 100.5 MHz in 2048 mode.
                        currentSettings.currentFreqMHz = currentSettings.startFreqMHz + 0.5;  // reset
                    }
                    else if (currentSettings.use_IF_450)
                    {
                        currentSettings.currentFreqMHz = currentSettings.startFreqMHz + 0.25;  // reset
                    }
                    currentSettings.currentBlock = 0; // also reset before next pass
                    if (DebugVersion)
                        Console.WriteLine("Sweep thread multi NZIF: Sweep completed" + " - numFreqSets = " + numFreqSets.ToString());
                    if (DebugVersion)
                        Console.WriteLine("");
                    // numFreqSets counts per sweep and is cleared once each full sweep completes.
                    numFreqSets = 0;
                }
            }

            //=================================// Multi-block Zero-IF Routine \\============//
            private void multiBlockSweep_ZeroIF()
            {
                double binSize;
                int startBin;
                int cutStart;
                double actualStepFreq;
                double spanBin;
                // When useDummyData is set, each bin of a block gets the level −150 + 10 ×
                // currentBlock. Block 2, for example, reads −130, which makes the block order
                // visible in the display.
                if (useDummyData) // dummy data
                {
                    for (int k = 0; k < currentSettings.sweepNFFT; k++)
                        sweepBuff[k] = (currentSettings.currentBlock * 10) + -150;
                }
                // Zero IF uses the full sampling rate. With SamplingRateMHz 2 and sweepNFFT 2048,
                // binSize is 976.5625 Hz.
                binSize = currentSettings.SamplingRateMHz * 1e6 / currentSettings.sweepNFFT;
                cutStart = 0;
                actualStepFreq = 0;
                // The slice starts offsetFromDC above the centre bin. For example, an offset of
                // 0.1 MHz gives (int)102.4 = 102, so startBin is 1024 + 102 = 1126.
                startBin = currentSettings.sweepNFFT / 2 + (int)((offsetFromDC * 1e6) / binSize);
                // The startBin terms cancel, so cutStart is the block bandwidth in bins. For
                // example, a blkBandwidth of 0.8 MHz at 976.5625 Hz per bin gives 819.
                cutStart = startBin + (int)((blkBandwidth * 1e6) / binSize) - startBin;
                // spanBin is the whole requested span in bins. This is the count reported to
                // listeners in zero-IF mode.
                spanBin = (int)((currentSettings.spanFreqMHz * 1e6) / binSize);
                actualStepFreq = blkBandwidth;
                currentSettings.MagFactor = 1.0;
                // extract valid spectrum bins, ignoring the rest
                int multiBuffIndex = currentSettings.currentBlock * cutStart;
                for (int m = 0; m < cutStart; m++)
                {
                    multiblockSweepBuff[m + multiBuffIndex] = sweepBuff[m + startBin];
                }
                if (currentSettings.currentBlock < currentSettings.numBlocks - 1)
                {
                    int multiBlockBins = cutStart * currentSettings.numBlocks;
                    multiBlockBins = (int)spanBin;

                    sweepEndedFlag = false;
                    SweepEventArgs args = new SweepEventArgs(multiblockSweepBuff, multiBlockBins, true, currentSettings.numBlocks, currentSettings.currentBlock, sweepEndedFlag, 1.0, 0);
                    sweepEndEvent?.Invoke(args);
                    currentSettings.currentBlock++;
                    // The tuning steps by blkBandwidth, the same width as the slice that was just
                    // extracted.
                    currentSettings.currentFreqMHz += actualStepFreq;
                }
                else  // done with sweep
                {
                    sweepTime = measureTime(false);
                    int multiBlockBins = (int)spanBin;
                    lock (dispReadyFlagLock)
                    {
                        sweepEndedFlag = true;
                        SweepEventArgs args = new SweepEventArgs(multiblockSweepBuff, multiBlockBins, true, currentSettings.numBlocks, currentSettings.currentBlock, sweepEndedFlag, 1.0, 0);
                        sweepEndEvent?.Invoke(args);
                        sweepEndedFlag = false;    // Reset sweep indicator variable
                    }
                    // Tuning is reset to offsetFromDC below startFreqMHz. The slice taken
                    // offsetFromDC above the centre therefore begins at startFreqMHz.
                    currentSettings.currentFreqMHz = currentSettings.startFreqMHz - offsetFromDC;  // reset
                    currentSettings.currentBlock = 0; // also reset before next pass
                    if (DebugVersion)
                        Console.WriteLine("Sweep thread multi ZIF: Sweep completed" + " - numFreqSets = " + numFreqSets.ToString());
                    if (DebugVersion)
                        Console.WriteLine("");
                    numFreqSets = 0;
                }
            }


            //=================================// Removal of single ADC clock spurs \\============//
            private void removeClockSpurs(double[] buff, int buffItems)
            {
                int binOffset = 0;
                int spurBin = 0;
                int spurWidth;
                double minFreq = 0, maxFreq = 0;
                double binSize = 0;
                double mean = 0;

                // binSize and all frequencies in this method are in MHz, unlike the sweep
                // routines, which work in Hz.
                double spurSpacing = 24.0;  // Each module has a 24MHz clock
                double freq = spurSpacing;
                int maxHarmonic = 83;   // Number of (spurSpacing) harmonics to consider spurs

                if (currentSettings.use_IF_Zero)   // Zero IF mode
                {
                    binSize = currentSettings.SamplingRateMHz / currentSettings.sweepNFFT;
                    // In zero-IF mode the block's range comes from its index. For example, with a
                    // start of 100 MHz, block 2 and a blkBandwidth of 0.8 MHz, the range is 101.6
                    // to 102.4 MHz before the rounding adjustments.
                    minFreq = currentSettings.startFreqMHz + currentSettings.currentBlock * blkBandwidth;
                    maxFreq = minFreq + blkBandwidth;
                    minFreq -= 0.1;  // Allow for rounding problems
                    maxFreq -= 0.1;  // Allow for rounding problems
                }
                else if (currentSettings.use_Low_IF && currentSettings.use_IF_450) // Low IF 450kHz mode
                {
                    binSize = currentSettings.SamplingRateMHz / 2 / currentSettings.sweepNFFT;
                    // binOffset matches the startBin that multiBlockSweep_NonZeroIF uses for the
                    // 450 kHz slice, so bin 0 of the slice corresponds to minFreq.
                    binOffset = currentSettings.sweepNFFT / 2 - (int)(0.25 / binSize);
                    minFreq = currentSettings.currentFreqMHz - 0.25;
                    maxFreq = currentSettings.currentFreqMHz + 0.25;
                }
                else if (currentSettings.use_Low_IF && currentSettings.use_IF_2048) // Low IF 2048kHz mode
                {
                    binSize = currentSettings.SamplingRateMHz / 4 / currentSettings.sweepNFFT;
                    binOffset = currentSettings.sweepNFFT / 2 - (int)(0.5 / binSize);
                    minFreq = currentSettings.currentFreqMHz - 0.5;
                    maxFreq = currentSettings.currentFreqMHz + 0.5;
                }

                // If the block's upper edge is below 24 MHz, no harmonic can fall inside it.
                if (maxFreq < spurSpacing)  // No spurs
                    return;

                // Calculate spur width based on 50uS max spur width at high frequency samplings
                spurWidth = (int)(50.0e-6 / binSize);   // Tpp value converted to bins
                if (spurWidth < 4)
                    spurWidth = 4;   // Set minimum value

                // Calculate spur position limits in terms of FFT bins and remove
                for (int j = 1; j <= maxHarmonic; j++)  // Acceptable upper frequency limit for removal
                {
                    // Harmonics are tested from 24 MHz up to 83 × 24 = 1992 MHz.
                    freq = j * spurSpacing;  // Spur frequency
                    if ((freq >= minFreq) && (freq <= maxFreq))   // If the spur is in the current sweep range
                    {
                        // Calculate signal mean over the buffer
                        mean = 0;
                        // The mean is taken over the first buffItems entries and includes the spur
                        // itself. If buffItems is zero, the division gives NaN.
                        for (int m = 0; m < buffItems; m++)
                            mean += buff[m];
                        mean /= buffItems;

                        if (currentSettings.use_IF_Zero)
                        {
                            spurBin = (int)((freq - minFreq) / binSize);   // Center position of spur in bins
                            spurBin += buffItems / 2;
                        }
                        if ((currentSettings.use_Low_IF && currentSettings.use_IF_450) || (currentSettings.use_Low_IF && currentSettings.use_IF_2048))
                        {
                            // Continuing the 2048 mode example, a tuning of 24.3 MHz gives a
                            // minFreq of 23.8. The 24 MHz spur is then (int)204.8 = 204 bins in,
                            // so spurBin is 512 + 204 = 716.
                            spurBin = binOffset + (int)((freq - minFreq) / binSize);
                        }

                        // Remove the spur
                        for (int k = -spurWidth; k < spurWidth; k++)
                        {
                            // The bounds are checked against the array length, not buffItems, so a
                            // spur near either edge is only partly overwritten.
                            if ((spurBin + k) >= 0 && (spurBin + k) < buff.Length)
                                buff[spurBin + k] = mean;
                        }
                        // Only the first harmonic found inside the range is removed in each call.
                        return;
                    }
                }
            }

            //==============================// sdr_RecieveEventHandler for I/Q stream \\===========================//
            /// <summary>
            /// Copies the I/Q buffers of the current receive event into iBuf[] and qBuf[],
            /// then pauses streaming and flags that a block of data is ready for processing.
            /// </summary>
            public void sdr_ReceiveEventHandler(object sender, RSPClass.SDRReceiveEventArgs e)
            {
                // While a previous block is still waiting to be processed, every new event is
                // discarded.
                if (blockFurtherData)
                    return;
                if (DebugVersion)
                    Console.WriteLine("Sweep thread REH: RX event - Freq = " + e.FreqMHz);

                bool treatEventAsValid = false;
                // write current Rx block buffers to local buffers
                lock (sweepThreadCanRunLock)
                {
                    // The running flags are read under sweepThreadCanRunLock, so this check is
                    // consistent with code that changes them under the same lock. Events that
                    // arrive when no sweep thread runs are ignored.
                    if (singleSweepThreadIsRunning || multiSweepThreadIsRunning)
                        treatEventAsValid = true;
                    else
                        treatEventAsValid = false;
                }
                if (treatEventAsValid)
                {
                    // Only the first sweepNFFT samples are copied, under the lock that
                    // rsp.streamBuffLock provides for the stream buffers.
                    lock (rsp.streamBuffLock)
                    {
                        for (int k = 0; k < currentSettings.sweepNFFT; k++)
                        {
                            iBuf[k] = e.IBuff[k];     // only take the first values dur to 2048
                            qBuf[k] = e.QBuff[k];
                        }
                    }

                    // All three flags change under mBlockDataReadyLock. A consumer that finds
                    // mBlockDataReadyFlag set under this lock therefore also sees that streaming
                    // is paused and that further events are blocked.
                    lock (mBlockDataReadyLock)
                    {
                        if (DebugVersion)
                            Console.WriteLine("Sweep thread REH: Data locked");
                        blockFurtherData = true;  // block further data events until we're done here
                        rsp.pauseStreaming = true;  // pause streaming until we are done processing
                        mBlockDataReadyFlag = true; // set new data available         
                    }
                }
                else
                {
                    if (DebugVersion)
                        Console.WriteLine("Sweep thread REH: RX event ignored - Freq = " + e.FreqMHz);
                }
            }

            // Updates the current sweep settings center frequency value
            public void updateCentreFreq(SweepSettings newSettings)
            {
                currentSettings.centreFreqMHz = newSettings.centreFreqMHz;
                // The span is kept and re-centred. For example, a centre of 100 MHz and a span of
                // 10 MHz give 95 to 105 MHz; resetSweep then tunes to 95.5 MHz in 2048 mode.
                currentSettings.startFreqMHz = currentSettings.centreFreqMHz - (currentSettings.spanFreqMHz / 2);
                currentSettings.stopFreqMHz = currentSettings.centreFreqMHz + (currentSettings.spanFreqMHz / 2);
                resetSweep();
            }

            /// <summary>
            /// The start values here match the end-of-sweep resets in the two sweep routines. If no
            /// IF mode flag is set, currentFreqMHz is left unchanged but the block index is still
            /// cleared.
            /// </summary>
            public void resetSweep()
            {
                if (currentSettings.use_IF_2048)
                {
                    currentSettings.currentFreqMHz = currentSettings.startFreqMHz + 0.5;  // reset
                }
                else if (currentSettings.use_IF_450)
                {
                    currentSettings.currentFreqMHz = currentSettings.startFreqMHz + 0.25;  // reset
                }
                else if (currentSettings.use_IF_Zero)
                {
                    currentSettings.currentFreqMHz = currentSettings.startFreqMHz - offsetFromDC;  // reset
                }
                currentSettings.currentBlock = 0;
            }

            // Updates the current sweep settings value
            public void updateSweepSettings(SweepSettings newSettings)
            {
                // The running sweep thread is stopped and has exited before the new settings
                // reach it, so it never finishes a block with them.
                singleSweepThreadCanRun = false;
                multiSweepThreadCanRun = false;
                // Join blocks the caller until the sweep thread exits. It is skipped if no thread
                // was ever created.
                if (SweepProcessThread != null) SweepProcessThread.Join();
                currentSettings = newSettings;
                // initSweepControl runs against the newly assigned settings object.
                initSweepControl();
            }

            public void updateNFFT(SweepSettings newSettings)
            {
                currentSettings.sweepNFFT = newSettings.sweepNFFT;
                // The resolution is recalculated after the new sweepNFFT has been stored, so it
                // reflects the new value. No other settings field is copied.
                spectrumResolution = CalcResolutionBandwidth();
            }

            /// <summary>
            /// Calling this with start true restarts the stopwatch. Calling it with false stops it,
            /// stores the elapsed milliseconds in elapsedMs and returns them. The start call returns the
            /// last stored value.
            /// </summary>
            private long measureTime(bool start)
            {
                // The sweep routines make the stop call on the final block and keep the result in
                // sweepTime.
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
        }
        #endregion

        /// <summary>
        /// A field-only holder for tracking generator state, DDS pin numbers and PPM correction; it
        /// has no behaviour of its own.
        /// </summary>
        public class TrackingGenerator
        {
            public TrackingMode_t CurrentMode;
            public bool TrackingRunning;
            public bool TrackGenEnabled;
            public double TrackStartFreq;
            public double TrackStopFreq;
            public double TrackStepFreq;
            public double TrackStepTime;
            public double SpotFreq;
            public double[] SignalLevelBuff;
            public int DDStype;
            public double MaxFreq;
            public int DDSresetPin;
            public int DDSdataPin;
            public int DDSupdatePin;
            public int DDSclockPin;
            public int DDSsyncOutPin;
            public double PPMcorrection;
            public bool ControlsEnabled;
        }

        public delegate void BlockReadyToPlotHandler(SweepEventArgs e);

        /// <summary>
        /// Holds one entry of the device list. The numeric fields have string forms held alongside
        /// them.
        /// </summary>
        public struct RSPList
        {
            public int serialNumber;
            public int deviceNumber;
            public int hardwareVersion;
            public int deviceAvailable;
            public string deviceName;
            public string strSerialNumber;
            public string strDeviceNumber;
        }

        public struct RSPstatus
        {
            public RSPList[] deviceList;
            public int currentRSPidx;
            public RSPClass.mir_sdr_DeviceType_t currentDevice;
            public string currentDeviceName;
        }

        public delegate void SpecDisplayResizeDelegate(ResizeEventArgs args);
        public delegate void SpectrumResizeRequestHandler(object sender, ResizeEventArgs e);

        /// <summary>
        /// The values are explicit. 2 is not assigned, and Unknown is 255.
        /// </summary>
        public enum TrackGenType_t
        {
            AD9850 = 0,
            AD9851 = 1,
            Custom = 3,
            Unknown = 255
        }

        /// <summary>
        /// The members start at 1, so default(TrackingMode_t), which is 0, matches none of them.
        /// </summary>
        public enum TrackingMode_t
        {
            Off = 1,
            Spot = 2,
            Calibration = 3,
            Tracking = 4
        }

        public delegate void WaterfallResizeRequestHandler(object sender, ResizeEventArgs e);
    }
}
