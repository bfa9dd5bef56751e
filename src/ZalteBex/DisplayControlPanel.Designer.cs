using System;
using System.Drawing;
using System.Windows.Forms;
using Display;

namespace ZalteBex
{
    public partial class DisplayControlPanel : UserControl
    {
        // The drawing object of the display, as DisplayControlPanel.Markers.cs uses it
        public Scope ScopeDisp
        {
            get { return Display.ScopeDisp; }
        }

        #region - Panel layout -

        private void InitializeComponent()
        {
            Font boldFont = new Font("Arial", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);

            this.label15 = new Label();
            this.label19 = new Label();
            this.label20 = new Label();
            this.label14 = new Label();
            this.label16 = new Label();
            this.label17 = new Label();
            this.cmbRefLeveldBm = new ComboBox();
            this.cmbDBmDisplayRange = new ComboBox();
            this.cmbDisplayOffsetDBM = new ComboBox();
            this.chkDisplayInputOffsetEnable = new CheckBox();
            this.rbdBgraticule2 = new RadioButton();
            this.rbdBgraticule5 = new RadioButton();
            this.rbdBgraticule10 = new RadioButton();
            this.cmbNumSweepsToAverage = new ComboBox();
            this.chkOnScreenData = new CheckBox();

            this.label18 = new Label();
            this.label52 = new Label();
            this.label48 = new Label();
            this.label62 = new Label();
            this.lblTraceSelect_M = new Label();
            this.lblTraceSelect_1 = new Label();
            this.lblTraceSelect_2 = new Label();
            this.lblTraceSelect_3 = new Label();
            this.lblTraceSelect_4 = new Label();
            this.pnlTrace_M_Colour = new Panel();
            this.pnlTrace_1_Colour = new Panel();
            this.pnlTrace_2_Colour = new Panel();
            this.pnlTrace_3_Colour = new Panel();
            this.pnlTrace_4_Colour = new Panel();
            this.chkTrace_M_Visible = new CheckBox();
            this.chkTrace_1_Visible = new CheckBox();
            this.chkTrace_2_Visible = new CheckBox();
            this.chkTrace_3_Visible = new CheckBox();
            this.chkTrace_4_Visible = new CheckBox();
            this.chkTrace_M_Hold = new CheckBox();
            this.chkTrace_1_Hold = new CheckBox();
            this.chkTrace_2_Hold = new CheckBox();
            this.chkTrace_3_Hold = new CheckBox();
            this.chkTrace_4_Hold = new CheckBox();
            this.panel22 = new Panel();
            this.panel8 = new Panel();
            this.panel10 = new Panel();
            this.panel12 = new Panel();
            this.panel17 = new Panel();
            this.rbTrace_M_Raw = new RadioButton();
            this.rbTrace_1_Raw = new RadioButton();
            this.rbTrace_2_Raw = new RadioButton();
            this.rbTrace_3_Raw = new RadioButton();
            this.rbTrace_4_Raw = new RadioButton();
            this.rbTrace_M_Avg = new RadioButton();
            this.rbTrace_1_Avg = new RadioButton();
            this.rbTrace_2_Avg = new RadioButton();
            this.rbTrace_3_Avg = new RadioButton();
            this.rbTrace_4_Avg = new RadioButton();
            this.rbTrace_M_Peak = new RadioButton();
            this.rbTrace_1_Peak = new RadioButton();
            this.rbTrace_2_Peak = new RadioButton();
            this.rbTrace_3_Peak = new RadioButton();
            this.rbTrace_4_Peak = new RadioButton();
            this.chkTrace_M_DiffMode = new CheckBox();
            this.chkTrace_1_DiffMode = new CheckBox();
            this.chkTrace_2_DiffMode = new CheckBox();
            this.chkTrace_3_DiffMode = new CheckBox();
            this.chkTrace_4_DiffMode = new CheckBox();
            this.chkTrace_M_DiffModeOffset = new CheckBox();
            this.chkTrace_1_DiffModeOffset = new CheckBox();
            this.chkTrace_2_DiffModeOffset = new CheckBox();
            this.chkTrace_3_DiffModeOffset = new CheckBox();
            this.chkTrace_4_DiffModeOffset = new CheckBox();

            this.panel9 = new Panel();
            this.chkDifferentialModeEnable = new CheckBox();
            this.label60 = new Label();
            this.cmbReferenceTrace = new ComboBox();
            this.chkThresholdEnable = new CheckBox();

            this.panel7 = new Panel();
            this.label53 = new Label();
            this.label13 = new Label();
            this.chkEnableMarkers = new CheckBox();
            this.lbl_Mkr_A = new Label();
            this.lbl_Mkr_B = new Label();
            this.lbl_Mkr_C = new Label();
            this.lbl_Mkr_D = new Label();
            this.cmb_Mkr_A_Trace = new ComboBox();
            this.cmb_Mkr_B_Trace = new ComboBox();
            this.cmb_Mkr_C_Trace = new ComboBox();
            this.cmb_Mkr_D_Trace = new ComboBox();
            this.chkMagnitudeTrack_A = new CheckBox();
            this.chkMagnitudeTrack_B = new CheckBox();
            this.chkMagnitudeTrack_C = new CheckBox();
            this.chkMagnitudeTrack_D = new CheckBox();

            this.panel14 = new Panel();
            this.chkPeakFindEnable = new CheckBox();
            this.btnFirstPeak = new Button();
            this.btnPrevPeak = new Button();
            this.btnNextPeak = new Button();
            this.label3 = new Label();
            this.nmPeakThreshold = new NumericUpDown();
            this.label6 = new Label();
            this.nmPeakWindow = new NumericUpDown();
            this.label1 = new Label();
            this.lblPeakFrequency = new Label();
            this.label10 = new Label();
            this.lblPeakLevel = new Label();
            this.label12 = new Label();

            this.label11 = new Label();
            this.pnlMathsPanel = new Panel();
            this.label9 = new Label();
            this.cmbMaths1a = new ComboBox();
            this.cmbMaths2a = new ComboBox();
            this.cmbMaths3a = new ComboBox();
            this.cmbMaths4a = new ComboBox();
            this.cmbMaths1b = new ComboBox();
            this.cmbMaths2b = new ComboBox();
            this.cmbMaths3b = new ComboBox();
            this.cmbMaths4b = new ComboBox();
            this.lblRes1F = new Label();
            this.lblRes2F = new Label();
            this.lblRes3F = new Label();
            this.lblRes4F = new Label();
            this.lblRes1L = new Label();
            this.lblRes2L = new Label();
            this.lblRes3L = new Label();
            this.lblRes4L = new Label();

            ((System.ComponentModel.ISupportInitialize)this.nmPeakThreshold).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.nmPeakWindow).BeginInit();
            this.SuspendLayout();

