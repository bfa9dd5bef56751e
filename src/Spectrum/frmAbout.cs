/*
 * Builds the About dialog: the constructor sets the title and product name in US or British
 * spelling, then shows the given version.
 */
using System;
using System.Windows.Forms;

namespace Spectrum
{
	public partial class frmAbout : Form
	{
		public frmAbout(string version, bool usaSpelling)
		{
			InitializeComponent();

			if (usaSpelling == true)
			{
				this.Text = "About RSP Spectrum Analyzer";
				lblName.Text = "RSP Spectrum Analyzer";
			}
			else
			{
				this.Text = "About RSP Spectrum Analyser";
				lblName.Text = "RSP Spectrum Analyser";
			}
			// The version string is shown exactly as passed in.
			lblVersion.Text = "Version " + version;
		}
	}
}
