using System;

namespace Spectrum
{
    /// <summary>
    /// Turns one block of I/Q samples into a power spectrum in dB. The output is fft-shifted: DC is
    /// at nfft/2 and frequency rises with the index. A complex tone of amplitude 1.0 reads 0 dB at
    /// every nfft and with every window. frmMain supplies the buffers (MAX_FFT long), so nothing
    /// is allocated per call.
    /// </summary>
    public class ProcessSpectrum
    {
        public double[] realOutBuff;
        public double[] imagOutBuff;
        public double[] FFTwindowBuff;
        // 0 None, 1 Hanning, 2 Hamming, 3 Blackman
        public int FFTwindowNumber;
        public string FFTwindowName;

        private int windowNFFT;
        private int windowNumber = -1;
        private double windowSum;
        private double[] cosTable;
        private double[] sinTable;

        public void processSpectrum(double[] i, double[] q, double[] outDb, int nfft)
        {
            int window = FFTwindowNumber;
            if (nfft != windowNFFT || window != windowNumber)
                calcWindow(nfft, window);

            // Multiplying the input by (-1)^n moves DC from bin 0 to bin nfft/2, which does the
            // fft shift without a second pass.
            for (int n = 0; n < nfft; n++)
            {
                double w = ((n & 1) == 0) ? FFTwindowBuff[n] : -FFTwindowBuff[n];
                realOutBuff[n] = i[n] * w;
                imagOutBuff[n] = q[n] * w;
            }

            fft(realOutBuff, imagOutBuff, nfft);

            // Dividing by the window sum corrects for the coherent gain of the window.
            double norm = 1.0 / (windowSum * windowSum);
            for (int k = 0; k < nfft; k++)
            {
                double p = (realOutBuff[k] * realOutBuff[k] + imagOutBuff[k] * imagOutBuff[k]) * norm;
                outDb[k] = (p > 1e-20) ? 10.0 * Math.Log10(p) : -200.0;
            }
        }

        private void calcWindow(int nfft, int window)
        {
            windowSum = 0;
            for (int n = 0; n < nfft; n++)
            {
                double a = 2.0 * Math.PI * n / nfft;
                double w;
                switch (window)
                {
                    case 1: w = 0.5 - 0.5 * Math.Cos(a); break;
                    case 2: w = 0.54 - 0.46 * Math.Cos(a); break;
                    case 3: w = 0.42 - 0.5 * Math.Cos(a) + 0.08 * Math.Cos(2.0 * a); break;
                    default: w = 1.0; break;
                }
                FFTwindowBuff[n] = w;
                windowSum += w;
            }

            if (nfft != windowNFFT)
            {
                cosTable = new double[nfft / 2];
                sinTable = new double[nfft / 2];
                for (int k = 0; k < nfft / 2; k++)
                {
                    cosTable[k] = Math.Cos(2.0 * Math.PI * k / nfft);
                    sinTable[k] = -Math.Sin(2.0 * Math.PI * k / nfft);
                }
            }
            windowNFFT = nfft;
            windowNumber = window;
        }

        // In-place iterative radix-2 FFT; n is a power of two.
        private void fft(double[] re, double[] im, int n)
        {
            for (int a = 1, b = 0; a < n; a++)
            {
                int bit = n >> 1;
                for (; (b & bit) != 0; bit >>= 1)
                    b ^= bit;
                b ^= bit;
                if (a < b)
                {
                    double t = re[a]; re[a] = re[b]; re[b] = t;
                    t = im[a]; im[a] = im[b]; im[b] = t;
                }
            }

            for (int len = 2; len <= n; len <<= 1)
            {
                int half = len >> 1;
                int step = n / len;
                for (int s = 0; s < n; s += len)
                {
                    for (int j = 0; j < half; j++)
                    {
                        double wr = cosTable[j * step];
                        double wi = sinTable[j * step];
                        int u = s + j;
                        int v = u + half;
                        double tr = re[v] * wr - im[v] * wi;
                        double ti = re[v] * wi + im[v] * wr;
                        re[v] = re[u] - tr;
                        im[v] = im[u] - ti;
                        re[u] += tr;
                        im[u] += ti;
                    }
                }
            }
        }
    }
}