            // Display: reference level, range, offset, dB per division, averaging
            SetupLabel(this.label15, "label15", "Display", new Point(4, 4), boldFont);
            SetupLabel(this.label19, "label19", "Ref dBm", new Point(4, 26), null);
            // The handlers read the selected text as a number. Reference level index 8 is -60 dBm
            // (the default setting), range index 6 is 100 dB, offset index 5 is 0 dB.
            SetupCombo(this.cmbRefLeveldBm, "cmbRefLeveldBm", new Point(60, 22), 52, null,
                new object[] { "20", "10", "0", "-10", "-20", "-30", "-40", "-50", "-60", "-70", "-80", "-90", "-100" });
            SetupLabel(this.label20, "label20", "Range dB", new Point(124, 26), null);
            SetupCombo(this.cmbDBmDisplayRange, "cmbDBmDisplayRange", new Point(184, 22), 52, null,
                new object[] { "40", "50", "60", "70", "80", "90", "100", "110", "120", "130", "140" });
            this.cmbDBmDisplayRange.SelectedIndexChanged += new EventHandler(this.cmbDBMrange_SelectedIndexChanged);
            SetupLabel(this.label14, "label14", "Offset dB", new Point(4, 52), null);
            SetupCombo(this.cmbDisplayOffsetDBM, "cmbDisplayOffsetDBM", new Point(60, 48), 52, null,
                new object[] { "-50", "-40", "-30", "-20", "-10", "0", "10", "20", "30", "40", "50" });
            this.cmbDisplayOffsetDBM.SelectedIndexChanged += new EventHandler(this.cmbInputOffsetDBM_SelectedIndexChanged);
            SetupToggle(this.chkDisplayInputOffsetEnable, "chkDisplayInputOffsetEnable", "Disabled", new Point(124, 47), new Size(64, 23), null);
            this.chkDisplayInputOffsetEnable.Click += new EventHandler(this.chkInputOffsetEnable_Click);
            SetupLabel(this.label16, "label16", "dB/div", new Point(4, 78), null);
            SetupRadio(this.rbdBgraticule2, "rbdBgraticule2", "2", new Point(60, 75), new Size(34, 20));
            SetupRadio(this.rbdBgraticule5, "rbdBgraticule5", "5", new Point(96, 75), new Size(34, 20));
            SetupRadio(this.rbdBgraticule10, "rbdBgraticule10", "10", new Point(132, 75), new Size(40, 20));
            this.rbdBgraticule10.Checked = true;
            SetupLabel(this.label17, "label17", "Averages", new Point(4, 104), null);
            SetupCombo(this.cmbNumSweepsToAverage, "cmbNumSweepsToAverage", new Point(60, 100), 52, null,
                new object[] { "1", "2", "5", "10", "20", "50", "100" });
            this.cmbNumSweepsToAverage.SelectedIndexChanged += new EventHandler(this.cmbNumSweepsToAverage_SelectedIndexChanged);
            this.chkOnScreenData.Checked = true;
            this.chkOnScreenData.Location = new Point(124, 101);
            this.chkOnScreenData.Name = "chkOnScreenData";
            this.chkOnScreenData.Size = new Size(110, 20);
            this.chkOnScreenData.Text = "On-screen data";

