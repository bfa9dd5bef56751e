using System;
using System.Windows.Forms;

namespace Spectrum
{
	/// <summary>
	/// Edits the receiver's gain table: the LNA state and IF gain reduction used for each reference
	/// level. A change is sent to the receiver at once (it takes effect when it is the row of the
	/// current reference level). Shown modeless; closing it lets frmMain open it again.
	/// </summary>
	public partial class frmGainsEdit : Form
	{
		frmMain frm;
		RSPClass rsp;

		public frmGainsEdit(frmMain frm)
		{
			InitializeComponent();
			this.frm = frm;
			rsp = frm.rsp;

			nmLNAstate.Maximum = RSPClass.gainTableMaxLNAstate;
			foreach (RSPClass.GainTableEntry g in rsp.gainTable)
				lstReferenceLevels.Items.Add(g.referenceLevel.ToString() + " dBm");
			lstReferenceLevels.SelectedIndex = rsp.sdr_getGainTableIndex(frm.refLevel_dBm);
		}

		void lstReferenceLevels_SelectedIndexChanged(object sender, EventArgs e)
		{
			RSPClass.GainTableEntry g = rsp.gainTable[lstReferenceLevels.SelectedIndex];
			nmLNAstate.Value = Math.Min(g.LNAstate, nmLNAstate.Maximum);
			nmIFgainReduction.Value = g.IFgainReduction;
		}

		void nmLNAstate_ValueChanged(object sender, EventArgs e)
		{
			rsp.gainTable[lstReferenceLevels.SelectedIndex].LNAstate = (int)nmLNAstate.Value;
			frm.setGainReduction(frm.refLevel_dBm, false);
		}

		void nmIFgainReduction_ValueChanged(object sender, EventArgs e)
		{
			rsp.gainTable[lstReferenceLevels.SelectedIndex].IFgainReduction = (int)nmIFgainReduction.Value;
			frm.setGainReduction(frm.refLevel_dBm, false);
		}

		void btnClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		void frmGainsEdit_FormClosed(object sender, FormClosedEventArgs e)
		{
			frm.GainEditActive = false;
		}
	}
}
