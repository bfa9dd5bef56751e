/*
 * Handles the display panel's trace averaging, marker and peak-seek controls, vertical scale
 * settings, incoming sweep blocks, resampling and the setup of its WinForms controls. A sweep
 * block arrives through DataReadyEventHandler, which copies it into DataInputBuff under
 * RawBuffLock, works out the sub-block bounds of the same kind that TraceAverage and
 * BaselineAverage take, and then sets dataReadyFlag. FindPeaks fills a trace's Peaks list, and the
 * first, next and previous buttons walk that list, moving either the current marker or PeakMarker
 * and showing the frequency and level in the peak labels. The scale and offset handlers write into
 * mainFrm's settings, call SetTraceParams(0) to rebuild the axes, and set dispRefreshFlag. The
 * refresh timer, ResizeEventHandler and SaveImage all take ScopeDisp.resizeLock, so drawing,
 * resizing and saving do not overlap.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Display;

namespace ZalteBex
{
    public partial class DisplayControlPanel : UserControl
    {
        #region TRACE PROCESSING
        /// <summary>
        /// Updates one trace's running average over the points startIdx to startIdx+subBlockLen-1.
        /// Each point becomes ((n-1)/n)*old + (1/n)*raw, where n is currentAvgCount. With n=1 the
        /// average equals the raw sample, and with n=2 it is the mean of two. Once n is held at
        /// numSweepsToAverage, say 4, each call keeps 0.75 of the old average and adds 0.25 of the
        /// new sample.
        /// </summary>
        public void TraceAverage(int traceNumber, int startIdx, int subBlockLen)
        {
            double w = 1;
            double wMinus1 = 0.25;
            double currFactor = 0.75;
            double newAverage, currRaw, oldAverage;

            // A reset seeds all RawBuffItems points, not only this sub-block, from the raw buffer
            // and restarts the count at 1, so the pass below leaves those points equal to the raw
            // data.
            if (traceAverageReset[traceNumber])
            {
                for (int i = 0; i < traces[traceNumber].RawBuffItems; i++)
                {
                    traces[traceNumber].AverageBuff[i] = traces[traceNumber].localRawBuff[i];
                }
                traces[traceNumber].currentAvgCount = 1;
                traceAverageReset[traceNumber] = false;
            }

            for (int currPoint = startIdx; currPoint < startIdx + subBlockLen; currPoint++)
            {
                // currentAvgCount holds a double, since it is assigned numSweepsToAverage below,
                // so neither factor is truncated.
                double oldWeight = (traces[traceNumber].currentAvgCount - 1) / traces[traceNumber].currentAvgCount;
                currRaw = (1 / traces[traceNumber].currentAvgCount) * traces[traceNumber].localRawBuff[currPoint];
                oldAverage = traces[traceNumber].AverageBuff[currPoint];
                newAverage = oldWeight * oldAverage + currRaw;
                traces[traceNumber].AverageBuff[currPoint] = newAverage;
            }

            // The count grows by one per call, not per point, and stops at numSweepsToAverage,
            // after which the weighting stays fixed. The inner clamp handles a sweep count that is
            // not a whole number: with 2.5, a count of 2 becomes 3 and is set back to 2.5.
            if (traces[traceNumber].currentAvgCount < numSweepsToAverage)
            {
                traces[traceNumber].currentAvgCount++;
                if (traces[traceNumber].currentAvgCount > numSweepsToAverage)
                {
                    traces[traceNumber].currentAvgCount = numSweepsToAverage;
                }
            }

        }
        #endregion

        #region TRACE CONTROLS
        private void cmbNumSweepsToAverage_SelectedIndexChanged(object sender, EventArgs e)
        {
            numSweepsToAverage = Convert.ToDouble(cmbNumSweepsToAverage.Text);
            // A new sweep count restarts both the trace and the baseline averages, so that old
            // samples weighted for the previous count are dropped, on every trace.
            for (int n = 0; n < traceAverageReset.Length; n++)
                traceAverageReset[n] = true;
            baselineAverageReset = true;
        }
        #endregion

        #region MARKER CONTROLS

        /// <summary>
        /// The combo's Tag string gives the marker index, and selecting an item also makes that
        /// marker current. Item 0 means Off, and any other item n attaches the marker to trace n-1.
        /// </summary>
        private void cmb_Mkr_Trace_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changes are ignored until the traces exist, which covers events raised while the
            // combos are being set up.
            if (tracesInitialised == false)
                return;

            ComboBox comboBox = sender as ComboBox;
            String tagParam = (String)comboBox.Tag;
            currentMarker = Convert.ToInt32(tagParam);
            SetMarkerLabels();

           // Propagate the marker track onto the trace panel
           if (markers[currentMarker].AllocatedToTrace)
            {
                // This reads the marker's allocation before the new selection is applied below, so
                // selectedTrace gets the peak index from the marker's previous state, or -1 if the
                // marker was not attached.
                traces[selectedTrace].peaksCurrentPeak = markers[currentMarker].CurrentPeakNumber;                
            }
            else
            {
                traces[selectedTrace].peaksCurrentPeak = -1;                
            }


            int selectedIndex = comboBox.SelectedIndex;

            // "Off" is selected
            if (selectedIndex == 0)
            {
                // Off detaches the marker and clears the peak-seek state of the selected trace, so
                // a later attach starts again from peak 0.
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
                markers[currentMarker].CurrentPeakNumber = 0;
                // For example, item 2 in the combo attaches the marker to trace 1.
                markers[currentMarker].AllocatedTraceNumber = selectedIndex - 1;

                // With magnitude tracking on, the marker jumps straight to the first found peak.
                // btnFirstPeak_Click works on currentMarker, which was just set from this combo's
                // Tag.
                if (markers[currentMarker].MagnitudeTrack)
                {
                    btnFirstPeak_Click(this, new EventArgs());
                }
            }


        }

        #region MARKER CONTROLS
        /// <summary>
        /// Clicking a marker label makes the marker in its Tag the current one for the seek buttons
        /// and highlights its label.
        /// </summary>
        public void lblMarkerSelect_Click(object sender, EventArgs e)
        {
            Label label = sender as Label;
            String tagParam = (String)label.Tag;
            currentMarker = Convert.ToInt32(tagParam);
            SetMarkerLabels();
        }

        /// <summary>
        /// Shows the current marker's label in white and the other three in black. An index outside
        /// 0 to 3 matches no case and leaves all four labels as they were.
        /// </summary>
        private void SetMarkerLabels()
        {
            Color markerColor = Color.White;

            switch (currentMarker)
            {
                case 0: lbl_Mkr_A.ForeColor = markerColor;
                    lbl_Mkr_B.ForeColor = Color.Black;
                    lbl_Mkr_C.ForeColor = Color.Black;
                    lbl_Mkr_D.ForeColor = Color.Black;
                    break;

                case 1: lbl_Mkr_A.ForeColor = Color.Black;
                    lbl_Mkr_B.ForeColor = markerColor;
                    lbl_Mkr_C.ForeColor = Color.Black;
                    lbl_Mkr_D.ForeColor = Color.Black;
                    break;

                case 2: lbl_Mkr_A.ForeColor = Color.Black;
                    lbl_Mkr_B.ForeColor = Color.Black;
                    lbl_Mkr_C.ForeColor = markerColor;
                    lbl_Mkr_D.ForeColor = Color.Black;
                    break;

                case 3: lbl_Mkr_A.ForeColor = Color.Black;
                    lbl_Mkr_B.ForeColor = Color.Black;
                    lbl_Mkr_C.ForeColor = Color.Black;
                    lbl_Mkr_D.ForeColor = markerColor;
                    break;

            }                        
        }

        /// <summary>
        /// Toggles magnitude tracking for the marker named in the checkbox's Tag and shows the
        /// state as the text T or F. Checked is forced back to true on every click, so the tick
        /// mark carries no state.
        /// </summary>
        private void chkMagnitudeTrack_Clicked(object sender, EventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            String tagParam = (String)checkBox.Tag;
            int currMarker = Convert.ToInt32(tagParam);

            if (markers[currMarker].MagnitudeTrack)
            {
                markers[currMarker].MagnitudeTrack = false;
                checkBox.Text = "F";
            }
            else
            {
                markers[currMarker].MagnitudeTrack = true;
                checkBox.Text = "T";
            }
            checkBox.Checked = true;
        }

        /// <summary>
        /// The checkbox's new Checked state decides markersEnabled. In both cases,
        /// updateMarkerControlPanel then detaches markers from any disabled trace.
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
        }

        /// <summary>
        /// Both branches uncheck peak find and call its click handler directly with null arguments,
        /// which that handler never reads. The seek buttons therefore always end up disabled, and
        /// peak find must be ticked again after markers are turned on.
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

                // The maths panel is enabled and disabled together with the marker controls.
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
        /// For each disabled trace, every marker whose AllocatedTraceNumber points at it is
        /// detached, zeroed and hidden. Markers on enabled traces, and unallocated markers whose
        /// number is -1, are left alone. The loops rely on traces holding NumTraces entries and
        /// markers holding maxMarkers entries.
        /// </summary>
        private void updateMarkerControlPanel()
        {
            // If a trace is disabled then reset all the controls of that trace to 0,off
            for (int traceCount = 0; traceCount < (int)Spectrum.TraceInfo.NumTraces; traceCount++)
            {
                if (traces[traceCount].Enabled == false)
                {
                    for (int i = 0; i < maxMarkers; i++)
                    {
                        if (markers[i].AllocatedTraceNumber == traceCount)
                        {
                            markers[i].AllocatedToTrace = false;
                            markers[i].AllocatedTraceNumber = -1;
                            markers[i].CurrentPeakNumber = 0;
                            markers[i].Frequency = 0;
                            markers[i].Level = 0;
                            markers[i].Visible = false;
                        }
                    }
                }
            }
        }

        #endregion


        #region SEEK CONTROLS

        /// <summary>
        /// Switches the three seek buttons, the threshold and window inputs and PeakFindEnabled
        /// together, based only on chkPeakFindEnable.Checked. Because sender and e are not read,
        /// other methods can call this handler with nulls.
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
        /// Moves to the first entry of the selected trace's Peaks list, which FindPeaks fills.
        /// There are two independent blocks: one moves the current marker when it is attached and
        /// tracking, and the other moves PeakMarker when markersInUse is false. Both can run on the
        /// same click.
        /// </summary>
        private void btnFirstPeak_Click(object sender, EventArgs e)
        {
            // Nothing happens unless the current marker or tmpMarker has magnitude tracking on.
            if (markers[currentMarker].MagnitudeTrack == false && tmpMarker.MagnitudeTrack == false)
                return;

            // Requiring peakNumPeaksFound > 0 makes sure that Peaks[0] holds a peak found by the
            // last search.
            if (traces[selectedTrace].peakNumPeaksFound > 0 && markers[currentMarker].AllocatedToTrace == true && markers[currentMarker].MagnitudeTrack == true)
            {
                traces[selectedTrace].peaksCurrentPeak = 0;
                traces[selectedTrace].IsSetToPeak = true;
                double freq = traces[selectedTrace].Peaks[traces[selectedTrace].peaksCurrentPeak].Frequency;
                double level = traces[selectedTrace].Peaks[traces[selectedTrace].peaksCurrentPeak].Level;
                updatePeakDisplayText(freq, level);
                markers[currentMarker].Frequency = freq;
                markers[currentMarker].Level = level;
                markers[currentMarker].CurrentPeakNumber = traces[selectedTrace].peaksCurrentPeak;
                // CurrentPeakIdx is kept equal to peaksCurrentPeak, so the trace records which
                // peak the marker sits on.
                traces[selectedTrace].CurrentPeakIdx = traces[selectedTrace].peaksCurrentPeak;
                

            }

            // Hijack the peak marker label
            if (traces[selectedTrace].peakNumPeaksFound > 0 && markersInUse == false)
            {
                // This path moves only the peak index and PeakMarker; it does not set IsSetToPeak.
                traces[selectedTrace].peaksCurrentPeak = 0;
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
        /// Steps to the next found peak, using the same two blocks as btnFirstPeak_Click.
        /// </summary>
        private void btnNextPeak_Click(object sender, EventArgs e)
        {

            if (markers[currentMarker].MagnitudeTrack == false && tmpMarker.MagnitudeTrack == false)
                return;

            // The last condition lets the marker advance only while a later peak exists. For
            // example, with 3 peaks found, an index of 2 is left as it is.
            if (traces[selectedTrace].peakNumPeaksFound > 0 && markers[currentMarker].AllocatedToTrace == true && markers[currentMarker].MagnitudeTrack == true && traces[selectedTrace].peaksCurrentPeak < (traces[selectedTrace].peakNumPeaksFound - 1))
            {
                traces[selectedTrace].peaksCurrentPeak++;
                if (traces[selectedTrace].peaksCurrentPeak >= traces[selectedTrace].peakNumPeaksFound)
                {
                    traces[selectedTrace].peaksCurrentPeak = traces[selectedTrace].peakNumPeaksFound - 1;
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


            // Hijack the peak marker label
            if (traces[selectedTrace].peakNumPeaksFound > 0 && markersInUse == false)
            {
                // This block has no upper bound in its condition, so the clamp holds the index at
                // the last peak: with 3 peaks, index 2 becomes 3 and is set back to 2.
                traces[selectedTrace].peaksCurrentPeak++;
                if (traces[selectedTrace].peaksCurrentPeak >= traces[selectedTrace].peakNumPeaksFound)
                {
                    traces[selectedTrace].peaksCurrentPeak = traces[selectedTrace].peakNumPeaksFound - 1;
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
        /// Steps back one peak, using the same two blocks as btnFirstPeak_Click.
        /// </summary>
        private void btnPrevPeak_Click(object sender, EventArgs e)
        {

            
            if (markers[currentMarker].MagnitudeTrack == false && tmpMarker.MagnitudeTrack == false)
                return;

            if (traces[selectedTrace].peakNumPeaksFound > 0 && markers[currentMarker].AllocatedToTrace == true && markers[currentMarker].MagnitudeTrack == true)
            {
                // Stepping below 0 is clamped to peak 0, so repeated clicks stay on the first
                // peak.
                traces[selectedTrace].peaksCurrentPeak--;
                if (traces[selectedTrace].peaksCurrentPeak < 0)
                {
                    traces[selectedTrace].peaksCurrentPeak = 0;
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


            // Hijack the peak marker label
            if (traces[selectedTrace].peakNumPeaksFound > 0 && markersInUse == false)
            {
                traces[selectedTrace].peaksCurrentPeak--;
                if (traces[selectedTrace].peaksCurrentPeak < 0)
                {
                    traces[selectedTrace].peaksCurrentPeak = 0;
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
        /// Marks as a peak each point of buff that is the highest in a window of peaksWindowWidth
        /// points around it and stands at least peaksThreshold above the lowest point in that
        /// window. The frequency and level of each peak go into trace.Peaks, up to 500 entries. The
        /// count is returned and also stored in trace.peakNumPeaksFound.
        /// </summary>
        public int FindPeaks(double[] buff, Spectrum.TraceClass trace)
        {
            int peaksIdx=0;
            int peakCount = 0;
            double minDropBelowPeak, localMin, localMax = 0.0;
            int peakWindowWidthIndex, peakSearchRangeOffset, searchPointIdx = 0;
            bool peakTest = true;
            int peakWindowWidthOffset;
            
            peakWindowWidthIndex = peaksWindowWidth;
            minDropBelowPeak = peaksThreshold;
            // With a width of 5 the offset is 2, so indices traceData-2 to traceData+2 are
            // scanned. With a width of 4 the offset is also 2, so the scan covers traceData-2 to
            // traceData+1, one point fewer on the right.
            peakWindowWidthOffset = peakWindowWidthIndex / 2;
            // Clearing the count first means a search that finds nothing reports zero peaks.
            trace.peakNumPeaksFound = 0;    
             
            // Scan the whole data buffer
            for (int traceData = 0; traceData < trace.DisplayBuffItems; traceData++)
            {
                // The minimum and maximum start from opposite bounds, peaksMax and peaksMin, so
                // the samples in the window pull them inward.
                localMin = peaksMax;
                localMax = peaksMin;
                peakTest = true;

                for (int peakWidthScan = 0; peakWidthScan < peakWindowWidthIndex; peakWidthScan++)
                {
                    peakSearchRangeOffset = traceData + peakWidthScan - peakWindowWidthOffset;
                    // Window positions past either end of the buffer are skipped, so points near
                    // the edges are judged on a shorter window.
                    if (peakSearchRangeOffset >= 0 && peakSearchRangeOffset < trace.DisplayBuffItems)
                    {
                        double peakTestValue = buff[peakSearchRangeOffset];
                        double thisSearchValue = buff[traceData];


                        if (buff[peakSearchRangeOffset] > buff[traceData])
                        {
                            // Any higher neighbour rules the point out at once.
                            peakTest = false;
                            break;
                        }
                        else if (buff[peakSearchRangeOffset] == buff[traceData] && traceData < peakSearchRangeOffset)
                        {
                            // An equal neighbour at a later index also rules the point out, so a
                            // flat top keeps its rightmost point. With a width of 5 and the 201 to
                            // 206 plateau from makeDummyPeakData, only 206 passes.
                            peakTest = false;
                            break;
                        }
                        else
                        {
                            // searchPointIdx equals peakSearchRangeOffset, whose bounds were
                            // already checked. The point itself is included in the scan, so for a
                            // point that passes, localMax ends as buff[traceData].
                            searchPointIdx = traceData + peakWidthScan - peakWindowWidthOffset;
                            if (searchPointIdx >= 0 && searchPointIdx < trace.DisplayBuffItems)
                            {
                                if (buff[searchPointIdx] > localMax)
                                {
                                    localMax = buff[searchPointIdx];
                                }
                                if (buff[searchPointIdx] < localMin)
                                {
                                    localMin = buff[searchPointIdx];
                                }                                
                            }
                        }

                    }
                }

                // For example, with a width of 5 and a threshold of 20, point 103 at -70 among
                // -120 neighbours gives 50, which is at least 20, so it is a peak. The 500 limit
                // caps the entries written into trace.Peaks.
                if ((localMax - localMin) >= minDropBelowPeak & peakTest == true && peaksIdx<500)
                {
                    // The stored frequency is the buffer index passed through
                    // ScopeDisp.XRealToVirt; the level is the raw buffer value.
                    trace.Peaks[peaksIdx].Frequency = ScopeDisp.XRealToVirt(traceData);
                    trace.Peaks[peaksIdx].Level = buff[traceData];
                    peaksIdx++;
                    peakCount++;
                    trace.peakNumPeaksFound = peakCount;
                }
            }
            return peakCount;
        }

        /// <summary>
        /// Fills DisplayBuff with a -120 floor, one isolated -70 point at 103 and a six-point -70
        /// plateau at 201 to 206, as input for FindPeaks. DisplayBuff needs at least 207 entries,
        /// because the fixed indices are written whatever DisplayBuffItems is.
        /// </summary>
        public void makeDummyPeakData(ref Spectrum.TraceClass trace)
        {
            for (int idx = 0; idx < trace.DisplayBuffItems; idx++)
            {
                trace.DisplayBuff[idx] = -120;
            }
            trace.DisplayBuff[103] = -70;
            trace.DisplayBuff[201] = -70;
            trace.DisplayBuff[202] = -70;
            trace.DisplayBuff[203] = -70;
            trace.DisplayBuff[204] = -70;
            trace.DisplayBuff[205] = -70;
            trace.DisplayBuff[206] = -70;

        }

        private void nmPeakThreshold_ValueChanged(object sender, EventArgs e)
        {
            // The value is only stored; FindPeaks reads it on its next call.
            peaksThreshold = (double)nmPeakThreshold.Value;
        }

        private void nmPeakWindow_ValueChanged(object sender, EventArgs e)
        {
            // FindPeaks reads this width on its next call, and an even width scans one point fewer
            // after the centre than before it.
            peaksWindowWidth = (int)nmPeakWindow.Value;
        }
        #endregion
        #endregion

        /// <summary>
        /// Frequency is shown with six decimals and level with two, so 100.5 and -70 display as
        /// 100.500000 and -70.00.
        /// </summary>
        private void updatePeakDisplayText(double freq, double level)
        {

            lblPeakFrequency.Text = freq.ToString ("0.000000");
            lblPeakLevel.Text = level.ToString("0.00");
        }

        #region VERTICAL CONTROLS  

        /// <summary>
        /// Stores the new reference level in the sweep settings, the user settings and mainFrm,
        /// together with the combo index so the selection can be restored. The gain reduction is
        /// changed immediately only while streaming.
        /// </summary>
        public void cmbRefLeveldBm_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changes are ignored until mainFrm is initialised, so nothing is written into the
            // settings before then.
            if (mainFrm.appInitialised == false)
                return;

            refLevel_dBm = Convert.ToDouble(cmbRefLeveldBm.Text);
            mainFrm.sweepSettings.refrenceLeveldBm = refLevel_dBm;
            mainFrm.sweepSettings.referenceLevelIdx = cmbRefLeveldBm.SelectedIndex;
            mainFrm.currentUserSettings.refrenceLeveldBm = refLevel_dBm;
            mainFrm.currentUserSettings.refrenceLevelIdx = cmbRefLeveldBm.SelectedIndex;
            mainFrm.refLevel_dBm = refLevel_dBm;

            if (mainFrm.rsp.Streaming)
            {
                mainFrm.setGainReduction(refLevel_dBm, false);
            }

            dispRefreshFlag = true;
        }

        private void cmbDBMrange_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (mainFrm.appInitialised == false)
                return;

            // SetTraceParams(0) below turns the new range into the Y axis for trace 0 and
            // ScopeDisp.
            range_dB = Convert.ToDouble(cmbDBmDisplayRange.Text);
            mainFrm.currentUserSettings.rangeDbm = range_dB;
            mainFrm.currentUserSettings.rangeDbmIdx = cmbDBmDisplayRange.SelectedIndex;
            SetTraceParams(0);
            dispRefreshFlag = true;
        }

        #region OFFSET CONTROLS
        private void cmbInputOffsetDBM_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (mainFrm.appInitialised == false)
                return;

            // The offset only moves the axis when displayOffsetEnable is set; see SetTraceParams.
            offset_dB = Convert.ToDouble(cmbDisplayOffsetDBM.Text);
            mainFrm.currentUserSettings.displayOffsetDbm = offset_dB;
            mainFrm.currentUserSettings.displayOffsetDbmIdx = cmbDisplayOffsetDBM.SelectedIndex;
            SetTraceParams(0);
            dispRefreshFlag = true;
        }

        /// <summary>
        /// Flips the offset setting and its label, then rebuilds the axes so offset_dB is added or
        /// removed.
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
        /// The timer's redraw runs under ScopeDisp.resizeLock, the same lock that
        /// ResizeEventHandler and SaveImage take.
        /// </summary>
        private void tmrDisplayRefresh_Tick(object sender, EventArgs e)
        {
            dispRefreshFlag = true;

            // This timer is used to request a refresh of the trace windows, so the windows are totally updated

            // Take the time to set the display settings up
            lock (Display.ScopeDisp.resizeLock)
            {
                DisplayUpdate();
            }
        }

        #endregion

        #endregion

        #region PUBLICS

        /// <summary>
        /// Receives one sweep block and copies it under RawBuffLock, then sets dataReadyFlag only
        /// after the copy and the index fields are complete.
        /// </summary>
        public void DataReadyEventHandler(Spectrum.frmMain.SweepEventArgs args)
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
                                
                // For example, BlockLen 1024 split into 4 blocks gives sub-blocks of 256, and
                // block 2 starts at index 512.
                args_subBlockLen = args_blockLen / args_totalBlocks;
                args_startIdx = args_subBlockLen * args_currentBlockNum;

                // DataInputBuff must hold at least BlockLen values; otherwise Array.Copy throws.
                Array.Copy(args.RawBuff, 0, DataInputBuff, 0, args_blockLen);
                                                                                                
                if (args_totalBlocks == 1) // No shared task demodulation, just use the buffer as is       
                {
                    // With a single block the start index is forced to 0, whatever CurrentBlockNum
                    // says.
                    args_startIdx = 0;
                    
                }
                                                                   
            }
            dataReadyFlag = true;
        }

        /// <summary>
        /// Keeps the larger value of each pair, so [1, 5, 3, 2] becomes [5, 3]. srcLen must be
        /// even, because src[idx + 1] is read for every pair.
        /// </summary>
        private void downSampleArray(double[] src, double[] dest, int srcLen, int factor)
        {

            for (int idx = 0; idx < srcLen; idx += 2) // assume a factor of 2
            {
                if (src[idx] > src[idx + 1])
                    dest[idx / 2] = src[idx];
                else
                    dest[idx / 2] = src[idx + 1];
            }

            return;

        }

        /// <summary>
        /// Uses the same running-average rule as TraceAverage, applied to baselineRawBuff,
        /// baselineAverageBuff and baselineCurrentAvgCount, with numSweepsToAverage read again on
        /// each call.
        /// </summary>
        public void BaselineAverage(int startIdx, int subBlockLen)
        {
            double newAverage, currRaw, oldAverage ;

            double dispAvgCount = numSweepsToAverage;
            
            // A reset seeds args_blockLen points, the length of the latest data block, and
            // restarts the count at 1.
            if (baselineAverageReset)
            {
                for (int i = 0; i < args_blockLen; i++)
                {
                    baselineAverageBuff[i] = baselineRawBuff[i];
                }
                baselineCurrentAvgCount = 1;
                baselineAverageReset = false;
            }

            for (int currPoint = startIdx; currPoint < startIdx + subBlockLen; currPoint++)
            {
                double oldWeight = (baselineCurrentAvgCount - 1) / baselineCurrentAvgCount;
                currRaw = (1 / baselineCurrentAvgCount) * baselineRawBuff[currPoint];
                oldAverage = baselineAverageBuff[currPoint];
                newAverage = oldWeight * oldAverage + currRaw;
                baselineAverageBuff[currPoint] = newAverage;
            }

            // The count is capped at the sweep count in the same way as in TraceAverage, including
            // the clamp for a value that is not a whole number.
            if (baselineCurrentAvgCount < dispAvgCount)
            {
                baselineCurrentAvgCount++;
                if (baselineCurrentAvgCount > dispAvgCount)
                {
                    baselineCurrentAvgCount = dispAvgCount;
                }
            }
 
        }

        // This is the entry point for the resize event from the main form via hook ups
        public void ResizeEventHandler(object sender, Spectrum.frmMain.ResizeEventArgs args)
        {

            lock (Display.ScopeDisp.resizeLock)
            {
                

                // The new size is stored, flagged, forwarded and redrawn all under resizeLock, so
                // a timer tick cannot draw halfway through a resize.
                argsBuff.Height = args.Height;
                argsBuff.Width = args.Width;                                
                resizeRequestFlag = true;
                Display.ResizeEventHandler(this, argsBuff);
                DisplayUpdate();

            }
            
        }
        #endregion

        #region MISC
        /// <summary>
        /// Writes the plot bitmap as a BMP while holding resizeLock, so the bitmap is not replaced
        /// during the save. FileMode.Create overwrites an existing file, and I/O exceptions reach
        /// the caller.
        /// </summary>
        public void SaveImage(String filePath)
        {
            lock (ScopeDisp.resizeLock)
                using (System.IO.FileStream fs = new System.IO.FileStream(filePath, System.IO.FileMode.Create))
                    ScopeDisp.plotBitmap.Save(fs, System.Drawing.Imaging.ImageFormat.Bmp);
        }

        /// <summary>
        /// Sets the Y range from the reference level and range, shifted by the offset when enabled.
        /// For example, a reference of -20, a range of 100 and an offset of 10 give MaxY -10 and
        /// MinY -110.
        /// </summary>
        public void SetTraceParams(int traceIdx)
        {
            MaxY = refLevel_dBm;
            MinY = refLevel_dBm - range_dB;
            if (mainFrm.currentUserSettings.displayOffsetEnable)
            {
                MaxY += offset_dB;
                MinY += offset_dB;
            }
            ScopeDisp.MaxY = MaxY;
            ScopeDisp.MinY = MinY;
            // The X axis comes from the settings last passed to UpdateSweepSettings.
            ScopeDisp.SweepWidth = localSweepSettings.spanFreqMHz;
            ScopeDisp.CentreFrequency = localSweepSettings.centreFreqMHz;
            ScopeDisp.mHzPerDivision = localSweepSettings.spanFreqMHz / ScopeDisp.NumGraticuleCols;
            traces[traceIdx].MinX = localSweepSettings.startFreqMHz;
            traces[traceIdx].MaxX = localSweepSettings.stopFreqMHz;
            traces[traceIdx].MinY = MinY;
            traces[traceIdx].MaxY = MaxY;
            ScopeDisp.MaxX = localSweepSettings.stopFreqMHz;
            ScopeDisp.MinX = localSweepSettings.startFreqMHz;
            traces[traceIdx].NumGraticuleCols = 10;
            // The row count is the dB span divided by the chosen step of 2, 5 or 10; a 100 dB span
            // at 10 dB per division gives 10 rows. The span is read from traces[0], which matches
            // the values just set when traceIdx is 0.
            if (rbdBgraticule2.Checked)
            {
                traces[traceIdx].NumGraticuleRows = Math.Abs(traces[0].MinY - traces[0].MaxY) / 2;
            }
            else if (rbdBgraticule5.Checked) // 5 per division
            {
                traces[traceIdx].NumGraticuleRows = Math.Abs(traces[0].MinY - traces[0].MaxY) / 5;
            }
            if (rbdBgraticule10.Checked)
            {
                traces[traceIdx].NumGraticuleRows = Math.Abs(traces[0].MinY - traces[0].MaxY) / 10;
            }
            ScopeDisp.NumGraticuleCols = traces[traceIdx].NumGraticuleCols;
            ScopeDisp.NumGraticuleRows = traces[traceIdx].NumGraticuleRows;
            ScopeDisp.TextColour = System.Drawing.Color.Yellow;

        }

        /// <summary>
        /// Only stores the settings and X limits; SetTraceParams applies them to the display the
        /// next time it runs.
        /// </summary>
        public void UpdateSweepSettings(Spectrum.frmMain.SweepSettings settings)
        {
            localSweepSettings = settings;
            MinX = localSweepSettings.startFreqMHz;
            MaxX = localSweepSettings.stopFreqMHz;
        }

        /// <summary>
        /// Maps sourceLength samples onto destinationLength outputs, starting offset samples into
        /// the source. Downsampling takes the maximum or the mean of each window of about ratio
        /// samples, and upsampling repeats the nearest earlier source sample.
        /// </summary>
        private void Resample(double[] srcBuff, double[] dstBuff, int sourceLength, int destinationLength, double scale, int offset, bool peakDetect)
        {
            double accumulator;
            // For example, 2000 source points onto 500 outputs with a scale of 1 give a ratio of
            // 4.
            double ratio = sourceLength / scale / destinationLength; //Calculate downsampling rate
            if (ratio > 1)
            {
                int filterLength = (int)Math.Ceiling(ratio);

                for (int i = 0; i < destinationLength; i++)
                {
                    accumulator = 0;
                    // With a ratio of 4 the filter length is 4, so output 10 covers source indices
                    // 38 to 41 plus offset.
                    int idx = (int)(i * ratio - (filterLength * 0.5));
                    // Starting at -200 means an output whose window lies wholly outside the source
                    // reports -200 in peak mode.
                    double maxLevel = -200;
                    for (int j = 0; j < filterLength; j++)
                    {
                        if (((idx + j + offset) >= 0) && ((idx + j + offset) < sourceLength))
                        {
                            if (srcBuff[idx + j + offset] > maxLevel)
                            {
                                maxLevel = srcBuff[idx + j + offset];
                            }

                            accumulator += srcBuff[idx + j + offset];
                        }
                    }
                    // The sum is divided by the full filter length, however many of its samples
                    // were in range.
                    accumulator /= filterLength;

                    if (peakDetect)
                    {
                        dstBuff[i] = maxLevel;
                    }
                    else
                    {
                        dstBuff[i] = accumulator;
                    }
                }
            }
            else // Upsample
            {
                for (int i = 0; i < destinationLength; i++)
                {
                    // For example, a ratio of 0.5 makes output 7 copy source index 3 plus offset.
                    // Outputs whose index falls outside the source are left unchanged.
                    int idx = (int)(ratio * i + offset);

                    if ((idx >= 0) && (idx < sourceLength))
                    {
                        dstBuff[i] = srcBuff[idx];
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Wires each trace's controls into traceControls and sets the starting state: trace M is
        /// shown and highlighted, marker combos are on item 0, the maths panel is off, and the
        /// peak-seek controls are disabled.
        /// </summary>
        private void initAllButtons()
        {
            // Five entries are filled explicitly, so NumTraces must be at least 5.
            traceControls = new Spectrum.TraceControlsClass[(int)Spectrum.TraceInfo.NumTraces];

            traceControls[0] = new Spectrum.TraceControlsClass();
            traceControls[1] = new Spectrum.TraceControlsClass();
            traceControls[2] = new Spectrum.TraceControlsClass();
            traceControls[3] = new Spectrum.TraceControlsClass();
            traceControls[4] = new Spectrum.TraceControlsClass();

            traceControls[0].lblSelectedTrace = lblTraceSelect_M;
            traceControls[1].lblSelectedTrace = lblTraceSelect_1;
            traceControls[2].lblSelectedTrace = lblTraceSelect_2;
            traceControls[3].lblSelectedTrace = lblTraceSelect_3;
            traceControls[4].lblSelectedTrace = lblTraceSelect_4;

            traceControls[0].lblSelectedTrace.ForeColor = Color.Black;
            traceControls[1].lblSelectedTrace.ForeColor = Color.Black;
            traceControls[2].lblSelectedTrace.ForeColor = Color.Black;
            traceControls[3].lblSelectedTrace.ForeColor = Color.Black;
            traceControls[4].lblSelectedTrace.ForeColor = Color.Black;

            traceControls[0].chkHide = chkTrace_M_Visible;
            traceControls[1].chkHide = chkTrace_1_Visible;
            traceControls[2].chkHide = chkTrace_2_Visible;
            traceControls[3].chkHide = chkTrace_3_Visible;
            traceControls[4].chkHide = chkTrace_4_Visible;

            traceControls[0].chkHold = chkTrace_M_Hold;
            traceControls[1].chkHold = chkTrace_1_Hold;
            traceControls[2].chkHold = chkTrace_2_Hold;
            traceControls[3].chkHold = chkTrace_3_Hold;
            traceControls[4].chkHold = chkTrace_4_Hold;

            traceControls[0].rbRaw = rbTrace_M_Raw;
            traceControls[1].rbRaw = rbTrace_1_Raw;
            traceControls[2].rbRaw = rbTrace_2_Raw;
            traceControls[3].rbRaw = rbTrace_3_Raw;
            traceControls[4].rbRaw = rbTrace_4_Raw;

            traceControls[0].rbPeak = rbTrace_M_Peak;
            traceControls[1].rbPeak = rbTrace_1_Peak;
            traceControls[2].rbPeak = rbTrace_2_Peak;
            traceControls[3].rbPeak = rbTrace_3_Peak;
            traceControls[4].rbPeak = rbTrace_4_Peak;

            traceControls[0].rbAverage = rbTrace_M_Avg;
            traceControls[1].rbAverage = rbTrace_1_Avg;
            traceControls[2].rbAverage = rbTrace_2_Avg;
            traceControls[3].rbAverage = rbTrace_3_Avg;
            traceControls[4].rbAverage = rbTrace_4_Avg;

            traceControls[0].chkDifferentialMode = chkTrace_M_DiffMode;
            traceControls[1].chkDifferentialMode = chkTrace_1_DiffMode;
            traceControls[2].chkDifferentialMode = chkTrace_2_DiffMode;
            traceControls[3].chkDifferentialMode = chkTrace_3_DiffMode;
            traceControls[4].chkDifferentialMode = chkTrace_4_DiffMode;

            traceControls[0].chkDifferentialModeOffset = chkTrace_M_DiffModeOffset;
            traceControls[1].chkDifferentialModeOffset = chkTrace_1_DiffModeOffset;
            traceControls[2].chkDifferentialModeOffset = chkTrace_2_DiffModeOffset;
            traceControls[3].chkDifferentialModeOffset = chkTrace_3_DiffModeOffset;
            traceControls[4].chkDifferentialModeOffset = chkTrace_4_DiffModeOffset;



            // The Mathematical trace is special so it does not have a Show button

            traceControls[0].chkHide.Text = "Hide";
            // Trace M starts shown, with its label highlighted as the selected trace.
            traceControls[0].chkHide.Checked = true;
            traceControls[0].lblSelectedTrace.ForeColor = Color.White;

            // The other traces get a Show button and start with their mode controls hidden.
            for (int traceCount = 1; traceCount < (int)Spectrum.TraceInfo.NumTraces; traceCount++)
            {
                traceControls[traceCount].chkHide.Text = "Show";
                setTraceControls(traceCount, false);
            }


            // Item 0 of each marker combo is Off, so every marker starts unattached.
            cmbReferenceTrace.SelectedIndex = 0;
            cmb_Mkr_A_Trace.SelectedIndex = 0;
            cmb_Mkr_B_Trace.SelectedIndex = 0;
            cmb_Mkr_C_Trace.SelectedIndex = 0;
            cmb_Mkr_D_Trace.SelectedIndex = 0;
            chkMagnitudeTrack_A.Enabled = false; ;
            chkMagnitudeTrack_B.Enabled = false;
            chkMagnitudeTrack_C.Enabled = false;
            chkMagnitudeTrack_D.Enabled = false;


            lbl_Mkr_A.ForeColor = Color.White;
            lbl_Mkr_B.ForeColor = Color.Black;
            lbl_Mkr_C.ForeColor = Color.Black;
            lbl_Mkr_D.ForeColor = Color.Black;
            

            pnlMathsPanel.Enabled = false;
            cmbMaths1a.SelectedIndex = 0;
            cmbMaths2a.SelectedIndex = 0;
            cmbMaths3a.SelectedIndex = 0;
            cmbMaths4a.SelectedIndex = 0;
            cmbMaths1b.SelectedIndex = 0;
            cmbMaths2b.SelectedIndex = 0;
            cmbMaths3b.SelectedIndex = 0;
            cmbMaths4b.SelectedIndex = 0;

            // The peak-seek controls stay disabled until markers and peak find are switched on.
            btnNextPeak.Enabled = false;
            btnPrevPeak.Enabled = false;
            btnFirstPeak.Enabled = false;
            nmPeakThreshold.Enabled = false;
            nmPeakWindow.Enabled = false;
            chkPeakFindEnable.Enabled = false;
        }

        /// <summary>
        /// Shows or hides a trace's hold, mode and differential controls together; its label and
        /// Show/Hide checkbox are left alone.
        /// </summary>
        public void setTraceControls(int traceNum, bool visible)
        {
            traceControls[traceNum].chkHold.Visible = visible;
            traceControls[traceNum].rbRaw.Visible = visible;
            traceControls[traceNum].rbPeak.Visible = visible;
            traceControls[traceNum].rbAverage.Visible = visible;
            traceControls[traceNum].chkDifferentialMode.Visible = visible;
            traceControls[traceNum].chkDifferentialModeOffset.Visible = visible;
        }

        /// <summary>
        /// Copies each enabled trace's colour into its swatch panel; a disabled trace keeps
        /// whatever colour its swatch already had.
        /// </summary>
        public void RefreshTracePanelColours()
        {
            if (traces[(int)Spectrum.TraceInfo.THETRACE_M].Enabled)
            {
                pnlTrace_M_Colour.BackColor = traces[(int)Spectrum.TraceInfo.THETRACE_M].TraceColour;
                
            }

            if (traces[(int)Spectrum.TraceInfo.THETRACE_1].Enabled)
            {
                pnlTrace_1_Colour.BackColor = traces[(int)Spectrum.TraceInfo.THETRACE_1].TraceColour;
                
            }


            if (traces[(int)Spectrum.TraceInfo.THETRACE_2].Enabled)
            {
                pnlTrace_2_Colour.BackColor = traces[(int)Spectrum.TraceInfo.THETRACE_2].TraceColour;
                
            }

	        if (traces[(int)Spectrum.TraceInfo.THETRACE_3].Enabled)
            {
                pnlTrace_3_Colour.BackColor = traces[(int)Spectrum.TraceInfo.THETRACE_3].TraceColour;
                
            }

	        if (traces[(int)Spectrum.TraceInfo.THETRACE_4].Enabled)
            {
                pnlTrace_4_Colour.BackColor = traces[(int)Spectrum.TraceInfo.THETRACE_4].TraceColour;
                
            }
        }
    }
}