            // Traces: select, colour, show/hide, hold, raw/average/peak, differential and its offset
            SetupLabel(this.label18, "label18", "Traces", new Point(4, 130), boldFont);
            SetupLabel(this.label52, "label52", "Trace", new Point(4, 148), null);
            SetupLabel(this.label48, "label48", "Mode", new Point(150, 148), null);
            SetupLabel(this.label62, "label62", "Diff/+Ref", new Point(196, 148), null);
            SetupTraceRow(164, "0", "M", this.lblTraceSelect_M, this.pnlTrace_M_Colour, this.chkTrace_M_Visible, this.chkTrace_M_Hold,
                this.panel22, this.rbTrace_M_Raw, this.rbTrace_M_Avg, this.rbTrace_M_Peak, this.chkTrace_M_DiffMode, this.chkTrace_M_DiffModeOffset);
            SetupTraceRow(188, "1", "1", this.lblTraceSelect_1, this.pnlTrace_1_Colour, this.chkTrace_1_Visible, this.chkTrace_1_Hold,
                this.panel8, this.rbTrace_1_Raw, this.rbTrace_1_Avg, this.rbTrace_1_Peak, this.chkTrace_1_DiffMode, this.chkTrace_1_DiffModeOffset);
            SetupTraceRow(212, "2", "2", this.lblTraceSelect_2, this.pnlTrace_2_Colour, this.chkTrace_2_Visible, this.chkTrace_2_Hold,
                this.panel10, this.rbTrace_2_Raw, this.rbTrace_2_Avg, this.rbTrace_2_Peak, this.chkTrace_2_DiffMode, this.chkTrace_2_DiffModeOffset);
            SetupTraceRow(236, "3", "3", this.lblTraceSelect_3, this.pnlTrace_3_Colour, this.chkTrace_3_Visible, this.chkTrace_3_Hold,
                this.panel12, this.rbTrace_3_Raw, this.rbTrace_3_Avg, this.rbTrace_3_Peak, this.chkTrace_3_DiffMode, this.chkTrace_3_DiffModeOffset);
            SetupTraceRow(260, "4", "4", this.lblTraceSelect_4, this.pnlTrace_4_Colour, this.chkTrace_4_Visible, this.chkTrace_4_Hold,
                this.panel17, this.rbTrace_4_Raw, this.rbTrace_4_Avg, this.rbTrace_4_Peak, this.chkTrace_4_DiffMode, this.chkTrace_4_DiffModeOffset);

