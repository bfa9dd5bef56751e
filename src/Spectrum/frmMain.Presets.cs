using System;
using System.Windows.Forms;

namespace Spectrum
{
	public partial class frmMain : Form
	{
		public static bool DebugVersion = false;
		public static bool DebugNoiseChange = false;
		public bool resizing = false;

		public SweepSettings Span1kHz, Span2kHz, Span5kHz, Span10kHz, Span20kHz, Span50kHz, Span100kHz, Span200kHz, Span500kHz,
			Span1MHz, Span2MHz, Span5MHz, Span10MHz, Span20MHz, Span50MHz, Span100MHz, Span200MHz, Span500MHz, Span1GHz, Span2GHz;

		//########################################################
		public class ResizeEventArgs : EventArgs
		{
			public int Height;
			public int Width;
			public ResizeEventArgs(int height, int width)
			{
				Height = height;
				Width = width;
			}
		}

		public partial class SweepControl
		{
			// Shared by every SweepControl: the largest NFFT, and the panel's 8,388,608-entry sweep buffer
			public static double[] TsweepBuff = new double[524288];
			public static double[] TmultiblockSweepBuff = new double[8388608];
			public static double[] TiBuf = new double[524288];
			public static double[] TqBuf = new double[524288];
		}

		// The span presets, in the order of the span buttons.
		// Sample rates as the sweep code reads them: the 2048kHz IF runs at 8.192MHz and delivers fs/4,
		// the 450kHz IF runs at 2MHz and delivers fs/2 (600kHz filter) or fs/4 (200/300kHz filter),
		// as CalcResolutionBandwidth. A single block shows sweepNFFT/MagFactor bins about DC, so
		// MagFactor = delivered rate / span. Multi-block spans are whole MHz; zero IF is multi-block only;
		// the 450kHz IF keeps sweepNFFT/2 bins per 0.5MHz block, past 8388608 bins from 20MHz up.
		public void PopulateSweepSettings()
		{
			Span1kHz = new SweepSettings();
			Span2kHz = new SweepSettings();
			Span5kHz = new SweepSettings();
			Span10kHz = new SweepSettings();
			Span20kHz = new SweepSettings();
			Span50kHz = new SweepSettings();
			Span100kHz = new SweepSettings();
			Span200kHz = new SweepSettings();
			Span500kHz = new SweepSettings();
			Span1MHz = new SweepSettings();
			Span2MHz = new SweepSettings();
			Span5MHz = new SweepSettings();
			Span10MHz = new SweepSettings();
			Span20MHz = new SweepSettings();
			Span50MHz = new SweepSettings();
			Span100MHz = new SweepSettings();
			Span200MHz = new SweepSettings();
			Span500MHz = new SweepSettings();
			Span1GHz = new SweepSettings();
			Span2GHz = new SweepSettings();

			SweepSettings[] spans = {Span1kHz, Span2kHz, Span5kHz, Span10kHz, Span20kHz, Span50kHz, Span100kHz, Span200kHz, Span500kHz,
				Span1MHz, Span2MHz, Span5MHz, Span10MHz, Span20MHz, Span50MHz, Span100MHz, Span200MHz, Span500MHz, Span1GHz, Span2GHz};
			double[] spanMHz = {0.001, 0.002, 0.005, 0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000, 2000};

			for (int i = 0; i < 20; i++)
			{
				SweepSettings s = spans[i];
				s.spanFreqMHz = spanMHz[i];
				// 2048kHz IF: every span, and the default
				s.can_use_LowIF = true;
				s.can_use_IF_2048 = true;
				s.use_Low_IF = true;
				s.use_IF_2048 = true;
				s.IF_2048_SampRate = 8.192;
				s.multiBlockReqd = (s.spanFreqMHz >= 2);
				s.can_use_IF_Zero = s.multiBlockReqd;
				// 450kHz IF keeps +-0.25MHz about DC, as its multi-block sweep: not 1MHz in one block
				s.can_use_IF_450 = (s.spanFreqMHz <= 0.5) || (s.multiBlockReqd && s.spanFreqMHz < 20);
				if (s.multiBlockReqd)
				{
					// The multi-block sweep keeps whole blocks and shows them with a factor of 1
					s.IF_2048_MagFactor = 1;
					s.IF_450_600_SampRate = 2;
					s.IF_450_600_MagFactor = 1;
					s.IF_450_FilterBandwidthMHz = RSPClass.mir_sdr_Bw_MHzT.mir_sdr_BW_0_600;
				}
			}

			// Single block: MagFactor = delivered rate (2.048MHz at 8.192MHz) / span
			Span1kHz.IF_2048_MagFactor = 2048;
			Span2kHz.IF_2048_MagFactor = 1024;
			Span5kHz.IF_2048_MagFactor = 409.6;
			Span10kHz.IF_2048_MagFactor = 204.8;
			Span20kHz.IF_2048_MagFactor = 102.4;
			Span50kHz.IF_2048_MagFactor = 40.96;
			Span100kHz.IF_2048_MagFactor = 20.48;
			Span200kHz.IF_2048_MagFactor = 10.24;
			Span500kHz.IF_2048_MagFactor = 4.096;
			Span1MHz.IF_2048_MagFactor = 2.048;

			// 450kHz IF under 200kHz: 200kHz filter, 0.5MHz delivered
			Span1kHz.IF_450_200_MagFactor = 500;
			Span2kHz.IF_450_200_MagFactor = 250;
			Span5kHz.IF_450_200_MagFactor = 100;
			Span10kHz.IF_450_200_MagFactor = 50;
			Span20kHz.IF_450_200_MagFactor = 25;
			Span50kHz.IF_450_200_MagFactor = 10;
			Span100kHz.IF_450_200_MagFactor = 5;
			for (int i = 0; i < 7; i++)
			{
				spans[i].IF_450_200_SampRate = 2;
				spans[i].IF_450_FilterBandwidthMHz = RSPClass.mir_sdr_Bw_MHzT.mir_sdr_BW_0_200;
			}

			// 200kHz: 300kHz filter, 0.5MHz delivered
			Span200kHz.IF_450_300_SampRate = 2;
			Span200kHz.IF_450_300_MagFactor = 2.5;
			Span200kHz.IF_450_FilterBandwidthMHz = RSPClass.mir_sdr_Bw_MHzT.mir_sdr_BW_0_300;

			// 500kHz: 600kHz filter, 1MHz delivered
			Span500kHz.IF_450_600_SampRate = 2;
			Span500kHz.IF_450_600_MagFactor = 2;
			Span500kHz.IF_450_FilterBandwidthMHz = RSPClass.mir_sdr_Bw_MHzT.mir_sdr_BW_0_600;
		}
	}
}
