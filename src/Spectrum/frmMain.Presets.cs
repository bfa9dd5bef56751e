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

		// The span presets, in the order of the span buttons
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
		}
	}
}
