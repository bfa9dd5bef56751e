using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Spectrum;
using Xunit;
using static Spectrum.Tests.TestHost;
using ZalteBex;

namespace Spectrum.Tests
{
    // The display panel as frmMain sets it up (Init with a display), fed blocks the way the sweep
    // hands them over. The plot is 400 pixels wide over 90-110 MHz and blocks are 4000 bins, so bin
    // b lands on pixel b / 10 at 90 + b / 200 MHz.
    [Collection("MainForm")]
    public class DisplayPanelTests
    {
        readonly frmMain form;

        public DisplayPanelTests(MainFormFixture fx)
        {
            form = fx.frm;
        }

        DisplayControlPanel NewPanel()
        {
            // frmMain initialises its panel before it is itself initialised
            var panel = new DisplayControlPanel();
            form.appInitialised = false;
            panel.Init(form, new DisplayUserControl());
            form.appInitialised = true;
            panel.UpdateSweepSettings(new frmMain.SweepSettings { startFreqMHz = 90, stopFreqMHz = 110, spanFreqMHz = 20, centreFreqMHz = 100 });
            panel.ResizeEventHandler(form, new frmMain.ResizeEventArgs(200, 400));
            return panel;
        }

        // A floor with spikes given as bin, level pairs
        static double[] Block(double floor, params double[] spikes)
        {
            double[] block = Enumerable.Repeat(floor, 4000).ToArray();
            for (int i = 0; i < spikes.Length; i += 2)
                block[(int)spikes[i]] = spikes[i + 1];
            return block;
        }

        // One block as the sweep delivers it, then one display update; the panel's draw thread waits meanwhile
        static void Feed(DisplayControlPanel panel, double[] block)
        {
            lock (panel.ScopeDisp.resizeLock)
            {
                panel.DataReadyEventHandler(new frmMain.SweepEventArgs(block, block.Length, false, 1, 1, true, 1.0, 0));
                panel.DisplayUpdate();
            }
        }

        static void Click(DisplayControlPanel panel, string name)
        {
            Raise(Get<Control>(panel, name), "OnClick", EventArgs.Empty);
        }

        // A left click on the plot at pixel x
        static void ClickPlot(DisplayControlPanel panel, int x)
        {
            PictureBox pb = panel.Display.pbDisplay;
            Raise(pb, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, x, 100, 0));
            Raise(pb, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, 100, 0));
            Raise(pb, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, 100, 0));
        }

        [Fact]
        public void Trace_RawShowsBlockPeak_AverageAverages_PeakKeepsMaximum_HoldFreezes()
        {
            DisplayControlPanel panel = NewPanel();
            TraceClass m = panel.traces[0];

            Feed(panel, Block(-100, 1000, -40));
            double top = m.DisplayBuff.Take(m.DisplayBuffItems).Max();
            Assert.Equal(-40, top);
            Assert.Equal(95.0, panel.ScopeDisp.XRealToVirt(Array.IndexOf(m.DisplayBuff, top)), 6);

            Click(panel, "rbTrace_M_Avg");
            Feed(panel, Block(-60));
            Feed(panel, Block(-80));
            Assert.Equal(-70, m.DisplayBuff[200], 6);

            Click(panel, "rbTrace_M_Peak");
            Feed(panel, Block(-80));
            Feed(panel, Block(-60));
            Feed(panel, Block(-90));
            Assert.Equal(-60, m.DisplayBuff[200]);

            Click(panel, "rbTrace_M_Raw");
            Feed(panel, Block(-50));
            Click(panel, "chkTrace_M_Hold");
            Feed(panel, Block(-20));
            Assert.Equal(-50, m.DisplayBuff[200]);
            Click(panel, "chkTrace_M_Hold");
            Feed(panel, Block(-20));
            Assert.Equal(-20, m.DisplayBuff[200]);
        }

        [Fact]
        public void PeakFind_WalksThePeaksAboveThreshold()
        {
            DisplayControlPanel panel = NewPanel();
            Click(panel, "chkEnableMarkers");
            Click(panel, "chkPeakFindEnable");
            // 60 and 40 dB peaks at 95 and 100 MHz; the 5 dB bump at 105 MHz is under the 10 dB threshold
            Feed(panel, Block(-100, 1000, -40, 2000, -60, 3000, -95));
            Assert.Equal(2, panel.traces[0].peakNumPeaksFound);

            Label freq = Get<Label>(panel, "lblPeakFrequency");
            Label level = Get<Label>(panel, "lblPeakLevel");
            Click(panel, "btnFirstPeak");
            Assert.Equal("95.000000 -40.00", freq.Text + " " + level.Text);
            Click(panel, "btnNextPeak");
            Assert.Equal("100.000000 -60.00", freq.Text + " " + level.Text);
            Click(panel, "btnNextPeak");
            Assert.Equal("100.000000", freq.Text);
            Click(panel, "btnPrevPeak");
            Assert.Equal("95.000000", freq.Text);
        }

        [Fact]
        public void Markers_ReadTheirTrace_AndMathsShowsTheirDifference()
        {
            DisplayControlPanel panel = NewPanel();
            Click(panel, "chkEnableMarkers");
            Feed(panel, Block(-100, 1010, -40));

            // Marker A on trace M, tracking its level, put on the peak at 95.05 MHz; marker B on the floor at 100 MHz
            Get<ComboBox>(panel, "cmb_Mkr_A_Trace").SelectedIndex = 1;
            Click(panel, "chkMagnitudeTrack_A");
            ClickPlot(panel, 101);
            Get<ComboBox>(panel, "cmb_Mkr_B_Trace").SelectedIndex = 1;
            Click(panel, "chkMagnitudeTrack_B");
            ClickPlot(panel, 200);
            Assert.Equal(95.05, panel.markers[0].Frequency, 6);
            Assert.Equal(-40, panel.markers[0].Level);
            Assert.Equal(100.0, panel.markers[1].Frequency, 6);
            Assert.Equal(-100, panel.markers[1].Level);

            // A tracking marker follows its trace's new level
            Get<ComboBox>(panel, "cmbMaths1b").SelectedIndex = 1;
            Feed(panel, Block(-100, 1010, -45));
            Assert.Equal(-45, panel.markers[0].Level);

            panel.tmrCalcsRefresh_Tick(null, null);
            Assert.Equal("-4.950000 55.0", Get<Label>(panel, "lblRes1F").Text + " " + Get<Label>(panel, "lblRes1L").Text);
        }

        [Fact]
        public void DifferentialMode_ShowsDifferenceToHeldReference()
        {
            DisplayControlPanel panel = NewPanel();
            Feed(panel, Block(-70));
            Click(panel, "chkTrace_1_Visible");
            Click(panel, "chkTrace_1_DiffMode");
            Click(panel, "chkDifferentialModeEnable");

            Feed(panel, Block(-50));
            Assert.Equal(20, panel.traces[1].DisplayBuff[200]);
            Assert.Equal(-70, panel.traces[0].DisplayBuff[200]);

            // An averaging trace is measured against the raw reference's own data
            Click(panel, "rbTrace_1_Avg");
            Feed(panel, Block(-50));
            Assert.Equal(20, panel.traces[1].DisplayBuff[200]);

            // With the offset the difference sits on the reference's mean level
            Click(panel, "chkTrace_1_DiffModeOffset");
            Feed(panel, Block(-50));
            Assert.Equal(-50, panel.traces[1].DisplayBuff[200]);
        }
    }
}
