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
				case (int)RSPClass.mir_sdr_DeviceType_t.RSP1:
					rspType = "RSP1";
					break;
				case (int)RSPClass.mir_sdr_DeviceType_t.RSP2:
					rspType = "RSP2";
					break;
				case (int)RSPClass.mir_sdr_DeviceType_t.RSPduo:
					rspType = "RSPduo";
					break;
				case (int)RSPClass.mir_sdr_DeviceType_t.RSPdx:
					rspType = "RSPdx";
					break;
				case (int)RSPClass.mir_sdr_DeviceType_t.RSP1A:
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
