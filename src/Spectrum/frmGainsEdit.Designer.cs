namespace Spectrum
{
	partial class frmGainsEdit
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.lstReferenceLevels = new System.Windows.Forms.ListBox();
			this.label2 = new System.Windows.Forms.Label();
			this.nmLNAstate = new System.Windows.Forms.NumericUpDown();
			this.label3 = new System.Windows.Forms.Label();
			this.nmIFgainReduction = new System.Windows.Forms.NumericUpDown();
			this.btnClose = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.nmLNAstate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nmIFgainReduction)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(84, 13);
			this.label1.TabIndex = 10;
			this.label1.Text = "Reference level";
			// 
			// lstReferenceLevels
			// 
			this.lstReferenceLevels.Location = new System.Drawing.Point(12, 27);
			this.lstReferenceLevels.Name = "lstReferenceLevels";
			this.lstReferenceLevels.Size = new System.Drawing.Size(90, 186);
			this.lstReferenceLevels.TabIndex = 0;
			this.lstReferenceLevels.SelectedIndexChanged += new System.EventHandler(this.lstReferenceLevels_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(116, 29);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(55, 13);
			this.label2.TabIndex = 11;
			this.label2.Text = "LNA state";
			// 
			// nmLNAstate
			// 
			this.nmLNAstate.Location = new System.Drawing.Point(250, 27);
			this.nmLNAstate.Name = "nmLNAstate";
			this.nmLNAstate.Size = new System.Drawing.Size(50, 20);
			this.nmLNAstate.TabIndex = 1;
			this.nmLNAstate.ValueChanged += new System.EventHandler(this.nmLNAstate_ValueChanged);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(116, 55);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(125, 13);
			this.label3.TabIndex = 12;
			this.label3.Text = "IF gain reduction - dB";
			// 
			// nmIFgainReduction
			// 
			this.nmIFgainReduction.Location = new System.Drawing.Point(250, 53);
			this.nmIFgainReduction.Maximum = new decimal(new int[] {
			59,
			0,
			0,
			0});
			this.nmIFgainReduction.Minimum = new decimal(new int[] {
			20,
			0,
			0,
			0});
			this.nmIFgainReduction.Name = "nmIFgainReduction";
			this.nmIFgainReduction.Size = new System.Drawing.Size(50, 20);
			this.nmIFgainReduction.TabIndex = 2;
			this.nmIFgainReduction.Value = new decimal(new int[] {
			20,
			0,
			0,
			0});
			this.nmIFgainReduction.ValueChanged += new System.EventHandler(this.nmIFgainReduction_ValueChanged);
			// 
			// btnClose
			// 
			this.btnClose.Location = new System.Drawing.Point(242, 190);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(58, 23);
			this.btnClose.TabIndex = 3;
			this.btnClose.Text = "Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// frmGainsEdit
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(312, 225);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.nmIFgainReduction);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.nmLNAstate);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.lstReferenceLevels);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmGainsEdit";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Gains edit";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmGainsEdit_FormClosed);
			((System.ComponentModel.ISupportInitialize)(this.nmLNAstate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nmIFgainReduction)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListBox lstReferenceLevels;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.NumericUpDown nmLNAstate;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.NumericUpDown nmIFgainReduction;
		private System.Windows.Forms.Button btnClose;
	}
}