            // Differential mode: the reference trace is held, the others show their difference to it
            this.panel9.Location = new Point(0, 286);
            this.panel9.Name = "panel9";
            this.panel9.Size = new Size(249, 28);
            SetupToggle(this.chkDifferentialModeEnable, "chkDifferentialModeEnable", "Differential", new Point(4, 3), new Size(76, 23), this.panel9);
            this.chkDifferentialModeEnable.Click += new EventHandler(this.chkDifferentialModeEnable_Click);
            SetupLabel(this.label60, "label60", "Ref", new Point(86, 8), null);
            this.panel9.Controls.Add(this.label60);
            // The index is the reference trace number
            SetupCombo(this.cmbReferenceTrace, "cmbReferenceTrace", new Point(110, 4), 40, this.panel9,
                new object[] { "M", "1", "2", "3", "4" });
            this.cmbReferenceTrace.SelectedIndexChanged += new EventHandler(this.cmbReferenceTrace_SelectedIndexChanged);
            this.chkThresholdEnable.Location = new Point(160, 5);
            this.chkThresholdEnable.Name = "chkThresholdEnable";
            this.chkThresholdEnable.Size = new Size(84, 20);
            this.chkThresholdEnable.Text = "Threshold";
            this.panel9.Controls.Add(this.chkThresholdEnable);

            // Markers A to D: the tag holds the marker number; the list index is "Off" or trace number + 1
            this.panel7.Location = new Point(0, 318);
            this.panel7.Name = "panel7";
            this.panel7.Size = new Size(249, 82);
            SetupLabel(this.label53, "label53", "Markers", new Point(4, 6), boldFont);
            this.panel7.Controls.Add(this.label53);
            SetupToggle(this.chkEnableMarkers, "chkEnableMarkers", "Off", new Point(64, 1), new Size(40, 23), this.panel7);
            this.chkEnableMarkers.Click += new EventHandler(this.chkEnableMarkers_Click);
            SetupLabel(this.label13, "label13", "T = track level", new Point(120, 6), null);
            this.panel7.Controls.Add(this.label13);
            SetupMarker(new Point(4, 28), "0", "A", this.lbl_Mkr_A, this.cmb_Mkr_A_Trace, this.chkMagnitudeTrack_A);
            SetupMarker(new Point(126, 28), "1", "B", this.lbl_Mkr_B, this.cmb_Mkr_B_Trace, this.chkMagnitudeTrack_B);
            SetupMarker(new Point(4, 54), "2", "C", this.lbl_Mkr_C, this.cmb_Mkr_C_Trace, this.chkMagnitudeTrack_C);
            SetupMarker(new Point(126, 54), "3", "D", this.lbl_Mkr_D, this.cmb_Mkr_D_Trace, this.chkMagnitudeTrack_D);

