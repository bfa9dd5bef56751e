using System;
using System.Windows.Forms;

namespace Spectrum
{
	/// <summary>
	/// Shown by frmMain when a receiver's serial number is in its Blacklist; frmMain exits with
	/// code 1 once it is closed.
	/// </summary>
	public partial class frmFirmwareError : Form
	{
		public frmFirmwareError(int hwVersion, string serial)
		{
			InitializeComponent();

			// hardware ids as the receiver API reports them (SDRplay.cs SDRplayConstants)
			string rspType;
			switch (hwVersion)
			{
				case 1:
					rspType = "RSP1";
					break;
				case 2:
					rspType = "RSP2";
					break;
				case 3:
					rspType = "RSPduo";
					break;
				case 4:
					rspType = "RSPdx";
					break;
				case 255:
					rspType = "RSP1A";
					break;
				default:
					rspType = "RSP (hardware version " + hwVersion.ToString() + ")";
					break;
			}
			lblReceiver.Text = rspType + "  serial number " + serial;
		}
	}
}
