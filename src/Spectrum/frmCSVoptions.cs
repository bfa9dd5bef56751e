using System;
using System.Windows.Forms;

namespace Spectrum
{
	/// <summary>
	/// Edits the CSV_* settings that the display panel's FileDataDump reads. OK writes them into
	/// the settings object given to the constructor; Cancel leaves it as it was.
	/// </summary>
	public partial class frmCSVoptions : Form
	{
		frmMain.GlobalUserSettings settings;		// the settings being edited

		public frmCSVoptions(frmMain.GlobalUserSettings gs)
		{
			InitializeComponent();
			settings = gs;

			txtFileName.Text = gs.CSV_FileName;
			nmFileNumber.Value = gs.CSV_FileNumber;
			if (gs.CSV_ScreenOutputMode == true)
				rbScreenData.Checked = true;
			else
				rbFullData.Checked = true;
			chkIncludeIndex.Checked = gs.CSV_IncludeIndex;
			chkIncludeFrequency.Checked = gs.CSV_IncludeFrequency;

			// delimiter codes as FileDataDump reads them
			switch (gs.CSV_DelimType)
			{
				case 1:
					rbComma.Checked = true;
					break;
				case 2:
					rbSemicolon.Checked = true;
					break;
				case 3:
					rbTab.Checked = true;
					break;
				case 4:
					rbSpace.Checked = true;
					break;
				case 5:
					rbCustom.Checked = true;
					break;
			}
			txtCustomDelim.Text = gs.CSV_DelimString;
		}

		void btnOK_Click(object sender, EventArgs e)
		{
			settings.CSV_FileName = txtFileName.Text;
			settings.CSV_FileNumber = (int)nmFileNumber.Value;
			settings.CSV_ScreenOutputMode = rbScreenData.Checked;
			settings.CSV_IncludeIndex = chkIncludeIndex.Checked;
			settings.CSV_IncludeFrequency = chkIncludeFrequency.Checked;
			if (rbComma.Checked)
				settings.CSV_DelimType = 1;
			if (rbSemicolon.Checked)
				settings.CSV_DelimType = 2;
			if (rbTab.Checked)
				settings.CSV_DelimType = 3;
			if (rbSpace.Checked)
				settings.CSV_DelimType = 4;
			if (rbCustom.Checked)
				settings.CSV_DelimType = 5;
			settings.CSV_DelimString = txtCustomDelim.Text;

			this.DialogResult = DialogResult.OK;
		}
	}
}