            // Peak find on the selected trace
            this.panel14.Location = new Point(0, 404);
            this.panel14.Name = "panel14";
            this.panel14.Size = new Size(249, 80);
            SetupToggle(this.chkPeakFindEnable, "chkPeakFindEnable", "Peak find", new Point(4, 2), new Size(70, 23), this.panel14);
            this.chkPeakFindEnable.Click += new EventHandler(this.chkPeakFindEnable_Click);
            SetupButton(this.btnFirstPeak, "btnFirstPeak", "First", new Point(78, 2));
            this.btnFirstPeak.Click += new EventHandler(this.btnFirstPeak_Click);
            SetupButton(this.btnPrevPeak, "btnPrevPeak", "< Prev", new Point(134, 2));
            this.btnPrevPeak.Click += new EventHandler(this.btnPrevPeak_Click);
            SetupButton(this.btnNextPeak, "btnNextPeak", "Next >", new Point(190, 2));
            this.btnNextPeak.Click += new EventHandler(this.btnNextPeak_Click);
            SetupLabel(this.label3, "label3", "Threshold dB", new Point(4, 34), null);
            this.panel14.Controls.Add(this.label3);
            this.nmPeakThreshold.Location = new Point(78, 30);
            this.nmPeakThreshold.Maximum = 100M;
            this.nmPeakThreshold.Minimum = 1M;
            this.nmPeakThreshold.Name = "nmPeakThreshold";
            this.nmPeakThreshold.Size = new Size(50, 20);
            this.nmPeakThreshold.Value = 10M;
            this.nmPeakThreshold.ValueChanged += new EventHandler(this.nmPeakThreshold_ValueChanged);
            this.panel14.Controls.Add(this.nmPeakThreshold);
            SetupLabel(this.label6, "label6", "Window", new Point(138, 34), null);
            this.panel14.Controls.Add(this.label6);
            this.nmPeakWindow.Location = new Point(190, 30);
            this.nmPeakWindow.Maximum = 200M;
            this.nmPeakWindow.Minimum = 2M;
            this.nmPeakWindow.Name = "nmPeakWindow";
            this.nmPeakWindow.Size = new Size(50, 20);
            this.nmPeakWindow.Value = 10M;
            this.nmPeakWindow.ValueChanged += new EventHandler(this.nmPeakWindow_ValueChanged);
            this.panel14.Controls.Add(this.nmPeakWindow);
            SetupLabel(this.label1, "label1", "Peak", new Point(4, 60), null);
            this.panel14.Controls.Add(this.label1);
            SetupResult(this.lblPeakFrequency, "lblPeakFrequency", new Point(40, 56), 86, this.panel14);
            SetupLabel(this.label10, "label10", "MHz", new Point(128, 60), null);
            this.panel14.Controls.Add(this.label10);
            SetupResult(this.lblPeakLevel, "lblPeakLevel", new Point(160, 56), 50, this.panel14);
            SetupLabel(this.label12, "label12", "dBm", new Point(212, 60), null);
            this.panel14.Controls.Add(this.label12);

            // Maths: marker a minus marker b, in MHz and dB. F is the mouse marker.
            SetupLabel(this.label11, "label11", "Marker maths  (a - b)", new Point(4, 488), boldFont);
            this.pnlMathsPanel.Location = new Point(0, 504);
            this.pnlMathsPanel.Name = "pnlMathsPanel";
            this.pnlMathsPanel.Size = new Size(249, 118);
            SetupLabel(this.label9, "label9", "a             b                         MHz                   dB", new Point(4, 2), null);
            this.pnlMathsPanel.Controls.Add(this.label9);
            SetupMaths(20, this.cmbMaths1a, "cmbMaths1a", this.cmbMaths1b, "cmbMaths1b", this.lblRes1F, "lblRes1F", this.lblRes1L, "lblRes1L");
            this.cmbMaths1a.SelectedIndexChanged += new EventHandler(this.cmbMaths1a_SelectedIndexChanged);
            this.cmbMaths1b.SelectedIndexChanged += new EventHandler(this.cmbMaths1b_SelectedIndexChanged);
            SetupMaths(44, this.cmbMaths2a, "cmbMaths2a", this.cmbMaths2b, "cmbMaths2b", this.lblRes2F, "lblRes2F", this.lblRes2L, "lblRes2L");
            this.cmbMaths2a.SelectedIndexChanged += new EventHandler(this.cmbMaths2a_SelectedIndexChanged);
            this.cmbMaths2b.SelectedIndexChanged += new EventHandler(this.cmbMaths2b_SelectedIndexChanged);
            SetupMaths(68, this.cmbMaths3a, "cmbMaths3a", this.cmbMaths3b, "cmbMaths3b", this.lblRes3F, "lblRes3F", this.lblRes3L, "lblRes3L");
            this.cmbMaths3a.SelectedIndexChanged += new EventHandler(this.cmbMaths3a_SelectedIndexChanged);
            this.cmbMaths3b.SelectedIndexChanged += new EventHandler(this.cmbMaths3b_SelectedIndexChanged);
            SetupMaths(92, this.cmbMaths4a, "cmbMaths4a", this.cmbMaths4b, "cmbMaths4b", this.lblRes4F, "lblRes4F", this.lblRes4L, "lblRes4L");
            this.cmbMaths4a.SelectedIndexChanged += new EventHandler(this.cmbMaths4a_SelectedIndexChanged);
            this.cmbMaths4b.SelectedIndexChanged += new EventHandler(this.cmbMaths4b_SelectedIndexChanged);

