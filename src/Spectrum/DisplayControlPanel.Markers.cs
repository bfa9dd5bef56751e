/*
 * Implements the marker, peak-finding, trace-averaging, display-scaling and incoming-sweep
 * handling for a Windows Forms spectrum display control. Incoming sweep blocks are copied into
 * DataInputBuff under RawBuffLock, and dataReadyFlag is raised for the display loop, while
 * peak-hold, averaging and resampling work on per-trace buffers. FindPeaks fills a trace's Peaks
 * list, the first/next/previous buttons walk it through peaksCurrentPeak and CurrentPeakIdx, and
 * PlotPeaks draws it. Shared state includes the markers and traces arrays, currentMarker,
 * selectedTrace and markersInUse (refreshed only by PlotPeaks). UpdateSweepSettings must run
 * before SetTraceParams, which reads the stored sweep settings, and most setting handlers finish
 * by raising dispRefreshFlag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Spectrum
{
    public partial class DisplayControlPanel : UserControl
    {
        /// <summary>
        /// Draws every found peak of the trace with the shared PeakMarker object, reusing it for
        /// each peak, and only when peak finding is enabled. Non-current peaks are drawn as
        /// circles. The current peak gets a filled triangle only when no user marker is allocated
        /// to a trace, so it does not clash with a user marker.
        /// </summary>
        public void PlotPeaks(TraceClass trace, MarkerStyleT mStyle)
        {
            if (PeakFindEnabled)
            {
                // markersInUse is recomputed here on each plot, and the peak-navigation buttons
                // read it to decide whether to move the built-in PeakMarker.
                markersInUse = false;

                for (int i = 0; i < maxMarkers; i++)
                {
                    if (markers[i].AllocatedToTrace)
                    {
                        markersInUse = true;
                        break;
                    }
                }

                for (int i = 0; i < trace.peakNumPeaksFound; i++)
                {
                    PeakMarker.Frequency = trace.Peaks[i].Frequency;
                    PeakMarker.Level = trace.Peaks[i].Level;
                    PeakMarker.XReal = Display.ScopeDisp.XVirtToReal(trace.Peaks[i].Frequency);
                    PeakMarker.YReal = Display.ScopeDisp.YVirtToReal(trace.Peaks[i].Level);
                    PeakMarker.MagnitudeTrack = true;
                    PeakMarker.CurrentPeakNumber = i;

                    if (i == trace.CurrentPeakIdx)   // is this the current peak ?
                    {
                        if (!markersInUse)
                        {
                            Display.ScopeDisp.DrawMarker(PeakMarker, MarkerStyleT.FilledTriangleDown, true);
                        }
                    }
                    else
                    {
                        Display.ScopeDisp.DrawMarker(PeakMarker, MarkerStyleT.Circle, false);
                    }
                }
            }
        }

        /// <summary>
        /// Sets each point to -1000 so that the first CapturePeakTrace replaces every point with
        /// live data. The length comes from trace 0's RawBuffItems, whichever trace is cleared.
        /// </summary>
        public void ClearPeakTrace(int traceNum)
        {
            for (int i = 0; i < traces[0].RawBuffItems; i++)
            {
                traces[traceNum].PeakBuff[i] = -1000;
            }
        }

        /// <summary>
        /// Max-hold: each point keeps the larger of its held value and the latest raw sample, so
        /// over repeated sweeps PeakBuff holds the highest level seen per point.
        /// </summary>
        public void CapturePeakTrace(int traceNum)
        {
            for (int i = 0; i < traces[0].RawBuffItems; i++)
            {
                if (traces[traceNum].PeakBuff[i] < traces[traceNum].localRawBuff[i])
                {
                    traces[traceNum].PeakBuff[i] = traces[traceNum].localRawBuff[i];
                }
            }
        }

        /// <summary>
        /// Running average over the sub-block [startIdx, startIdx + subBlockLen). Each point
        /// becomes avg*(n-1)/n + raw/n, where n is currentAvgCount. For n = 1 the new sample
        /// replaces the average. For n = 2 it is half old and half new. Once n reaches
        /// numSweepsToAverage it stops growing, so the result becomes an exponential average: with
        /// 4 sweeps, each point is 0.75*old + 0.25*new.
        /// </summary>
        public void TraceAverage(int traceNumber, int startIdx, int subBlockLen)
        {
            double calcData;
            double currData;
            double currAverage;

            // On reset the whole average buffer, not just this sub-block, is seeded from the raw
            // buffer and n restarts at 1. The next loop then leaves those points equal to the raw
            // data.
            if (traceAverageReset[traceNumber])  // user has changed the average factor
            {
                for (int i = 0; i < traces[traceNumber].RawBuffItems; i++)
                {
                    traces[traceNumber].AverageBuff[i] = traces[traceNumber].localRawBuff[i];
                }
                traces[traceNumber].currentAvgCount = 1;
                traceAverageReset[traceNumber] = false;
            }

            for (int i = startIdx; i < startIdx + subBlockLen; i++)
            {
                double multiple = (traces[traceNumber].currentAvgCount - 1) / (traces[traceNumber].currentAvgCount);
                currData = (1 / traces[traceNumber].currentAvgCount) * traces[traceNumber].localRawBuff[i];
                currAverage = traces[traceNumber].AverageBuff[i];
                calcData = (multiple * currAverage) + currData;
                traces[traceNumber].AverageBuff[i] = calcData;
            }

            // n increases once per call and is clamped to numSweepsToAverage, which comes from the
            // combo text and may be any number.
            if (traces[traceNumber].currentAvgCount < numSweepsToAverage)
            {
                traces[traceNumber].currentAvgCount++;
                if (traces[traceNumber].currentAvgCount > numSweepsToAverage)
                {
                    traces[traceNumber].currentAvgCount = numSweepsToAverage;
                }
            }
        }

        /// <summary>
        /// Changing the sweep count flags every trace for a reset, so each restarts its average on
        /// its next TraceAverage call instead of mixing old weights with the new count.
        /// </summary>
        private void cmbNumSweepsToAverage_SelectedIndexChanged(object sender, EventArgs e)
        {
            numSweepsToAverage = Convert.ToDouble(cmbNumSweepsToAverage.Text);
            for (int n = 0; n < traceAverageReset.Length; n++)
                traceAverageReset[n] = true;
        }

        /// <summary>
        /// Handles the per-marker trace combo. The combo's Tag holds the marker index. Item 0 means
        /// off, and item k assigns the marker to trace k-1.
        /// </summary>
        private void cmb_Mkr_Trace_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!tracesInitialised)
            {
                return;
            }
            string tag;

            ComboBox currComboBox = sender as ComboBox;
            tag = (string)currComboBox.Tag;   // which marker
            currentMarker = Convert.ToInt32(tag);
            SetMarkerLabels();

            
            // Syncs the selected trace's peak cursor to this marker's last peak, or to -1 when the
            // marker has no trace. Both branches below then overwrite it with 0, either directly
            // or through the first-peak handler.
            if (markers[currentMarker].AllocatedToTrace)
            {
                traces[selectedTrace].peaksCurrentPeak = markers[currentMarker].CurrentPeakNumber;
            }
            else
            {
                traces[selectedTrace].peaksCurrentPeak = -1;
            }
            

            // Switching a marker off also clears the selected trace's peak count and cursor, so
            // the peak buttons find no peaks on it until peaks are found again.
            if (currComboBox.SelectedIndex == 0)
            {
                // off
                markers[currentMarker].AllocatedToTrace = false;
                markers[currentMarker].CurrentPeakNumber = 0;
                markers[currentMarker].AllocatedTraceNumber = -1;
                traces[selectedTrace].peakNumPeaksFound = 0;
                traces[selectedTrace].peaksCurrentPeak = 0;
                traces[selectedTrace].IsSetToPeak = false;
            }
            else
            {
                markers[currentMarker].AllocatedToTrace = true;
                // A newly assigned marker starts at peak 0. With magnitude tracking on, it jumps
                // straight to the trace's first peak through the same path as the First Peak
                // button.
                markers[currentMarker].CurrentPeakNumber = 0;
                markers[currentMarker].AllocatedTraceNumber = currComboBox.SelectedIndex - 1;

                if (markers[currentMarker].MagnitudeTrack)  // if marker tracking is on move marker to first peak
                {
                    btnFirstPeak_Click(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// The label's Tag selects the current marker. The label colours are then refreshed to show
        /// which one is active.
        /// </summary>
        public void lblMarkerSelect_Click(object sender, EventArgs e)
        {
            Label currLabel = sender as Label;
            string tag;

            tag = (string)currLabel.Tag;   // which marker
            currentMarker = Convert.ToInt32(tag);
            SetMarkerLabels();
        }

        /// <summary>
        /// Highlights the current marker's label in white and shows the rest in black. An index
        /// outside 0 to 3 leaves all colours unchanged.
        /// </summary>
        private void SetMarkerLabels()
        {
            switch (currentMarker)
            {
                case 0:
                    lbl_Mkr_A.ForeColor = Color.White;
                    lbl_Mkr_B.ForeColor = Color.Black;
                    lbl_Mkr_C.ForeColor = Color.Black;
                    lbl_Mkr_D.ForeColor = Color.Black;
                    break;
                case 1:
                    lbl_Mkr_A.ForeColor = Color.Black;
                    lbl_Mkr_B.ForeColor = Color.White;
                    lbl_Mkr_C.ForeColor = Color.Black;
                    lbl_Mkr_D.ForeColor = Color.Black;
                    break;
                case 2:
                    lbl_Mkr_A.ForeColor = Color.Black;
                    lbl_Mkr_B.ForeColor = Color.Black;
                    lbl_Mkr_C.ForeColor = Color.White;
                    lbl_Mkr_D.ForeColor = Color.Black;
                    break;
                case 3:
                    lbl_Mkr_A.ForeColor = Color.Black;
                    lbl_Mkr_B.ForeColor = Color.Black;
                    lbl_Mkr_C.ForeColor = Color.Black;
                    lbl_Mkr_D.ForeColor = Color.White;
                    break;
            }
        }

        /// <summary>
        /// Toggles the tracking flag of the marker named by the checkbox Tag and shows the state as
        /// "T" or "F". Checked is forced back to true each time, so only the text, not the tick,
        /// shows the flag.
        /// </summary>
        private void chkMagnitudeTrack_Clicked(object sender, EventArgs e)
        {
            CheckBox currCheckBox = sender as CheckBox;
            string tag;
            int index;
            tag = (string)currCheckBox.Tag;   // which marker
            index = Convert.ToInt32(tag);

            if (markers[index].MagnitudeTrack)
            {
                markers[index].MagnitudeTrack = false;
                currCheckBox.Text = "F";
            }
            else
            {
                markers[index].MagnitudeTrack = true;
                currCheckBox.Text = "T";
            }

            currCheckBox.Checked = true;
        }

        /// <summary>
        /// After the marker controls are enabled or disabled, updateMarkerControlPanel releases
        /// markers on disabled traces, and the display is flagged for redraw.
        /// </summary>
        private void chkEnableMarkers_Click(object sender, EventArgs e)
        {
            if (chkEnableMarkers.Checked)
            {
                markersEnabled = true;
                chkEnableMarkers.Text = "On";
                enableDisableMarkerControls();
            }
            else
            {
                chkEnableMarkers.Text = "Off";
                markersEnabled = false;
                enableDisableMarkerControls();
            }

            updateMarkerControlPanel();
            dispRefreshFlag = true;
        }

        /// <summary>
        /// Enables or disables every marker-related control as a group. In both cases peak finding
        /// is unticked and its handler is run directly (it ignores its arguments), so turning
        /// markers on or off always leaves peak finding off until the user re-enables it.
        /// </summary>
        private void enableDisableMarkerControls()
        {
            if (markersEnabled)
            {
                chkPeakFindEnable.Enabled = true;
                chkPeakFindEnable.Checked = false;
                chkPeakFindEnable_Click(null, null);

                chkMagnitudeTrack_A.Enabled = true;
                chkMagnitudeTrack_B.Enabled = true;
                chkMagnitudeTrack_C.Enabled = true;
                chkMagnitudeTrack_D.Enabled = true;

                lbl_Mkr_A.Enabled = true;
                lbl_Mkr_B.Enabled = true;
                lbl_Mkr_C.Enabled = true;
                lbl_Mkr_D.Enabled = true;

                cmb_Mkr_A_Trace.Enabled = true;
                cmb_Mkr_B_Trace.Enabled = true;
                cmb_Mkr_C_Trace.Enabled = true;
                cmb_Mkr_D_Trace.Enabled = true;

                pnlMathsPanel.Enabled = true;  
            }
            else
            {
                chkPeakFindEnable.Enabled = false;
                chkPeakFindEnable.Checked = false;
                chkPeakFindEnable_Click(null, null);

                chkMagnitudeTrack_A.Enabled = false;
                chkMagnitudeTrack_B.Enabled = false;
                chkMagnitudeTrack_C.Enabled = false;
                chkMagnitudeTrack_D.Enabled = false;

                lbl_Mkr_A.Enabled = false;
                lbl_Mkr_B.Enabled = false;
                lbl_Mkr_C.Enabled = false;
                lbl_Mkr_D.Enabled = false;

                cmb_Mkr_A_Trace.Enabled = false;
                cmb_Mkr_B_Trace.Enabled = false;
                cmb_Mkr_C_Trace.Enabled = false;
                cmb_Mkr_D_Trace.Enabled = false;

                

                pnlMathsPanel.Enabled = false;
            }
        }

        /// <summary>
        /// For each trace that is disabled, any marker still allocated to it is fully reset
        /// (unallocated, trace -1, peak 0, zero frequency and level, hidden). This stops markers
        /// from pointing at a trace that is no longer shown.
        /// </summary>
        private void updateMarkerControlPanel()
        {

            for (int i = 0; i < (int)TraceInfo.NumTraces; i++)
            {
                if (!traces[i].Enabled)
                {
                    // there may be markers that have not been updated because this trace is disabled
                    for (int j = 0; j < maxMarkers; j++)
                    {
                        if (markers[j].AllocatedTraceNumber == i)  // this marker needs to be removed because trace is now disabled
                        {
                            markers[j].AllocatedToTrace = false;
                            markers[j].AllocatedTraceNumber = -1;
                            markers[j].CurrentPeakNumber = 0;
                            markers[j].Frequency = 0;
                            markers[j].Level = 0;
                            markers[j].Visible = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// PeakFindEnabled gates PlotPeaks. The navigation buttons and the threshold and window
        /// inputs are enabled only while it is on.
        /// </summary>
        private void chkPeakFindEnable_Click(object sender, EventArgs e)
        {
            if (chkPeakFindEnable.Checked)
            {
                btnNextPeak.Enabled = true;
                btnPrevPeak.Enabled = true;
                btnFirstPeak.Enabled = true;
                nmPeakThreshold.Enabled = true;
                nmPeakWindow.Enabled = true;
                PeakFindEnabled = true;
            }
            else
            {
                btnNextPeak.Enabled = false;
                btnPrevPeak.Enabled = false;
                btnFirstPeak.Enabled = false;
                nmPeakThreshold.Enabled = false;
                nmPeakWindow.Enabled = false;
                PeakFindEnabled = false;

            }
        }

        /// <summary>
        /// Moves to the first found peak. The first block updates the current user marker when it
        /// is allocated and tracking. The second block updates the built-in PeakMarker when
        /// markersInUse was false at the last PlotPeaks. Both set CurrentPeakIdx, which PlotPeaks
        /// uses to pick which peak to highlight.
        /// </summary>
        private void btnFirstPeak_Click(object sender, EventArgs e)
        {
            // Only want to do the following if the marker is magnitude tracking
            // otherwise it will conflict with the peak's management code
            if ((markers[currentMarker].MagnitudeTrack == false) && (tmpMarker.MagnitudeTrack == false))
            {
                return;
            }

            // peakNumPeaksFound > 0 guards the Peaks[0] read. Without peaks found, nothing moves.
            if ((traces[selectedTrace].peakNumPeaksFound > 0) && markers[currentMarker].AllocatedToTrace && markers[currentMarker].MagnitudeTrack)
            {
                traces[selectedTrace].peaksCurrentPeak = 0;  // this is the first peak
                traces[selectedTrace].IsSetToPeak = true;
                double freq = traces[selectedTrace].Peaks[traces[selectedTrace].peaksCurrentPeak].Frequency;
                double level = traces[selectedTrace].Peaks[traces[selectedTrace].peaksCurrentPeak].Level;
                updatePeakDisplayText(freq, level);

                markers[currentMarker].Frequency = freq;
                markers[currentMarker].Level = level;
                markers[currentMarker].CurrentPeakNumber = traces[selectedTrace].peaksCurrentPeak;
                traces[selectedTrace].CurrentPeakIdx = traces[selectedTrace].peaksCurrentPeak;

            }

            // and for the built-in peak marker
            if ((traces[selectedTrace].peakNumPeaksFound > 0) && markersInUse == false)
            {
                traces[selectedTrace].peaksCurrentPeak = 0;  // this is the first peak
                traces[selectedTrace].CurrentPeakIdx = traces[selectedTrace].peaksCurrentPeak;
                double freq = traces[selectedTrace].Peaks[traces[selectedTrace].peaksCurrentPeak].Frequency;
                double level = traces[selectedTrace].Peaks[traces[selectedTrace].peaksCurrentPeak].Level;
                updatePeakDisplayText(freq, level);

                PeakMarker.Frequency = freq;
                PeakMarker.Level = level;
                PeakMarker.CurrentPeakNumber = 0;
              
            }
        }

        /// <summary>
        /// Advances to the next peak. The user-marker block requires the cursor to be below the
        /// last index, so its clamp never triggers. The built-in block increments and then clamps:
        /// with 3 peaks and the cursor at 2, it goes to 3 and is pulled back to 2.
        /// </summary>
        private void btnNextPeak_Click(object sender, EventArgs e)
        {
            // Only want to do the following if the marker is magnitude tracking
            // otherwise it will conflict with the peak's management code
            if ((markers[currentMarker].MagnitudeTrack == false) && (tmpMarker.MagnitudeTrack == false))
            {
                return;
            }

            if ((traces[selectedTrace].peakNumPeaksFound > 0) && markers[currentMarker].AllocatedToTrace && markers[currentMarker].MagnitudeTrack 
                && (traces[selectedTrace].peaksCurrentPeak < traces[selectedTrace].peakNumPeaksFound - 1))
            {
                traces[selectedTrace].peaksCurrentPeak++;
                

                if (traces[selectedTrace].peaksCurrentPeak >= traces[selectedTrace].peakNumPeaksFound)
                {
                    traces[selectedTrace].peaksCurrentPeak = traces[selectedTrace].peakNumPeaksFound - 1;  // this is the last peak
                }
                traces[selectedTrace].IsSetToPeak = true;
                double freq = traces[selectedTrace].Peaks[traces[selectedTrace].peaksCurrentPeak].Frequency;
                double level = traces[selectedTrace].Peaks[traces[selectedTrace].peaksCurrentPeak].Level;
                updatePeakDisplayText(freq, level);

                markers[currentMarker].Frequency = freq;
                markers[currentMarker].Level = level;
                markers[currentMarker].CurrentPeakNumber = traces[selectedTrace].peaksCurrentPeak;
                traces[selectedTrace].CurrentPeakIdx = traces[selectedTrace].peaksCurrentPeak;
                
            }

            // and for the built-in peak marker
            if ((traces[selectedTrace].peakNumPeaksFound > 0) && markersInUse == false)
            {
                traces[selectedTrace].peaksCurrentPeak++;


                if (traces[selectedTrace].peaksCurrentPeak >= traces[selectedTrace].peakNumPeaksFound)
                {
                    traces[selectedTrace].peaksCurrentPeak = traces[selectedTrace].peakNumPeaksFound - 1;  // this is the last peak
                }
                double freq = traces[selectedTrace].Peaks[traces[selectedTrace].peaksCurrentPeak].Frequency;
                double level = traces[selectedTrace].Peaks[traces[selectedTrace].peaksCurrentPeak].Level;
                updatePeakDisplayText(freq, level);

                PeakMarker.Frequency = freq;
                PeakMarker.Level = level;
                PeakMarker.CurrentPeakNumber = traces[selectedTrace].peaksCurrentPeak;
                traces[selectedTrace].CurrentPeakIdx = traces[selectedTrace].peaksCurrentPeak;
               
            }
        }



        /// <summary>
        /// Steps back one peak, clamping at 0. With the cursor at 0, it goes to -1 and is reset to
        /// 0, so repeated presses stay on the first peak.
        /// </summary>
        private void btnPrevPeak_Click(object sender, EventArgs e)
        {
            // Only want to do the following if the marker is magnitude tracking
            // otherwise it will conflict with the peak's management code
            if ((markers[currentMarker].MagnitudeTrack == false) && (tmpMarker.MagnitudeTrack == false))
            {
                return;
            }

            if ((traces[selectedTrace].peakNumPeaksFound > 0) && markers[currentMarker].AllocatedToTrace && markers[currentMarker].MagnitudeTrack)
            {
                traces[selectedTrace].peaksCurrentPeak--;
               
                if (traces[selectedTrace].peaksCurrentPeak < 0)
                {
                    traces[selectedTrace].peaksCurrentPeak = 0;  // this is the first peak
                }
                traces[selectedTrace].IsSetToPeak = true;
                double freq = traces[selectedTrace].Peaks[traces[selectedTrace].peaksCurrentPeak].Frequency;
                double level = traces[selectedTrace].Peaks[traces[selectedTrace].peaksCurrentPeak].Level;
                updatePeakDisplayText(freq, level);

                markers[currentMarker].Frequency = freq;
                markers[currentMarker].Level = level;
                markers[currentMarker].CurrentPeakNumber = traces[selectedTrace].peaksCurrentPeak;
                traces[selectedTrace].CurrentPeakIdx = traces[selectedTrace].peaksCurrentPeak;
                
            }


            // and for the built-in peak marker
            if ((traces[selectedTrace].peakNumPeaksFound > 0) && markersInUse == false)
            {
                traces[selectedTrace].peaksCurrentPeak--;

                if (traces[selectedTrace].peaksCurrentPeak < 0)
                {
                    traces[selectedTrace].peaksCurrentPeak = 0;  // this is the first peak
                }
                double freq = traces[selectedTrace].Peaks[traces[selectedTrace].peaksCurrentPeak].Frequency;
                double level = traces[selectedTrace].Peaks[traces[selectedTrace].peaksCurrentPeak].Level;
                updatePeakDisplayText(freq, level);

                PeakMarker.Frequency = freq;
                PeakMarker.Level = level;
                PeakMarker.CurrentPeakNumber = traces[selectedTrace].peaksCurrentPeak;
                traces[selectedTrace].CurrentPeakIdx = traces[selectedTrace].peaksCurrentPeak;

            }
        }

        /// <summary>
        /// Scans buff for local maxima and returns how many were stored. Point i is a peak when no
        /// point in its window is higher, no equal point lies to its right (so a plateau yields
        /// only its rightmost point within the window), and the window's max minus min is at least
        /// peaksThreshold. The window covers i-halfWidth up to i-halfWidth+windowWidth-1 and is
        /// clipped at the buffer ends. An odd width such as 5 spans i-2..i+2, while width 4 spans
        /// i-2..i+1.
        /// </summary>
        public int FindPeaks(double[] buff, TraceClass trace)
        {

            int peakCount = 0;
            int peakIdx = 0; 
            double threshold = peaksThreshold;
            int windowWidth = peaksWindowWidth;
            double localMin, localMax;
            bool fmax;
            int z = 0;

            int halfWidth = windowWidth / 2;

            trace.peakNumPeaksFound = 0;

            // Find the max and min in the buffer
            for (int i = 0; i < trace.DisplayBuffItems; i++)
            {
                // Min and max start from the opposite bounds (peaksMax and peaksMin), so the first
                // in-range sample sets both.
                localMin = peaksMax;
                localMax = peaksMin;
                fmax = true;

                for (int j = 0; j < windowWidth; j++)
                {
                    z = i + j - halfWidth;
                    if ((z >= 0) && (z < trace.DisplayBuffItems))  // stop at ends of the buffer
                    {
                        // Breaking out here leaves localMin and localMax partly scanned, but fmax
                        // is already false, so the threshold test cannot accept the point.
                        if (buff[z] > buff[i])    // is the current point less than one of its neighbours
                        {
                            fmax = false;
                            break;
                        }

                        if ((buff[z] == buff[i]) && (i < z))  // stop double counting peaks on plateaux
                        {
                            fmax = false;
                            break;
                        }

                        if (buff[z] > localMax)   // find min and max in the window
                        {
                            localMax = buff[z];
                        }

                        if (buff[z] < localMin)
                        {
                            localMin = buff[z];
                        }
                    }
                }
                if ((localMax - localMin) >= threshold && fmax == true)   // found a peak
                {
                    // At most 500 peaks are stored. Later candidates are neither stored nor
                    // counted, so the return value never exceeds 500.
                    if (peakIdx < 500)
                    {
                        // Converts display column i back to a frequency, then subtracts half of
                        // sweepControl.spectrumResolution divided by 1,000,000.
                        trace.Peaks[peakIdx].Frequency = Display.ScopeDisp.XRealToVirt(i) - (mainFrm.sweepControl.spectrumResolution / 2.0) / 1000000.0;
                        trace.Peaks[peakIdx].Level = buff[i];
                        peakIdx++;
                        peakCount++;
                        trace.peakNumPeaksFound = peakCount;
                    }
                }
            }

            return peakCount;
        }

        /// <summary>
        /// Fills the display buffer with a -120 floor, a one-point spike at 103, and a six-point
        /// plateau at 201..206, for testing FindPeaks. With a width of 5 and a threshold at or
        /// below 50, FindPeaks reports 103 and only 206 of the plateau, because points 201 to 205
        /// each see an equal point to their right. The flat floor has a range of 0 and is reported
        /// only with a threshold of 0 or less.
        /// </summary>
        public void makeDummyPeakData(ref TraceClass trace)
        {
            // make test data
            for (int i = 0; i < trace.DisplayBuffItems; i++)
            {
                trace.DisplayBuff[i] = -120;
            }

            trace.DisplayBuff[100 + 3] = -70;  // a single spike

            trace.DisplayBuff[200 + 1] = -70;  // a 'wide' peak to test negative peaks
            trace.DisplayBuff[200 + 2] = -70; ;
            trace.DisplayBuff[200 + 3] = -70;
            trace.DisplayBuff[200 + 4] = -70;
            trace.DisplayBuff[200 + 5] = -70;
            trace.DisplayBuff[200 + 6] = -70;
        }

        

        /// <summary>
        /// Stored for the next FindPeaks call. Peaks already found are not recomputed.
        /// </summary>
        private void nmPeakThreshold_ValueChanged(object sender, EventArgs e)
        {
            peaksThreshold = (double)nmPeakThreshold.Value;
        }

        private void nmPeakWindow_ValueChanged(object sender, EventArgs e)
        {
            peaksWindowWidth = (int)nmPeakWindow.Value;
        }

        /// <summary>
        /// Frequency is shown to six decimal places and level to two.
        /// </summary>
        private void updatePeakDisplayText(double freq, double level)
        {
            lblPeakFrequency.Text = freq.ToString("0.000000");
            lblPeakLevel.Text = level.ToString("0.00");
        }

        /// <summary>
        /// Once the application is initialised, the chosen reference level is copied into the sweep
        /// settings, user settings and main form. The receiver's gain reduction is also changed,
        /// but only while it is streaming. When not streaming, only the stored values change.
        /// </summary>
        public void cmbRefLeveldBm_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!mainFrm.appInitialised)  // wait until all initialised
            {
                return;
            }
            refLevel_dBm = Convert.ToDouble(cmbRefLeveldBm.Text);
            mainFrm.sweepSettings.refrenceLeveldBm = refLevel_dBm;    // to save for next time
            mainFrm.sweepSettings.referenceLevelIdx = cmbRefLeveldBm.SelectedIndex;
            mainFrm.currentUserSettings.refrenceLeveldBm = refLevel_dBm;    // to save for next time
            mainFrm.currentUserSettings.refrenceLevelIdx = cmbRefLeveldBm.SelectedIndex;
            mainFrm.refLevel_dBm = refLevel_dBm;

            // and set the receiver's Gain Reduction
            if(mainFrm.rsp.Streaming)
            {
                mainFrm.setGainReduction(refLevel_dBm, false);
            }

            dispRefreshFlag = true;
        }

        /// <summary>
        /// Changing the displayed dB range rescales the vertical axis through SetTraceParams for
        /// trace 0 and saves the choice in the user settings.
        /// </summary>
        private void cmbDBMrange_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!mainFrm.appInitialised)  // wait until all initialised
            {
                return;
            }
            range_dB = Convert.ToDouble(cmbDBmDisplayRange.Text);
            mainFrm.currentUserSettings.rangeDbm = range_dB;    // to save for next time
            mainFrm.currentUserSettings.rangeDbmIdx = cmbDBmDisplayRange.SelectedIndex;
            SetTraceParams(0);
            dispRefreshFlag = true;
        }

        /// <summary>
        /// Same pattern as the range handler. The offset takes effect in SetTraceParams only while
        /// the offset checkbox is enabled.
        /// </summary>
        private void cmbInputOffsetDBM_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!mainFrm.appInitialised)  // wait until all initialised
            {
                return;
            }
            offset_dB = Convert.ToDouble(cmbDisplayOffsetDBM.Text);
            mainFrm.currentUserSettings.displayOffsetDbm = offset_dB;    // to save for next time
            mainFrm.currentUserSettings.displayOffsetDbmIdx = cmbDisplayOffsetDBM.SelectedIndex;
            SetTraceParams(0);
            dispRefreshFlag = true;
        }

        /// <summary>
        /// The enable state is read back from the user settings by SetTraceParams, so it is stored
        /// before trace 0 is rescaled.
        /// </summary>
        private void chkInputOffsetEnable_Click(object sender, EventArgs e)
        {
            if (chkDisplayInputOffsetEnable.Checked)
            {
                mainFrm.currentUserSettings.displayOffsetEnable = true;
                chkDisplayInputOffsetEnable.Text = "Enabled";
            }
            else
            {
                mainFrm.currentUserSettings.displayOffsetEnable = false;
                chkDisplayInputOffsetEnable.Text = "Disabled";
            }
            SetTraceParams(0);
            dispRefreshFlag = true;
        }

        /// <summary>
        /// Forces a redraw on each tick. DisplayUpdate runs under resizeLock, the same lock
        /// ResizeEventHandler takes, so a redraw never overlaps a resize.
        /// </summary>
        private void tmrDisplayRefresh_Tick(object sender, EventArgs e)
        {
            dispRefreshFlag = true;

            lock (Display.ScopeDisp.resizeLock)
            {
                DisplayUpdate();
            }
        }

        /// <summary>
        /// Copies one sweep block into DataInputBuff under RawBuffLock, then raises dataReadyFlag
        /// outside the lock. Each block is one of TotalBlocks equal slices: with BlockLen 1000,
        /// TotalBlocks 4 and CurrentBlockNum 2, the slice is 250 points starting at 500. A
        /// single-block sweep always starts at 0.
        /// </summary>
        public void DataReadyEventHandler(frmMain.SweepEventArgs args)
        {
            lock (RawBuffLock)
            {
                args_blockLen = args.BlockLen;
                args_totalBlocks = args.TotalBlocks;
                args_currentBlockNum = args.CurrentBlockNum;
                args_sweepComplete = args.SweepComplete;
                RawBuffNumPoints = args.BlockLen;
                MagFactor = args.MagFactor;
                Offset = args.StartIdx;

                args_subBlockLen = args_blockLen / args_totalBlocks;
                args_startIdx = args_subBlockLen * args_currentBlockNum;
                Array.Copy(args.RawBuff, 0, DataInputBuff, 0, args_blockLen);  // move the data to internal working buffer
                if (args_totalBlocks == 1)   // full sweep data available
                {
                    args_startIdx = 0;
                }
            }
            dataReadyFlag = true;
        }

        /// <summary>
        /// Halves the data by keeping the larger of each pair (i, i+1): srcLen 8 fills dest[0..3]
        /// from pairs 0-1, 2-3, 4-5 and 6-7.
        /// </summary>
        private void downSampleArray(double[] src, double[] dest, int srcLen, int factor)
        {
            for (int i = 0; i < srcLen; i += 2)
            {
                if (src[i] > src[i + 1])
                {
                    dest[i / 2] = src[i];
                }
                else
                {
                    dest[i / 2] = src[i + 1];
                }
            }
        }

        /// <summary>
        /// Stores the new size and sets resizeRequestFlag, then resizes and redraws within
        /// resizeLock so the refresh timer cannot draw at the same time.
        /// </summary>
        public void ResizeEventHandler(object sender, frmMain.ResizeEventArgs args)
        {
            lock (Display.ScopeDisp.resizeLock)
            {
                argsBuff.Height = args.Height;
                argsBuff.Width = args.Width;
                resizeRequestFlag = true;
                Display.ResizeEventHandler(this, argsBuff);
                DisplayUpdate();
            }
        }

        /// <summary>
        /// Vertical limits come from the reference level and range, shifted together by the offset
        /// when enabled. For example, reference -20 and range 100 give MaxY -20 and MinY -120, and
        /// an offset of 10 moves them to -10 and -110. The horizontal limits and span come from
        /// localSweepSettings, so UpdateSweepSettings must have run first.
        /// </summary>
        public void SetTraceParams(int traceIdx)
        {
            // Basic display params that apply to all traces
            MaxY = refLevel_dBm;
            MinY = refLevel_dBm - range_dB;

            if (mainFrm.currentUserSettings.displayOffsetEnable)
            {
                MaxY += offset_dB;
                MinY += offset_dB;
            }

            Display.ScopeDisp.MaxY = MaxY;
            Display.ScopeDisp.MinY = MinY;
            Display.ScopeDisp.SweepWidth = localSweepSettings.spanFreqMHz;
            Display.ScopeDisp.CentreFrequency = localSweepSettings.centreFreqMHz;
            // This uses the display's column count as it stands now. The trace's value of 10 is
            // copied to the display only further down.
            Display.ScopeDisp.mHzPerDivision = localSweepSettings.spanFreqMHz / Display.ScopeDisp.NumGraticuleCols;
            traces[traceIdx].MinX = localSweepSettings.startFreqMHz;
            traces[traceIdx].MaxX = localSweepSettings.stopFreqMHz;
            traces[traceIdx].MinY = MinY;
            traces[traceIdx].MaxY = MaxY;
            Display.ScopeDisp.MaxX = localSweepSettings.stopFreqMHz;
            Display.ScopeDisp.MinX = localSweepSettings.startFreqMHz;
            traces[traceIdx].NumGraticuleCols = 10;
            
            // Rows equal the dB span divided by the chosen step: a span of 100 gives 50, 20 or 10
            // rows. Trace 0's limits are used for any traceIdx. The 10 dB check is a separate if,
            // so it wins if it is ticked. When no step is ticked, the rows keep their previous
            // value.
            if(rbdBgraticule2.Checked)
            {
                traces[traceIdx].NumGraticuleRows = Math.Abs((traces[0].MinY - traces[0].MaxY)) / 2;
            }
            else if(rbdBgraticule5.Checked)
            {
                traces[traceIdx].NumGraticuleRows = Math.Abs((traces[0].MinY - traces[0].MaxY)) / 5;
            }

            if(rbdBgraticule10.Checked)
            {
                traces[traceIdx].NumGraticuleRows = Math.Abs((traces[0].MinY - traces[0].MaxY)) / 10;
            }
            Display.ScopeDisp.NumGraticuleCols = traces[traceIdx].NumGraticuleCols;
            Display.ScopeDisp.NumGraticuleRows = traces[traceIdx].NumGraticuleRows;
            Display.ScopeDisp.TextColour = Color.Yellow;
        }

        /// <summary>
        /// Keeps the settings for SetTraceParams and updates the control's own X limits. The
        /// display itself is not rescaled until SetTraceParams is called.
        /// </summary>
        public void UpdateSweepSettings(frmMain.SweepSettings settings)
        {
            localSweepSettings = settings;
            
            MinX = localSweepSettings.startFreqMHz;
            MaxX = localSweepSettings.stopFreqMHz;
        }
        /// <summary>
        /// Maps sourceLength points, zoomed by scale and shifted by offset, onto destinationLength
        /// points. The factor is sourceLength / scale / destinationLength: 4000 points at scale 1
        /// into 1000 gives 4, and at scale 2 gives 2.
        /// </summary>
        private void Resample(double[] srcBuff, double[] dstBuff, int sourceLength, int destinationLength, double scale, int offset, bool peakDetect)
        {
            double sum;
            double resampleFactor;
            resampleFactor = sourceLength / scale / destinationLength;
            int ip;

            // When decimating, each output point covers ceil(factor) samples centred on i*factor.
            // With factor 4 and i = 10, ip = 38, so samples 38..41 plus offset are used. The
            // output is either the maximum (peak detect) or the sum divided by the full kernel,
            // even when samples outside the source are skipped.
            if (resampleFactor > 1)
            {
                int kernel = (int)Math.Ceiling(resampleFactor);

                for (int i = 0; i < destinationLength; i++)
                {
                    ip = (int)(i * resampleFactor - (kernel * 0.5));
                    sum = 0;
                    // If every sample of the kernel falls outside the source, peak detect outputs
                    // -200.
                    double localMaxPeak = -200;

                    for (int j = 0; j < kernel; j++)
                    {
                        int k = ip + j + offset;
                        if (k >= 0 && k < sourceLength)
                        {
                            if (srcBuff[k] > localMaxPeak)
                            {
                                localMaxPeak = srcBuff[k];
                            }
                            sum += srcBuff[k];
                        }
                    }
                    sum /= kernel;
                    if (peakDetect)
                    {
                        dstBuff[i] = localMaxPeak;
                    }
                    else
                    {
                        dstBuff[i] = sum;
                    }
                }
            }
            else
            {
                // When the factor is 1 or less, each output takes the source sample at the
                // truncated position. With factor 0.5, output 7 takes source 3. Outputs that map
                // outside the source keep their previous contents.
                for (int i = 0; i < destinationLength; i++)
                {
                    ip = (int)((resampleFactor * i) + offset);

                    if (ip >= 0 && ip < sourceLength)
                    {
                        dstBuff[i] = srcBuff[ip];
                    }
                }
            }
        }
    }
}
