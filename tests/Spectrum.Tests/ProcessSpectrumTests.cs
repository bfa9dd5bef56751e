using System;
using Xunit;

namespace Spectrum.Tests
{
    public class ProcessSpectrumTests
    {
        // A full-scale tone 100 kHz above the tuned frequency and a -20 dB tone 250 kHz below it
        // land where the zero-IF sweep looks for them (nfft/2 + offset / binSize), at the same
        // level for every window and both FFT sizes; the bin beside the tone shows the window's
        // own shape, so each window really is applied.
        [Fact]
        public void TonesLandInTheirBinsAtTheSameLevelForEveryWindowAndSize()
        {
            const int MAX_FFT = 1048576;
            double fs = 2.048e6;
            double[] neighbourDb = { -200, -6.02, -7.41, -4.51 };  // None, Hanning, Hamming, Blackman
            var procSpec = new ProcessSpectrum();
            procSpec.realOutBuff = new double[MAX_FFT];
            procSpec.imagOutBuff = new double[MAX_FFT];
            procSpec.FFTwindowBuff = new double[MAX_FFT];
            double[] i = new double[MAX_FFT], q = new double[MAX_FFT], outDb = new double[MAX_FFT];

            foreach (int nfft in new[] { 2048, 8192 })
            {
                for (int n = 0; n < nfft; n++)
                {
                    double a = 2 * Math.PI * 100e3 * n / fs, b = -2 * Math.PI * 250e3 * n / fs;
                    i[n] = Math.Cos(a) + 0.1 * Math.Cos(b);
                    q[n] = Math.Sin(a) + 0.1 * Math.Sin(b);
                }
                double binSize = fs / nfft;
                int upBin = nfft / 2 + (int)(100e3 / binSize);
                int downBin = nfft / 2 - (int)(250e3 / binSize);

                for (int w = 0; w < 4; w++)
                {
                    procSpec.FFTwindowNumber = w;
                    procSpec.processSpectrum(i, q, outDb, nfft);

                    Assert.Equal(0.0, outDb[upBin], 2);
                    Assert.Equal(-20.0, outDb[downBin], 2);
                    Assert.Equal(neighbourDb[w], Math.Max(outDb[upBin + 1], -200), 1);
                    Assert.True(outDb[nfft / 2] < -150);
                }
            }
        }
    }
}
