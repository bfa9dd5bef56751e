/*
 * Wires the trace, marker, calculation and peak-finding controls of the display panel to the
 * shared traces and markers arrays, and writes a spectrum buffer out as a delimited text file.
 * initAllButtons must run first, because every trace handler reaches its controls through the
 * traceControls array it fills. The trace handlers read the trace index from the sender's Tag
 * string and change that trace's display flags while showing, hiding, enabling or disabling the
 * matching controls. Mouse handlers share currentCursorArgs and cursorFollow to drag the current
 * marker. MathsCalculate fills the result fields and sets calcReady, and the refresh timer shows
 * those results once and then clears the flag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Spectrum
{
	public partial class DisplayControlPanel : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Sets the start-up state of all four panels and builds the per-trace control groups that
        /// the other trace handlers index by trace number.
        /// </summary>
        private void initAllButtons()
        {
            // Trace Panel
            traceControls = new TraceControlsClass[(int)TraceInfo.NumTraces];
            // Index 0 is the "M" trace and indexes 1 to 4 are traces 1 to 4; each Tag on these
            // controls must hold the same number for the click handlers to find the right group.
            traceControls[0] = new TraceControlsClass();
            traceControls[1] = new TraceControlsClass();
            traceControls[2] = new TraceControlsClass();
            traceControls[3] = new TraceControlsClass();
            traceControls[4] = new TraceControlsClass();
            traceControls[0].lblSelectedTrace = lblTraceSelect_M;
            traceControls[1].lblSelectedTrace = lblTraceSelect_1;
            traceControls[2].lblSelectedTrace = lblTraceSelect_2;
            traceControls[3].lblSelectedTrace = lblTraceSelect_3;
            traceControls[4].lblSelectedTrace = lblTraceSelect_4;
            // Every selector label starts black; the selected trace is then marked by turning its
            // label white.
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
            traceControls[0].rbRaw = this.rbTrace_M_Raw;
            traceControls[1].rbRaw = this.rbTrace_1_Raw;
            traceControls[2].rbRaw = this.rbTrace_2_Raw;
            traceControls[3].rbRaw = this.rbTrace_3_Raw;
            traceControls[4].rbRaw = this.rbTrace_4_Raw;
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
            traceControls[0].chkTrackGenTrace = chkTrace_M_TG_Trace;
            traceControls[1].chkTrackGenTrace = chkTrace_1_TG_Trace;
            traceControls[2].chkTrackGenTrace = chkTrace_2_TG_Trace;
            traceControls[3].chkTrackGenTrace = chkTrace_3_TG_Trace;
            traceControls[4].chkTrackGenTrace = chkTrace_4_TG_Trace;
            // The track-gen box stays disabled until its trace is put in Peak mode or released
            // from Hold while Peak is checked.
            traceControls[0].chkTrackGenTrace.Enabled = false;
            traceControls[1].chkTrackGenTrace.Enabled = false;
            traceControls[2].chkTrackGenTrace.Enabled = false;
            traceControls[3].chkTrackGenTrace.Enabled = false;
            traceControls[4].chkTrackGenTrace.Enabled = false;
            // Trace M starts checked with the "Hide" caption and a white label, so it is the shown
            // and selected trace at start-up.
            traceControls[0].chkHide.Text = "Hide";
            traceControls[0].chkHide.Checked = true;
            traceControls[0].lblSelectedTrace.ForeColor = Color.White;
            // Every other trace starts with the "Show" caption and its mode controls hidden,
            // matching an unchecked visibility box.
            for (int i = 1; i < (int)TraceInfo.NumTraces; i++)
            {
                traceControls[i].chkHide.Text = "Show";
                setTraceControls(i, false);
            }

            // Index 0 of the reference combo makes trace M the starting differential reference.
            cmbReferenceTrace.SelectedIndex = 0;

            // Markers Panel
            cmb_Mkr_A_Trace.SelectedIndex = 0;
            cmb_Mkr_B_Trace.SelectedIndex = 0;
            cmb_Mkr_C_Trace.SelectedIndex = 0;
            cmb_Mkr_D_Trace.SelectedIndex = 0;
            // Magnitude tracking starts disabled for all four markers, and marker A's white label
            // marks it as the current marker.
            chkMagnitudeTrack_A.Enabled = false;
            chkMagnitudeTrack_B.Enabled = false;
            chkMagnitudeTrack_C.Enabled = false;
            chkMagnitudeTrack_D.Enabled = false;
            lbl_Mkr_A.ForeColor = Color.White;
            lbl_Mkr_B.ForeColor = Color.Black;
            lbl_Mkr_C.ForeColor = Color.Black;
            lbl_Mkr_D.ForeColor = Color.Black;

            // Calculation Panel
            pnlMathsPanel.Enabled = false;
            cmbMaths1a.SelectedIndex = 0;
            cmbMaths2a.SelectedIndex = 0;
            cmbMaths3a.SelectedIndex = 0;
            cmbMaths4a.SelectedIndex = 0;
            cmbMaths1b.SelectedIndex = 0;
            cmbMaths2b.SelectedIndex = 0;
            cmbMaths3b.SelectedIndex = 0;
            cmbMaths4b.SelectedIndex = 0;

            // Peak Finding Panel
            btnNextPeak.Enabled = false;
            btnPrevPeak.Enabled = false;
            btnFirstPeak.Enabled = false;
            nmPeakThreshold.Enabled = false;
            nmPeakWindow.Enabled = false;
            chkPeakFindEnable.Enabled = false;
        }

        /// <summary>
        /// Shows or hides a trace's mode controls together; chkHide is left alone so the Show/Hide
        /// box stays usable to bring the trace back.
        /// </summary>
        public void setTraceControls(int traceNum, bool visible)
        {
            traceControls[traceNum].chkHold.Visible = visible;
            traceControls[traceNum].rbRaw.Visible = visible;
            traceControls[traceNum].rbPeak.Visible = visible;
            traceControls[traceNum].rbAverage.Visible = visible;
            traceControls[traceNum].chkDifferentialMode.Visible = visible;
            traceControls[traceNum].chkDifferentialModeOffset.Visible = visible;
            traceControls[traceNum].chkTrackGenTrace.Visible = visible;
            // Track-gen is disabled on every call, whichever way visible goes, so showing a trace
            // never re-enables it.
            traceControls[traceNum].chkTrackGenTrace.Enabled = false;
        }

        /// <summary>
        /// Only enabled traces copy their colour to the swatch panel, so a disabled trace's swatch
        /// keeps whatever colour it had.
        /// </summary>
        public void RefreshTracePanelColours()
        {
            if (traces[0].Enabled == true)
                pnlTrace_M_Colour.BackColor = traces[0].TraceColour;
            if (traces[1].Enabled == true)
                pnlTrace_1_Colour.BackColor = traces[1].TraceColour;
            if (traces[2].Enabled == true)
                pnlTrace_2_Colour.BackColor = traces[2].TraceColour;
            if (traces[3].Enabled == true)
                pnlTrace_3_Colour.BackColor = traces[3].TraceColour;
            if (traces[4].Enabled == true)
                pnlTrace_4_Colour.BackColor = traces[4].TraceColour;
        }

        /// <summary>
        /// Moves the selection to the clicked label's trace: the old trace loses IsSelectedTrace
        /// and its label goes black before the new one is flagged and turned white.
        /// </summary>
        public void lblTraceSelectClick(System.Object sender, System.EventArgs e)
        {
            int tNum;
            Label tmpLabel = (Label)(sender);
            tNum = Convert.ToInt32((string)tmpLabel.Tag);
            // Clicking the already selected trace changes nothing.
            if (selectedTrace != tNum)
            {
                traces[selectedTrace].IsSelectedTrace = false;
                traceControls[selectedTrace].lblSelectedTrace.ForeColor = Color.Black;
                selectedTrace = tNum;
                traces[selectedTrace].IsSelectedTrace = true;
                traceControls[selectedTrace].lblSelectedTrace.ForeColor = Color.White;
            }
        }

        /// <summary>
        /// The checked state follows the click, so checked means shown; the caption then offers the
        /// opposite action.
        /// </summary>
        private void chkTrace_Visible_Click(object sender, System.EventArgs e)
        {
            CheckBox tmpControl = (CheckBox)sender;
            int tNum = Convert.ToInt32((string)tmpControl.Tag);
            if (tmpControl.Checked == true)
            {
                traces[tNum].Visible = true;
                tmpControl.Text = "Hide";
                setTraceControls(tNum, true);
            }
            else
            {
                traces[tNum].Visible = false;
                tmpControl.Text = "Show";
                setTraceControls(tNum, false);
            }
        }

        /// <summary>
        /// Holding a trace freezes its mode and differential controls; releasing re-enables them
        /// and restores track-gen only when Peak mode is checked.
        /// </summary>
        private void chkTrace_Hold_Click(object sender, System.EventArgs e)
        {
            CheckBox tmpControl = (CheckBox)sender;
            int tNum = Convert.ToInt32((string)tmpControl.Tag);
            if (tmpControl.Checked == true)
            {
                traces[tNum].Hold = true;
                // While held the caption reads "Rel", offering release; released it reads "Hold"
                // again.
                tmpControl.Text = "Rel";
                traceControls[tNum].rbRaw.Enabled = false;
                traceControls[tNum].rbPeak.Enabled = false;
                traceControls[tNum].rbAverage.Enabled = false;
                traceControls[tNum].chkDifferentialMode.Enabled = false;
                traceControls[tNum].chkDifferentialModeOffset.Enabled = false;
                traceControls[tNum].chkTrackGenTrace.Enabled = false;
            }
            else
            {
                traces[tNum].Hold = false;
                tmpControl.Text = "Hold";
                traceControls[tNum].rbRaw.Enabled = true;
                traceControls[tNum].rbPeak.Enabled = true;
                traceControls[tNum].rbAverage.Enabled = true;
                traceControls[tNum].chkDifferentialMode.Enabled = true;
                traceControls[tNum].chkDifferentialModeOffset.Enabled = true;
                if (traceControls[tNum].rbPeak.Checked == true)
                {
                    traceControls[tNum].chkTrackGenTrace.Enabled = true;
                }
                else
                {
                    traceControls[tNum].chkTrackGenTrace.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Switches a trace to raw display and restarts the sweep; track-gen is cleared and
        /// disabled both on the box and on the trace, because only Peak mode enables it.
        /// </summary>
        private void rbTrace_Raw_Click(System.Object sender, System.EventArgs e)
        {
            RadioButton tmpControl = (RadioButton)sender;
            int tNum = Convert.ToInt32((string)tmpControl.Tag);
            mainFrm.sweepControl.resetSweep();
            traces[tNum].DisplayRawTrace = true;
            traces[tNum].DisplayAverageTrace = false;
            traces[tNum].DisplayPeakTrace = false;
            traceControls[tNum].chkTrackGenTrace.Enabled = false;
            traceControls[tNum].chkTrackGenTrace.Checked = false;
            traces[tNum].IsTrackgenTrace = false;
        }

        /// <summary>
        /// Switches a trace to averaging and sets its traceAverageReset entry so averaging restarts
        /// for that trace.
        /// </summary>
        private void rbTrace_Average_Click(System.Object sender, System.EventArgs e)
        {
            RadioButton tmpControl = (RadioButton)sender;
            int tNum = Convert.ToInt32((string)tmpControl.Tag);
            traces[tNum].DisplayAverageTrace = true;
            traces[tNum].DisplayRawTrace = false;
            traces[tNum].DisplayPeakTrace = false;
            this.traceAverageReset[tNum] = true;
            // The sweep is reset after the mode flags are set here, while the Raw and Peak
            // handlers reset it before.
            mainFrm.sweepControl.resetSweep();
            traceControls[tNum].chkTrackGenTrace.Enabled = false;
            traceControls[tNum].chkTrackGenTrace.Checked = false;
            traces[tNum].IsTrackgenTrace = false;
        }

        /// <summary>
        /// Switches a trace to peak hold and restarts the sweep; the peak buffer is emptied first
        /// so old maxima don't survive into the new hold.
        /// </summary>
        private void rbTrace_Peak_Click(System.Object sender, System.EventArgs e)
        {
            RadioButton tmpControl = (RadioButton)sender;
            int tNum = Convert.ToInt32((string)tmpControl.Tag);
            mainFrm.sweepControl.resetSweep();
            Array.Clear(traces[tNum].PeakBuff, 0, traces[tNum].PeakBuff.Length);
            // Every bin starts at -1000.0, so any real level measured on the first pass exceeds it
            // and replaces it.
            for (int i = 0; i < traces[tNum].PeakBuff.Length; i++)
            {
                traces[tNum].PeakBuff[i] = -1000.0; // Make sure trace is empty before starting peak hold
            }
            traces[tNum].DisplayPeakTrace = true;
            traces[tNum].DisplayRawTrace = false;
            traces[tNum].DisplayAverageTrace = false;
            // Track-gen is only enabled here, not checked, so the trace stays a plain peak trace
            // until the user ticks the box.
            traceControls[tNum].chkTrackGenTrace.Enabled = true;
        }

        /// <summary>
        /// Copies the box state into the trace's IsTrackgenTrace flag for the trace named by the
        /// box's Tag.
        /// </summary>
        private void chkTrackGenTrace_Clicked(object sender, System.EventArgs e)
        {
            CheckBox tmpControl = (CheckBox)sender;
            int tNum = Convert.ToInt32((string)tmpControl.Tag);
            if (tmpControl.Checked == true)
            {
                traces[tNum].IsTrackgenTrace = true;
            }
            else
            {
                traces[tNum].IsTrackgenTrace = false;
            }
        }

        /// <summary>
        /// Copies the box state into the trace's IsDifferentialMode flag.
        /// </summary>
        private void chkTrace_DiffMode_Clicked(object sender, System.EventArgs e)
        {
            CheckBox tmpControl = (CheckBox)sender;
            int tNum = Convert.ToInt32((string)tmpControl.Tag);
            if (tmpControl.Checked == true)
            {
                traces[tNum].IsDifferentialMode = true;
            }
            else
            {
                traces[tNum].IsDifferentialMode = false;
            }
        }

        /// <summary>
        /// Copies the box state into the trace's AddDifferentialOffset flag.
        /// </summary>
        private void chkTrace_DiffModeOffset_Clicked(object sender, System.EventArgs e)
        {
            CheckBox tmpControl = (CheckBox)sender;
            int tNum = Convert.ToInt32((string)tmpControl.Tag);
            if (tmpControl.Checked == true)
            {
                traces[tNum].AddDifferentialOffset = true;
            }
            else
            {
                traces[tNum].AddDifferentialOffset = false;
            }
        }

        /// <summary>
        /// Enabling differential mode puts the current reference trace into Hold and locks its
        /// hold, mode and reference-combo controls, so the reference can't change while it is in
        /// use.
        /// </summary>
        private void chkDifferentialModeEnable_Click(System.Object sender, System.EventArgs e)
        {
            if (chkDifferentialModeEnable.Checked == true)
            {
                differentialModeEnabled = true;
                this.traces[currentReferenceTrace].Hold = true;
                this.traceControls[currentReferenceTrace].chkHold.Text = "Rel";
                traceControls[currentReferenceTrace].chkHold.Enabled = false;
                // The hold box is disabled before Checked is set, and the trace and caption are
                // set directly, so the Hold click handler does not run on this path.
                traceControls[currentReferenceTrace].chkHold.Checked = true;
                traceControls[currentReferenceTrace].rbRaw.Enabled = false;
                traceControls[currentReferenceTrace].rbPeak.Enabled = false;
                traceControls[currentReferenceTrace].rbAverage.Enabled = false;
                cmbReferenceTrace.Enabled = false;
            }
            else
            {
                // Disabling unlocks the controls but leaves the reference trace held; the user
                // releases it with its own Hold box.
                traceControls[currentReferenceTrace].chkHold.Enabled = true;
                traceControls[currentReferenceTrace].rbRaw.Enabled = true;
                traceControls[currentReferenceTrace].rbPeak.Enabled = true;
                traceControls[currentReferenceTrace].rbAverage.Enabled = true;
                cmbReferenceTrace.Enabled = true;
                differentialModeEnabled = false;
            }
        }

        /// <summary>
        /// Moves IsDifferentialReference from the old reference trace to the one picked, whose
        /// combo index is the trace number.
        /// </summary>
        private void cmbReferenceTrace_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Changes made while tracesInitialised is false are ignored, so the traces array is
            // not touched and currentReferenceTrace keeps its value.
            if (this.tracesInitialised == true)
            {
                int newRefTrace = cmbReferenceTrace.SelectedIndex;
                traces[currentReferenceTrace].IsDifferentialReference = false;
                currentReferenceTrace = newRefTrace;
                traces[currentReferenceTrace].IsDifferentialReference = true;
            }
        }

        //======================================== Mouse and Cursor handling =====================================
        public void MouseHandler(System.Object sender, DisplayUserControl.CursorEventArgs e)
        {
            // The cursor position is kept in currentCursorArgs because MouseButtonDownHandler
            // takes its position from there, not from its own event args.
            currentCursorArgs.CurX = e.CurX;
            currentCursorArgs.CurY = e.CurY;
            currentCursorArgs.CurXvirtual = e.CurXvirtual;
            currentCursorArgs.CurYvirtual = e.CurYvirtual;
            // The latest mouse position, both virtual and pixel, is stored only on the selected
            // trace.
            traces[selectedTrace].CurrentMouseVirtX = currentCursorArgs.CurXvirtual;
            traces[selectedTrace].CurrentMouseVirtY = currentCursorArgs.CurYvirtual;
            traces[selectedTrace].CurrentMouseRealX = currentCursorArgs.CurX;
            traces[selectedTrace].CurrentMouseRealY = currentCursorArgs.CurY;

            // cursorFollow is true only between button down and button up, so the marker is
            // dragged only while a button is held.
            if (this.markersEnabled == true && this.cursorFollow == true)
            {		// track the cursor while the left button is held down
                int aTrace = this.markers[currentMarker].AllocatedTraceNumber;
                // An AllocatedTraceNumber of -1 leaves the marker where it is.
                if (aTrace != -1)
                {
                    markers[currentMarker].Frequency = currentCursorArgs.CurXvirtual;
                    if (markers[currentMarker].MagnitudeTrack)
                    {
                        // With magnitude tracking the level is read from the trace's display
                        // buffer at the pixel column CurX, so the marker follows the trace;
                        // otherwise it takes the cursor's virtual Y.
                        markers[currentMarker].Level = traces[aTrace].DisplayBuff[currentCursorArgs.CurX];
                    }
                    else
                    {
                        markers[currentMarker].Level = currentCursorArgs.CurYvirtual;
                    }
                }
            }
            // Every mouse move requests a redraw, whether or not a marker moved.
            dispRefreshFlag = true;
        }

        /// <summary>
        /// Any button starts cursor following and sets the display's button flags, but only the
        /// left button places the current marker, at the position saved by the last mouse move.
        /// </summary>
        public void MouseButtonDownHandler(System.Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.cursorFollow = true;
            Display.ScopeDisp.LbuttonDown = true;
            Display.ScopeDisp.LbuttonUp = false;
            if (e.Button == System.Windows.Forms.MouseButtons.Left && this.markersEnabled == true)
            {
                int aTrace = this.markers[currentMarker].AllocatedTraceNumber;
                if (aTrace != -1)
                {
                    if (markers[currentMarker].MagnitudeTrack)
                    {
                        markers[currentMarker].Level = traces[aTrace].DisplayBuff[currentCursorArgs.CurX];
                    }
                    else
                    {
                        markers[currentMarker].Level = currentCursorArgs.CurYvirtual;
                    }
                    markers[currentMarker].Frequency = currentCursorArgs.CurXvirtual;
                    // Placing a marker by hand clears IsSetToPeak on the selected trace, which may
                    // differ from the marker's own trace.
                    this.traces[selectedTrace].IsSetToPeak = false;
                }
            }
        }

        /// <summary>
        /// Ends marker dragging and flips the display's button-state flags back.
        /// </summary>
        public void MouseButtonUpHandler(System.Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.cursorFollow = false;
            Display.ScopeDisp.LbuttonDown = false;
            Display.ScopeDisp.LbuttonUp = true;
        }

        /// <summary>
        /// Show and hide are only called when the tracked state actually changes, so repeated
        /// requests don't stack up Cursor.Show or Cursor.Hide calls.
        /// </summary>
        public void ShowHideMouseCursor(bool show)
        {
            if (show == true && this.MouseCursorVisible == false)
            {
                Cursor.Show();
                this.MouseCursorVisible = true;
            }
            if (show == false && this.MouseCursorVisible == true)
            {
                Cursor.Hide();
                this.MouseCursorVisible = false;
            }
        }

        /// <summary>
        /// Subtracts the reference from the display buffer point by point; for example -40 dBm over
        /// a -55 dBm reference gives 15. All three arrays must hold at least numPoints values.
        /// </summary>
        public void calcTraceDifferential(double[] outBuff, double[] displayBuff, double[] referenceBuff, int numPoints)
        {
            for (int i = 0; i < numPoints; i++)
            {
                outBuff[i] = displayBuff[i] - referenceBuff[i];
            }
        }

        //############################# Calculation panel functions ############################
        private void cmbMaths1a_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            // a1 to a4 and b1 to b4 hold combo indexes that MathsCalculate uses directly as
            // indexes into markers.
            a1 = cmbMaths1a.SelectedIndex;
        }
        private void cmbMaths2a_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            a2 = cmbMaths2a.SelectedIndex;
        }
        private void cmbMaths3a_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            a3 = cmbMaths3a.SelectedIndex;
        }
        private void cmbMaths4a_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            a4 = cmbMaths4a.SelectedIndex;
        }
        private void cmbMaths1b_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            b1 = cmbMaths1b.SelectedIndex;
        }
        private void cmbMaths2b_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            b2 = cmbMaths2b.SelectedIndex;
        }
        private void cmbMaths3b_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            b3 = cmbMaths3b.SelectedIndex;
        }

        private void cmbMaths4b_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            b4 = cmbMaths4b.SelectedIndex;
        }

        /// <summary>
        /// CheckedChanged fires on the button turning off as well as the one turning on; acting
        /// only when checked recomputes every trace's parameters once per graticule change.
        /// </summary>
        private void rbdBgraticule5_CheckedChanged(object sender, System.EventArgs e)
        {
            if (rbdBgraticule5.Checked)
            {
                for (int i = 0; i < maxTraces; i++)
                {
                    // SetTraceParams runs for trace indexes 0 to maxTraces-1.
                    SetTraceParams(i);
                }
                dispRefreshFlag = true;
            }
        }

        private void rbdBgraticule2_CheckedChanged(object sender, System.EventArgs e)
        {
            if (rbdBgraticule2.Checked)
            {
                for (int i = 0; i < maxTraces; i++)
                {
                    SetTraceParams(i);
                }
                dispRefreshFlag = true;
            }
        }

        private void rbdBgraticule10_CheckedChanged(object sender, System.EventArgs e)
        {
            if (rbdBgraticule10.Checked)
            {
                for (int i = 0; i < maxTraces; i++)
                {
                    SetTraceParams(i);
                }
                dispRefreshFlag = true;
            }
        }

        /// <summary>
        /// Only a redraw is needed for this option to take effect.
        /// </summary>
        private void chkOnScreenData_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            this.dispRefreshFlag = true;
        }

        /// <summary>
        /// Subtracts marker b from marker a in each of the four rows, for both level and frequency;
        /// for example, a level of -20 on marker a1 and -50 on b1 gives resL1 = 30.
        /// </summary>
        private void MathsCalculate()
        {
            // Slot 4 is refreshed from the mouse marker first, so picking index 4 in a maths combo
            // uses the current mouse-marker position.
            markers[4].Level = this.MouseMarker.Level;
            markers[4].Frequency = this.MouseMarker.Frequency;
            resL1 = markers[a1].Level - markers[b1].Level;
            resF1 = markers[a1].Frequency - markers[b1].Frequency;
            resL2 = markers[a2].Level - markers[b2].Level;
            resF2 = markers[a2].Frequency - markers[b2].Frequency;
            resL3 = markers[a3].Level - markers[b3].Level;
            resF3 = markers[a3].Frequency - markers[b3].Frequency;
            resL4 = markers[a4].Level - markers[b4].Level;
            resF4 = markers[a4].Frequency - markers[b4].Frequency;
            this.calcReady = true;				// for display next mainform refresh
        }

        /// <summary>
        /// Frequencies are shown to six decimals and levels to one.
        /// </summary>
        private void ShowCalculationResults()
        {
            this.lblRes1F.Text = resF1.ToString("0.000000");
            this.lblRes2F.Text = resF2.ToString("0.000000");
            this.lblRes3F.Text = resF3.ToString("0.000000");
            this.lblRes4F.Text = resF4.ToString("0.000000");
            this.lblRes1L.Text = resL1.ToString("0.0");
            this.lblRes2L.Text = resL2.ToString("0.0");
            this.lblRes3L.Text = resL3.ToString("0.0");
            this.lblRes4L.Text = resL4.ToString("0.0");
        }

        //------------------- calculations refresh tick routine----------------
        public void tmrCalcsRefresh_Tick(System.Object sender, System.EventArgs e)
        {
            // Picks the unit by size: below 1000 Hz shows Hz, below 1 MHz shows kHz, otherwise
            // MHz; 2500 Hz, for instance, shows "Vid Bw - kHz: 2.50".
            if (this.videoBandwidth_Hz < 1000.0)
                this.lblVideoBandwidth.Text = "Vid Bw - Hz: " + this.videoBandwidth_Hz.ToString("0.00");
            else if (this.videoBandwidth_Hz >= 1000.0 && this.videoBandwidth_Hz < 1000000.0)
                this.lblVideoBandwidth.Text = "Vid Bw - kHz: " + (this.videoBandwidth_Hz / 1.0e3).ToString("0.00");
            else
                this.lblVideoBandwidth.Text = "Vid Bw - MHz: " + (this.videoBandwidth_Hz / 1.0e6).ToString("0.00");

            // Results are written to the labels once per MathsCalculate, then the flag is cleared
            // so later ticks skip the label updates.
            if (this.calcReady)
            {
                ShowCalculationResults();
                calcReady = false;
            }
        }

        //=========================  misc functions ===============================================
        public bool FileDataDump(string fname, double[] data, int len)
        {
            // Writes a header with sweep and marker settings, then one row per data point, to a
            // file in the DataDump folder under the user's documents folder; it returns false
            // after showing a message if the folder or the writing fails.
            string errTitle = "RSP Spectrum Analyser";
            string datadumpDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            datadumpDirectory += "\\RSP Spectrum Analyser";
            try
            {
                // CreateDirectory creates the parent folder too and does nothing if both already
                // exist.
                System.IO.Directory.CreateDirectory(datadumpDirectory + "\\DataDump");
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("File error: " + ex.Message, errTitle);
                return false;
            }
            // Any fname passed in is treated as a bare file name inside DataDump.
            fname = datadumpDirectory + "\\DataDump\\" + fname;
            System.IO.StreamWriter outFile = new System.IO.StreamWriter(fname);
            string headerRow1 = "";
            string headerRow2 = "";
            string sIF = "";
            string delimString = "";
            // Delimiter types 1 to 4 are fixed characters and 5 takes the user's own string; any
            // other value leaves the delimiter empty, so fields are written with nothing between
            // them.
            if (mainFrm.currentUserSettings.CSV_DelimType == 1)
                delimString = ",";
            else if (mainFrm.currentUserSettings.CSV_DelimType == 2)
                delimString = ";";
            else if (mainFrm.currentUserSettings.CSV_DelimType == 3)
                delimString = "\t";
            else if (mainFrm.currentUserSettings.CSV_DelimType == 4)
                delimString = " ";
            else if (mainFrm.currentUserSettings.CSV_DelimType == 5)
                delimString = mainFrm.currentUserSettings.CSV_DelimString;

            // Dump 1st header
            DateTime timeStamp = DateTime.Now;
            DateTime utcStamp = timeStamp.ToUniversalTime();
            // The local date and time are followed by the UTC time, all in one line split by the
            // delimiter.
            string dumpTimeStamp = timeStamp.ToShortDateString() + delimString + timeStamp.ToShortTimeString() + delimString + utcStamp.ToString("HH:mm UTC");
            string fileHeader = "RSP Spectrum Analyser" + delimString + dumpTimeStamp;
            try
            {
                outFile.WriteLine(fileHeader);
                outFile.WriteLine("");

                headerRow1 += "Start MHz" + delimString;
                headerRow2 += localSweepSettings.startFreqMHz.ToString("0.000000") + delimString;
                headerRow1 += "Stop MHz" + delimString;
                headerRow2 += localSweepSettings.stopFreqMHz.ToString("0.000000") + delimString;
                headerRow1 += "Span MHz" + delimString;
                headerRow2 += localSweepSettings.spanFreqMHz.ToString("0.000000") + delimString;
                headerRow1 += "Ref level dBm" + delimString;
                headerRow2 += refLevel_dBm.ToString() + delimString;
                headerRow1 += "IF mode" + delimString;
                // The IF mode column is filled by the first matching combination; if none of the
                // four holds, sIF stays empty and row 2 gets no field or delimiter for this
                // column.
                if (localSweepSettings.use_IF_Zero == true && localSweepSettings.SamplingRateMHz == 6.0)
                    sIF = "Zero-6Ms/S" + delimString;
                else if (localSweepSettings.use_IF_Zero == true && localSweepSettings.SamplingRateMHz == 8.0)
                    sIF = "Zero-8Ms/S" + delimString;
                else if (localSweepSettings.use_Low_IF == true && localSweepSettings.use_IF_2048 == true)
                    sIF = "2048kHz" + delimString;
                else if (localSweepSettings.use_Low_IF == true && localSweepSettings.use_IF_450 == true)
                    sIF = "450kHz" + delimString;
                headerRow2 += sIF;
                headerRow1 += "NFFT" + delimString;
                headerRow2 += localSweepSettings.sweepNFFT.ToString() + delimString;
                // The frequency step spreads the displayed span over len steps; for example MinX
                // 100 and MaxX 102 with len 400 give 0.005 MHz per step.
                double mhzPerDataStep = (MaxX - MinX) / ((double)len);
                // The current resolution bandwidth is stored into the user settings as a side
                // effect of every dump.
                mainFrm.currentUserSettings.CSV_ResolutionBandwidth = mainFrm.sweepControl.spectrumResolution;

                // Screen output mode labels the points as buckets with their MHz width; otherwise
                // they are bins described by the resolution bandwidth.
                if (mainFrm.currentUserSettings.CSV_ScreenOutputMode == true)
                {
                    headerRow1 += "Num buckets" + delimString;
                    headerRow2 += len.ToString("0") + delimString;
                    headerRow1 += "MHz/Bucket" + delimString;
                    headerRow2 += mhzPerDataStep.ToString("0.000000") + delimString;
                }
                else
                {
                    headerRow1 += "Num bins" + delimString;
                    headerRow2 += len.ToString("0") + delimString;
                    headerRow1 += "Resolution BW Hz" + delimString;
                    headerRow2 += mainFrm.sweepControl.spectrumResolution.ToString("0.000000") + delimString;
                }

                headerRow1 += "Mkr A Freq MHz" + delimString + "Mkr A Level dBm" + delimString;
                headerRow1 += "Mkr B Freq MHz" + delimString + "Mkr B Level dBm" + delimString;
                headerRow1 += "Mkr C Freq MHz" + delimString + "Mkr C Level dBm" + delimString;
                // Four marker column pairs are titled here; the last title has no trailing
                // delimiter, while row 2 ends each pair with one.
                headerRow1 += "Mkr D Freq MHz" + delimString + "Mkr D Level dBm";

                // The loop stops before the last marker slot; a marker contributes its values only
                // when it is allocated to topTrace, and every other slot writes "0.0" twice so the
                // columns stay aligned.
                for (int i = 0; i < (maxMarkers - 1); i++)
                {
                    if (markers[i].AllocatedToTrace == true && markers[i].AllocatedTraceNumber == topTrace)
                    {
                        headerRow2 += markers[i].Frequency.ToString("0.000000") + delimString;
                        headerRow2 += markers[i].Level.ToString("0.000") + delimString;
                    }
                    else
                    {
                        headerRow2 += "0.0" + delimString;
                        headerRow2 += "0.0" + delimString;
                    }
                }

                outFile.WriteLine(headerRow1);
                outFile.WriteLine(headerRow2);
                outFile.WriteLine("");

                // Dump data
                double tmpFreq = 0.0;
                string tmpRow = "";
                // The column header row matches the optional index and frequency columns chosen in
                // the user settings.
                if (mainFrm.currentUserSettings.CSV_IncludeIndex == true)
                {
                    tmpRow = tmpRow + "Index" + delimString;
                }
                if (mainFrm.currentUserSettings.CSV_IncludeFrequency == true)
                {
                    tmpRow = tmpRow + "Freq MHz" + delimString;
                }
                tmpRow = tmpRow + "Level dBm";
                outFile.WriteLine(tmpRow);
                // Rows run from index 0 to len inclusive, so data must hold at least len+1 values;
                // with the example step above, row 10 has frequency 100.05 MHz and the last row
                // lands on MaxX.
                for (int i = 0; i < (len + 1); i++)
                {
                    tmpFreq = MinX + ((double)i * mhzPerDataStep);
                    tmpRow = "";
                    if (mainFrm.currentUserSettings.CSV_IncludeIndex == true)
                    {
                        tmpRow = i.ToString("0") + delimString;
                    }
                    if (mainFrm.currentUserSettings.CSV_IncludeFrequency == true)
                    {
                        tmpRow = tmpRow + tmpFreq.ToString("0.000000") + delimString;
                    }
                    tmpRow = tmpRow + data[i].ToString("0.000");
                    outFile.WriteLine(tmpRow);
                }
                outFile.Close();
                outFile.Dispose();
            }
            catch (Exception ex)
            {
                // On a write error the writer is disposed, which closes the file with whatever had
                // been written, before the message is shown.
                outFile.Dispose();
                System.Windows.Forms.MessageBox.Show("CSV File error: " + ex.Message, errTitle);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The designer's components container is disposed only on an explicit Dispose, not from
        /// the finalizer path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
