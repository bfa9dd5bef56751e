using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;


namespace ZalteBex
{
    public partial class DisplayControlPanel : UserControl
    {
        /// <summary>
        /// Tag holds the trace index. Only one trace carries the selected flag and white label at a
        /// time, so the old trace is cleared before selectedTrace is overwritten.
        /// </summary>
        public void lblTraceSelectClick(object sender, EventArgs e)
        {
            // Get new selection number
            int selNew = Convert.ToInt32((sender as Label).Tag);
            // Clicking the trace that is already selected does nothing, so it is never left with
            // no selected trace.
            if (selectedTrace != selNew)
            {
                // get rid of the "Selected" string from the old selected trace
                traces[selectedTrace].IsSelectedTrace = false;
                // change colour from white to black
                traceControls[selectedTrace].lblSelectedTrace.ForeColor = Color.Black;
                // update value of new selected trace
                selectedTrace = selNew;
                // save property in new selected trace to say it is selected.
                traces[selectedTrace].IsSelectedTrace = true;
                // change colour of new selected trace from black to white
                traceControls[selectedTrace].lblSelectedTrace.ForeColor = Color.White;
            }
        } // end lblTraceSelectClick

        /// <summary>
        /// Checked already holds the new state when Click fires. The button text names the action
        /// the next click will perform.
        /// </summary>
        private void chkTrace_Visible_Click(object sender, EventArgs e)
        {
            CheckBox btn = (sender as CheckBox);
            int i = Convert.ToInt32((string)btn.Tag);
            if (btn.Checked)
            {
                traces[i].Visible = true;
                btn.Text = "Hide"; // change text to indicate method now offered as a button
                setTraceControls(i, true);
            }
            else
            {
                traces[i].Visible = false;
                btn.Text = "Show"; // change text to indicate method now offered as a button
                setTraceControls(i, false);
            }
        }
        /// <summary>
        /// While a trace is held the button offers "Rel"; clearing it offers "Hold" again.
        /// </summary>
        private void chkTrace_Hold_Click(object sender, EventArgs e)
        {
            CheckBox btn = (sender as CheckBox);
            int i = Convert.ToInt32((string)btn.Tag);
            if (btn.Checked)
            {
                traces[i].Hold = true;
                btn.Text = "Rel"; // change text to indicate method now offered as a button
            }
            else
            {
                traces[i].Hold = false;
                btn.Text = "Hold"; // change text to indicate method now offered as a button
            }
        }
        /// <summary>
        /// Raw, Average and Peak are exclusive, so exactly one display flag is left true. The
        /// Checked test ignores clicks that leave the button unchecked.
        /// </summary>
        private void rbTrace_Raw_Click(object sender, EventArgs e)
        {
            // Get tag no.
            int index = Convert.ToInt32((sender as RadioButton).Tag);
            
            if (traceControls[index].rbRaw.Checked)
            {
                traces[index].DisplayRawTrace = true;
                traces[index].DisplayAverageTrace = false;
                traces[index].DisplayPeakTrace = false;
            }
            
        }
        private void rbTrace_Average_Click(object sender, EventArgs e)
        {
            // Get tag no.
            int index = Convert.ToInt32((sender as RadioButton).Tag);

            if (traceControls[index].rbAverage.Checked)
            {
                traces[index].DisplayAverageTrace = true;
                traces[index].DisplayRawTrace = false;
                traces[index].DisplayPeakTrace = false;
                // The trace's restart flag is set each time Average is chosen and is not cleared here.
                traceAverageReset[index] = true;
            }
            
        }
        /// <summary>
        /// There is no Checked test here, so clicking Peak again while it is already chosen resets
        /// the peak buffer.
        /// </summary>
        private void rbTrace_Peak_Click(object sender, EventArgs e)
        {
            int index = Convert.ToInt32((sender as RadioButton).Tag);
            // set peak trace array values to minimum to trap new values.
            for (int i = 0; i < traces[index].PeakBuff.Length; i++)
            {
                // Any real level above -1000 replaces this preset on the first sweep. The whole
                // buffer is reset, so a trace that has had no data yet starts low too.
                traces[index].PeakBuff[i] = -1000; // preset Peak with lowest value
            }

            traces[index].DisplayPeakTrace = true;
            traces[index].DisplayRawTrace = false;
            traces[index].DisplayAverageTrace = false;
            
        }
        private void chkTrace_DiffMode_Clicked(object sender, EventArgs e)
        {
            CheckBox btn = (sender as CheckBox);
            // Get tag no.
            int index = Convert.ToInt32((string)btn.Tag);

            if (btn.Checked)
            {
                // reflect the change in the trace in the TraceClass properties
                traces[index].IsDifferentialMode = true;
            }
            else
            {
                // reflect the change in the trace in the TraceClass properties
                traces[index].IsDifferentialMode = false;
            }
            
        }
        private void chkTrace_DiffModeOffset_Clicked(object sender, EventArgs e)
        {
            CheckBox btn = (sender as CheckBox);
            int index = Convert.ToInt32((string)btn.Tag);

            if (btn.Checked)
            {
                traces[index].AddDifferentialOffset = true;
            }
            else
            {
                traces[index].AddDifferentialOffset = false;
            }
        }
        /// <summary>
        /// While differential mode is on, the reference trace is forced into Hold and its controls
        /// are locked. The combo is also disabled so currentReferenceTrace cannot change, which
        /// lets the else branch unlock the same trace it locked.
        /// </summary>
        private void chkDifferentialModeEnable_Click(object sender, EventArgs e)
        {
            if (chkDifferentialModeEnable.Checked)
            {
                differentialModeEnabled = true;

                // Set the reference trace to Hold
                traces[currentReferenceTrace].Hold = true;
                traceControls[currentReferenceTrace].chkHold.Text = "Rel"; // change text to indicate method now offered as a button
                
                // Disable the hold button so it cannot be changed. It must stay = true
                traceControls[currentReferenceTrace].chkHold.Enabled = false;
                // Setting Checked in code does not raise Click, so chkTrace_Hold_Click does not
                // run; Hold and the button text are set directly above.
                traceControls[currentReferenceTrace].chkHold.Checked = true;

                // Disable the Raw, Peak, Average selection so it cannot be changed
                traceControls[currentReferenceTrace].rbRaw.Enabled = false;
                traceControls[currentReferenceTrace].rbPeak.Enabled = false;
                traceControls[currentReferenceTrace].rbAverage.Enabled = false;

                // Disable the ability to change the reference trace
                cmbReferenceTrace.Enabled = false;
            }
            else
            {
                // Re-enable the hold button
                traceControls[currentReferenceTrace].chkHold.Enabled = true;

                // Re-enable the Raw, Peak, Average selection
                traceControls[currentReferenceTrace].rbRaw.Enabled = true;
                traceControls[currentReferenceTrace].rbPeak.Enabled = true;
                traceControls[currentReferenceTrace].rbAverage.Enabled = true;

                // Re-enable the ability to change the reference trace
                cmbReferenceTrace.Enabled = true;

                // Turning the mode off unlocks the controls but leaves the reference trace held
                // and its button showing "Rel" until the user releases it.
                differentialModeEnabled = false;
            }

        }
        /// <summary>
        /// The combo can raise this event while it is being filled, before the traces exist;
        /// tracesInitialised keeps those early calls from touching traces.
        /// </summary>
        private void cmbReferenceTrace_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tracesInitialised)
            {
                // Get new selection number
                int index = cmbReferenceTrace.SelectedIndex;

                // Change the IsDifferentialReference flag for the old and new selections
                traces[currentReferenceTrace].IsDifferentialReference = false;
                // The old reference flag is cleared before the index is replaced, so only one
                // trace is ever marked as reference.
                currentReferenceTrace = index;
                traces[currentReferenceTrace].IsDifferentialReference = true;
            }
        } // end cmbReferenceTrace_SelectedIndexChanged

        /// <summary>
        /// Each mouse move is recorded on the selected trace. The current marker only follows while
        /// a button is held (cursorFollow) and only if it is allocated to a trace (not -1).
        /// </summary>
        public void MouseHandler(object sender, DisplayUserControl.CursorEventArgs e)
        {
            currentCursorArgs.CurX = e.CurX;
            currentCursorArgs.CurY = e.CurY;
            currentCursorArgs.CurXvirtual = e.CurXvirtual;
            currentCursorArgs.CurYvirtual = e.CurYvirtual;

            // Save mouse position in TraceClass
            traces[selectedTrace].CurrentMouseVirtX = currentCursorArgs.CurXvirtual;
            traces[selectedTrace].CurrentMouseVirtY = currentCursorArgs.CurYvirtual;
            traces[selectedTrace].CurrentMouseRealX = currentCursorArgs.CurX;
            traces[selectedTrace].CurrentMouseRealY = currentCursorArgs.CurY;
            // set the actively visible markers position to that of the mouse

            if (markersEnabled & cursorFollow)
            {
                int t = markers[currentMarker].AllocatedTraceNumber;
                if (t != -1)
                {
                    markers[currentMarker].Frequency = currentCursorArgs.CurXvirtual;
                    if (markers[currentMarker].MagnitudeTrack)
                    {
                        markers[currentMarker].Level = traces[t].DisplayBuff[currentCursorArgs.CurX];
                    }
                    else
                    {
                        markers[currentMarker].Level = currentCursorArgs.CurYvirtual;
                    }
                }
            }
            // A redraw is requested on every move, even when no marker changed.
            dispRefreshFlag = true;
        } // end MouseHandler

        /// <summary>
        /// cursorFollow is set for any button, but only the left button places the marker
        /// immediately.
        /// </summary>
        public void MouseButtonDownHandler(object sender, MouseEventArgs e)
        {
            cursorFollow = true;
            Display.ScopeDisp.LbuttonDown = true;
            Display.ScopeDisp.LbuttonUp = false;
            // referenced mouse button value so we can tell if left button pressed.
            if (e.Button == MouseButtons.Left)
            {
                if (markersEnabled)
                {
                    int t = markers[currentMarker].AllocatedTraceNumber;
                    if (t != -1)
                    {
                        if (markers[currentMarker].MagnitudeTrack)
                        {
                            markers[currentMarker].Level = traces[t].DisplayBuff[currentCursorArgs.CurX];
                        }
                        else
                        {
                            markers[currentMarker].Level = currentCursorArgs.CurYvirtual;
                        }
                        markers[currentMarker].Frequency = currentCursorArgs.CurXvirtual;                      
                        // Placing a marker by hand clears IsSetToPeak on the selected trace, which
                        // may differ from the marker's trace t.
                        traces[selectedTrace].IsSetToPeak = false;
                    }
                }
            }
        } // MouseButtonDownHandler
        
        public void MouseButtonUpHandler(object sender, MouseEventArgs e)
        {
            cursorFollow = false;
            Display.ScopeDisp.LbuttonDown = false;
            Display.ScopeDisp.LbuttonUp = true;
        }

        /// <summary>
        /// Windows keeps a display counter for Cursor.Show/Hide. MouseCursorVisible makes sure each
        /// is called once per state change, so the count stays balanced.
        /// </summary>
        public void ShowHideMouseCursor(bool show)
        {
            if (show && !MouseCursorVisible)
            {
                Cursor.Show();
                MouseCursorVisible = true;
            }

            if (!show && MouseCursorVisible)
            {
                Cursor.Hide();
                MouseCursorVisible = false;
            }
        } // end ShowHideMouseCursor

        /// <summary>
        /// Element-wise subtraction, so res may be the same array as a or b. All three arrays need
        /// at least numPoints entries. Example: a = -40, b = -55 gives 15.
        /// </summary>
        public void calcTraceDifferential(double[] res, double[] a, double[] b, int numPoints)
        {
            for (int i = 0; i < numPoints; i++)
            {
                res[i] = a[i] - b[i];
            }
        } // end calcTraceDifferential

        // The following 8 functions save the new selection of the Maths combo boxes
        private void cmbMaths1a_SelectedIndexChanged(object sender, EventArgs e)
        {
            a1 = cmbMaths1a.SelectedIndex;
        }

        private void cmbMaths2a_SelectedIndexChanged(object sender, EventArgs e)
        {
            a2 = cmbMaths2a.SelectedIndex;
        }

        private void cmbMaths3a_SelectedIndexChanged(object sender, EventArgs e)
        {
            a3 = cmbMaths3a.SelectedIndex;
        }

        private void cmbMaths4a_SelectedIndexChanged(object sender, EventArgs e)
        {
            a4 = cmbMaths4a.SelectedIndex;
        }

        private void cmbMaths1b_SelectedIndexChanged(object sender, EventArgs e)
        {
            b1 = cmbMaths1b.SelectedIndex;
        }

        private void cmbMaths2b_SelectedIndexChanged(object sender, EventArgs e)
        {
            b2 = cmbMaths2b.SelectedIndex;
        }

        private void cmbMaths3b_SelectedIndexChanged(object sender, EventArgs e)
        {
            b3 = cmbMaths3b.SelectedIndex;
        }

        private void cmbMaths4b_SelectedIndexChanged(object sender, EventArgs e)
        {
            b4 = cmbMaths4b.SelectedIndex;
        }

        /// <summary>
        /// markers[4] is refreshed from MouseMarker so the mouse can be picked as an operand. Every
        /// combo needs a selection in 0..4. Example: a at -30 dBm, 100.5 MHz and b at -50 dBm,
        /// 100.0 MHz give level 20.0 and frequency 0.500000.
        /// </summary>
        private void MathsCalculate()
        {
            // Fetch maths calc results

            // Assign Mouse as a marker
            markers[4].Level = MouseMarker.Level;
            markers[4].Frequency = MouseMarker.Frequency;


            resL1 = markers[a1].Level - markers[b1].Level;
            resF1 = markers[a1].Frequency - markers[b1].Frequency;

            resL2 = markers[a2].Level - markers[b2].Level;
            resF2 = markers[a2].Frequency - markers[b2].Frequency;

            resL3 = markers[a3].Level - markers[b3].Level;
            resF3 = markers[a3].Frequency - markers[b3].Frequency;

            resL4 = markers[a4].Level - markers[b4].Level;
            resF4 = markers[a4].Frequency - markers[b4].Frequency;
            // Results are only shown by the timer tick, so the labels update at the timer rate
            // rather than on every calculation.
            calcReady = true;
        }


        private void ShowCalculationResults()
        {
            lblRes1F.Text = resF1.ToString("0.000000");
            lblRes2F.Text = resF2.ToString("0.000000");
            lblRes3F.Text = resF3.ToString("0.000000");
            lblRes4F.Text = resF4.ToString("0.000000");
            
            lblRes1L.Text = resL1.ToString("0.0");
            lblRes2L.Text = resL2.ToString("0.0");
            lblRes3L.Text = resL3.ToString("0.0");
            lblRes4L.Text = resL4.ToString("0.0");
        } // end ShowCalculationResults

        public void tmrCalcsRefresh_Tick(object sender, EventArgs e)
        {
            if (calcReady)
            {
                ShowCalculationResults();
                // The flag is cleared after display, so an unchanged result is not redrawn on
                // later ticks.
                calcReady = false;
            }
        } // end tmrCalcsRefresh_Tick

        /// <summary>
        /// Writes to Documents\RSP Spectrum Analyser\DataDump\fname. CreateDirectory does nothing
        /// if the folders exist, and StreamWriter overwrites an existing file of the same name.
        /// </summary>
        public void FileDataDump(string fname, double[] data, int len)
        {
            // set fname to the appropriate folder
            // get the directory
            // Windows XP and Windows 7/10 have different folder names. Have to use "Personal" rather than "Documents"
            string appFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            appFolder = appFolder + "\\RSP Spectrum Analyser";
            // create DataDump folder...also creates the struture above if it doesn't exist
            System.IO.Directory.CreateDirectory(appFolder + "\\DataDump");
            fname = appFolder + "\\DataDump\\" + fname;

            System.IO.StreamWriter fs = new System.IO.StreamWriter(fname);
            
            string h1 = "";
            string d1 = "";

            // header descibes title then users version of the data

            // Header descibes the sweep settings
            string dl = "";                // delimiter

            // Delimiter codes run from 1 to 5. Any other value leaves dl empty, so the fields are
            // written with nothing between them.
            if (mainFrm.currentUserSettings.CSV_DelimType == 1)
            {
                dl = ",";
            }
            if (mainFrm.currentUserSettings.CSV_DelimType == 2)
            {
                dl = ";";
            }
            if (mainFrm.currentUserSettings.CSV_DelimType == 3)
            {
                dl = "\t";
            }
            if (mainFrm.currentUserSettings.CSV_DelimType == 4)
            {
                dl = " ";
            }
            if (mainFrm.currentUserSettings.CSV_DelimType == 5)
            {
                dl = mainFrm.currentUserSettings.CSV_DelimString;
            }

            DateTime dt = DateTime.Now;
            DateTime dt2 = DateTime.Now;
            
            // dt2 is derived from dt, so the local and UTC stamps refer to the same instant.
            dt2 = dt.ToUniversalTime();
            string str2 = dt.ToShortDateString() + dl + dt.ToShortTimeString() + dl + dt2.ToString("HH:mm UTC");

            if (mainFrm.currentUserSettings.USAspelling)
            {
                str2 = "RSP Spectrum Analyzer" + dl + str2;
            }
            else
            {
                str2 = "RSP Spectrum Analyser" + dl + str2;
            }
            fs.WriteLine(str2);
            fs.WriteLine("");
            h1 = h1 + "Start MHz" + dl;
            d1 = d1 + localSweepSettings.startFreqMHz.ToString("0.000000") + dl;
            h1 = h1 + "Stop MHz" + dl;
            d1 = d1 + localSweepSettings.stopFreqMHz.ToString("0.000000") + dl;
            h1 = h1 + "Span MHz" + dl;
            d1 = d1 + localSweepSettings.spanFreqMHz.ToString("0.000000") + dl;
            h1 = h1 + "Ref level dBm" + dl;
            d1 = d1 + refLevel_dBm.ToString() + dl;
            // IF mode
            h1 = h1 + "IF mode" + dl;
            string s1 = "";
            
            if (localSweepSettings.use_IF_Zero && (localSweepSettings.SamplingRateMHz == 6))
            {
                s1 = "Zero-6Ms/S" + dl;
            }
            else if (localSweepSettings.use_IF_Zero && (localSweepSettings.SamplingRateMHz == 8))
            {
                s1 = "Zero-8Ms/S" + dl;
            }
            else if (localSweepSettings.use_Low_IF && localSweepSettings.use_IF_2048)
            {
                s1 = "2048kHz" + dl;
            }
            else if (localSweepSettings.use_Low_IF && localSweepSettings.use_IF_450)
            {
                s1 = "450kHz" + dl;
            }
            d1 = d1 + s1;

            h1 = h1 + "NFFT" + dl;
            d1 = d1 + localSweepSettings.sweepNFFT.ToString() + dl;

            // Width of one bucket in the X units. Example: MinX 99, MaxX 101 and len 400 give dx =
            // 0.005.
            double dx = (this.MaxX - this.MinX) / len;

            // The current resolution is stored into the user settings as part of every export.
            mainFrm.currentUserSettings.CSV_ResolutionBandwidth = mainFrm.sweepControl.spectrumResolution;
            if (mainFrm.currentUserSettings.CSV_ScreenOutputMode)
            {
                h1 = h1 + "Num buckets" + dl;
                d1 = d1 + len.ToString("0") + dl;
                h1 = h1 + "MHz/Bucket";
                d1 = d1 + dx.ToString("0.000000");
            }
            else
            {
                h1 = h1 + "Num bins" + dl;
                d1 = d1 + len.ToString("0") + dl;
                h1 = h1 + "Hz/Bin";
                d1 = d1 + mainFrm.sweepControl.spectrumResolution.ToString("0.000000") + dl;
            }
            
            fs.WriteLine(h1);
            fs.WriteLine(d1);
            fs.WriteLine("");

            // blank line than the columns for the trace date:

            // Change this block to suit users preferences
            double x = 0, curLevel;
            string lineOutput = "";
            if (mainFrm.currentUserSettings.CSV_IncludeIndex)
            {
                lineOutput = lineOutput + "Index" + dl;
            }
            if (mainFrm.currentUserSettings.CSV_IncludeFrequency)
            {
                lineOutput = lineOutput + "Freq MHz" + dl;
            }
            lineOutput = lineOutput + "Level dBm";
            fs.WriteLine(lineOutput);

            // One row per value, x going from MinX in steps of dx. Example: len 400 gives 400
            // rows, and the last x is MaxX - dx.
            for (int c = 0; c < len; c++)
            {
                x = this.MinX + (c * dx);
                lineOutput = "";
                if (mainFrm.currentUserSettings.CSV_IncludeIndex)
                {
                    lineOutput = c.ToString("0") + dl;
                }
                if (mainFrm.currentUserSettings.CSV_IncludeFrequency)
                {
                    lineOutput = lineOutput + x.ToString("0.000000") + dl;
                }
                curLevel = data[c];
                
                lineOutput = lineOutput + curLevel.ToString("0.000");
                fs.WriteLine(lineOutput);
            }
            // Close flushes the buffered rows to disk.
            fs.Close();
            fs.Dispose();
        } // end FileDataDump

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