            // DisplayControlPanel
            this.Controls.AddRange(new Control[] {
                this.label15, this.label19, this.cmbRefLeveldBm, this.label20, this.cmbDBmDisplayRange, this.label14,
                this.cmbDisplayOffsetDBM, this.chkDisplayInputOffsetEnable, this.label16, this.rbdBgraticule2,
                this.rbdBgraticule5, this.rbdBgraticule10, this.label17, this.cmbNumSweepsToAverage, this.chkOnScreenData,
                this.label18, this.label52, this.label48, this.label62, this.panel9, this.panel7, this.panel14,
                this.label11, this.pnlMathsPanel });
            this.Name = "DisplayControlPanel";
            this.Size = new Size(249, 667);
            ((System.ComponentModel.ISupportInitialize)this.nmPeakThreshold).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.nmPeakWindow).EndInit();
            this.ResumeLayout(false);
        }

        private void SetupLabel(Label label, string name, string text, Point location, Font font)
        {
            label.AutoSize = true;
            if (font != null)
                label.Font = font;
            label.Location = location;
            label.Name = name;
            label.Text = text;
        }

        // A drop-down list; parent null puts it on the panel itself
        private void SetupCombo(ComboBox combo, string name, Point location, int width, Control parent, object[] items)
        {
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.Items.AddRange(items);
            combo.Location = location;
            combo.Name = name;
            combo.Size = new Size(width, 21);
            if (parent != null)
                parent.Controls.Add(combo);
        }

        // A check box shown as a button that stays in when checked
        private void SetupToggle(CheckBox box, string name, string text, Point location, Size size, Control parent)
        {
            box.Appearance = Appearance.Button;
            box.Location = location;
            box.Name = name;
            box.Size = size;
            box.Text = text;
            box.TextAlign = ContentAlignment.MiddleCenter;
            if (parent != null)
                parent.Controls.Add(box);
        }

        private void SetupRadio(RadioButton button, string name, string text, Point location, Size size)
        {
            button.Location = location;
            button.Name = name;
            button.Size = size;
            button.Text = text;
        }

        private void SetupButton(Button button, string name, string text, Point location)
        {
            button.Location = location;
            button.Name = name;
            button.Size = new Size(52, 23);
            button.Text = text;
            this.panel14.Controls.Add(button);
        }

        // A sunken label showing a result
        private void SetupResult(Label label, string name, Point location, int width, Control parent)
        {
            label.BackColor = Color.White;
            label.BorderStyle = BorderStyle.Fixed3D;
            label.Location = location;
            label.Name = name;
            label.Size = new Size(width, 20);
            label.TextAlign = ContentAlignment.MiddleRight;
            parent.Controls.Add(label);
        }

        // One row of trace controls. The tag holds the trace number, "0" (M) to "4"; Raw, Avg and
        // Peak sit in their own panel so that each trace has its own choice.
        private void SetupTraceRow(int top, string tag, string name, Label select, Panel colour, CheckBox visible, CheckBox hold,
            Panel modes, RadioButton raw, RadioButton average, RadioButton peak, CheckBox diff, CheckBox diffOffset)
        {
            select.Cursor = Cursors.Hand;
            select.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            select.Location = new Point(4, top + 2);
            select.Name = "lblTraceSelect_" + name;
            select.Size = new Size(22, 18);
            select.Tag = tag;
            select.Text = name;
            select.Click += new EventHandler(this.lblTraceSelectClick);

            colour.BorderStyle = BorderStyle.FixedSingle;
            colour.Location = new Point(26, top + 5);
            colour.Name = "pnlTrace_" + name + "_Colour";
            colour.Size = new Size(12, 12);

            SetupToggle(visible, "chkTrace_" + name + "_Visible", "Show", new Point(42, top), new Size(40, 22), null);
            visible.Tag = tag;
            visible.Click += new EventHandler(this.chkTrace_Visible_Click);
            SetupToggle(hold, "chkTrace_" + name + "_Hold", "Hold", new Point(84, top), new Size(36, 22), null);
            hold.Tag = tag;
            hold.Click += new EventHandler(this.chkTrace_Hold_Click);

            modes.Location = new Point(122, top);
            modes.Name = "pnlTrace_" + name + "_Mode";
            modes.Size = new Size(90, 22);
            SetupModeButton(raw, "rbTrace_" + name + "_Raw", "Raw", 0, tag, modes);
            raw.Checked = true;
            raw.Click += new EventHandler(this.rbTrace_Raw_Click);
            SetupModeButton(average, "rbTrace_" + name + "_Avg", "Avg", 30, tag, modes);
            average.Click += new EventHandler(this.rbTrace_Average_Click);
            SetupModeButton(peak, "rbTrace_" + name + "_Peak", "Peak", 60, tag, modes);
            peak.Click += new EventHandler(this.rbTrace_Peak_Click);

            diff.Location = new Point(214, top + 2);
            diff.Name = "chkTrace_" + name + "_DiffMode";
            diff.Size = new Size(16, 18);
            diff.Tag = tag;
            diff.Click += new EventHandler(this.chkTrace_DiffMode_Clicked);
            diffOffset.Location = new Point(232, top + 2);
            diffOffset.Name = "chkTrace_" + name + "_DiffModeOffset";
            diffOffset.Size = new Size(16, 18);
            diffOffset.Tag = tag;
            diffOffset.Click += new EventHandler(this.chkTrace_DiffModeOffset_Clicked);

            this.Controls.AddRange(new Control[] { select, colour, visible, hold, modes, diff, diffOffset });
        }

        private void SetupModeButton(RadioButton button, string name, string text, int left, string tag, Panel modes)
        {
            button.Appearance = Appearance.Button;
            button.Location = new Point(left, 0);
            button.Name = name;
            button.Size = new Size(30, 22);
            button.Tag = tag;
            button.Text = text;
            button.TextAlign = ContentAlignment.MiddleCenter;
            modes.Controls.Add(button);
        }

        // One marker: its label (click to make it the current marker), its trace list and its
        // track toggle (T tracks the trace level, F keeps the level where it was put). The tag
        // holds the marker number, "0" (A) to "3" (D).
        private void SetupMarker(Point location, string tag, string name, Label label, ComboBox trace, CheckBox track)
        {
            label.Cursor = Cursors.Hand;
            label.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label.Location = new Point(location.X, location.Y + 3);
            label.Name = "lbl_Mkr_" + name;
            label.Size = new Size(16, 18);
            label.Tag = tag;
            label.Text = name;
            label.Click += new EventHandler(this.lblMarkerSelect_Click);
            SetupCombo(trace, "cmb_Mkr_" + name + "_Trace", new Point(location.X + 18, location.Y), 52, this.panel7,
                new object[] { "Off", "M", "1", "2", "3", "4" });
            trace.Tag = tag;
            trace.SelectedIndexChanged += new EventHandler(this.cmb_Mkr_Trace_SelectedIndexChanged);
            SetupToggle(track, "chkMagnitudeTrack_" + name, "F", new Point(location.X + 74, location.Y - 1), new Size(24, 23), this.panel7);
            track.Checked = true;
            track.Tag = tag;
            track.Click += new EventHandler(this.chkMagnitudeTrack_Clicked);
            this.panel7.Controls.Add(label);
        }

        // One maths line: the index of each list is the marker number, A to D then F (the mouse)
        private void SetupMaths(int top, ComboBox a, string aName, ComboBox b, string bName, Label resF, string resFName, Label resL, string resLName)
        {
            object[] markerNames = new object[] { "A", "B", "C", "D", "F" };
            SetupCombo(a, aName, new Point(4, top), 40, this.pnlMathsPanel, markerNames);
            SetupCombo(b, bName, new Point(48, top), 40, this.pnlMathsPanel, markerNames);
            SetupResult(resF, resFName, new Point(94, top), 92, this.pnlMathsPanel);
            SetupResult(resL, resLName, new Point(190, top), 52, this.pnlMathsPanel);
        }

        #endregion
    }
}
