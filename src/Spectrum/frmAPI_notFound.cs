using System;
using System.Windows.Forms;

namespace Spectrum
{
	/// <summary>
	/// Shown by frmMain when the registry holds no path to the receiver's API library; frmMain
	/// exits with code 1 once it is closed.
	/// </summary>
	public partial class frmAPI_notFound : Form
	{
		public frmAPI_notFound()
		{
			InitializeComponent();
		}
	}
}
