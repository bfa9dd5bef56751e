using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using static Spectrum.Tests.TestHost;

namespace Spectrum.Tests
{
    // The 20 span presets as the span buttons select them (setSpan), in each IF mode and zero-IF
    // sample rate the span enables, with the largest NFFT on the list (check_NFFT caps it per span).
    [Collection("MainForm")]
    public class SpanTests
    {
        readonly frmMain frm;

        public SpanTests(MainFormFixture fx)
        {
            frm = fx.frm;
        }

        static void Call(object o, string method, params object[] args)
        {
            o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        // Each sweep runs from centre - span/2 to centre + span/2 and shows span / resolution bins:
        // one block shows sweepNFFT / MagFactor bins; a multi-block sweep's last block, joined into
        // TmultiblockSweepBuff, completes a sweep of BlockLen bins.
        [Fact]
        public void EverySpanSweepsItsWidthAboutTheCentreWithinTheSweepBuffer()
        {
            double[] spans = { 0.001, 0.002, 0.005, 0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000, 2000 };
            // button, its click handler, the IF button that enables it
            string[,] modes = { { "rbIF_2048", "rbIFfreqClicked", "rbIF_2048" }, { "rbIF_450", "rbIFfreqClicked", "rbIF_450" },
                { "rbIF_Zero", "rbIFfreqClicked", "rbIF_Zero" }, { "rbSampleRate_8", "rbSampleRate_8_Click", "rbIF_Zero" } };
            frmMain.SweepEventArgs sweep = null;
            frmMain.SweepControl.SweepEndEventHandler seen = e => sweep = e;
            frm.sweepControl.sweepEndEvent += seen;
            Get<ComboBox>(frm, "cmbNFFT").SelectedIndex = 8;

            for (int i = 0; i < 20; i++)
            {
                frm.setSpan(i);
                for (int m = 0; m < 4; m++)
                {
                    RadioButton rb = Get<RadioButton>(frm, modes[m, 0]);
                    if (!Get<RadioButton>(frm, modes[m, 2]).Enabled)
                        continue;
                    rb.Checked = true;
                    Call(frm, modes[m, 1], rb, EventArgs.Empty);
                    frmMain.SweepSettings s = frm.sweepControl.currentSettings;
                    double shownBins = s.sweepNFFT / s.MagFactor;
                    if (s.multiBlockReqd)
                    {
                        s.currentBlock = s.numBlocks - 1;
                        Call(frm.sweepControl, s.use_IF_Zero ? "multiBlockSweep_ZeroIF" : "multiBlockSweep_NonZeroIF");
                        Assert.True(sweep.SweepComplete && sweep.BlockLen <= frmMain.SweepControl.TmultiblockSweepBuff.Length);
                        shownBins = sweep.BlockLen;
                    }
                    else
                        Assert.Equal(1, s.numBlocks);
                    Assert.Equal(spans[i], s.spanFreqMHz);
                    Assert.Equal(s.centreFreqMHz - spans[i] / 2, s.startFreqMHz, 9);
                    Assert.Equal(s.centreFreqMHz + spans[i] / 2, s.stopFreqMHz, 9);
                    double rbw = frm.sweepControl.spectrumResolution;
                    Assert.InRange(shownBins * rbw, spans[i] * 1e6 - rbw, spans[i] * 1e6 + rbw);
                }
            }

            // back to the start-up sweep for the other tests of the shared form
            frm.sweepControl.sweepEndEvent -= seen;
            frm.setSpan(9);
            Get<RadioButton>(frm, "rbIF_2048").Checked = true;
            Call(frm, "rbIFfreqClicked", Get<RadioButton>(frm, "rbIF_2048"), EventArgs.Empty);
            Get<ComboBox>(frm, "cmbNFFT").SelectedIndex = 4;
        }
    }
}
