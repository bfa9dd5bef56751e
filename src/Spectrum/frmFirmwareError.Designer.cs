namespace Spectrum
{
	partial class frmFirmwareError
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
			this.lblReceiver = new System.Windows.Forms.Label();
			this.lblMessage = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblReceiver
			// 
			this.lblReceiver.AutoSize = true;
			this.lblReceiver.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblReceiver.Location = new System.Drawing.Point(12, 12);
			this.lblReceiver.Name = "lblReceiver";
			this.lblReceiver.Size = new System.Drawing.Size(60, 13);
			this.lblReceiver.TabIndex = 0;
			this.lblReceiver.Text = "RSP";
			// 
			// lblMessage
			// 
			this.lblMessage.Location = new System.Drawing.Point(12, 36);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(336, 40);
			this.lblMessage.TabIndex = 1;
			this.lblMessage.Text = "The firmware of this receiver is on the list of firmware that RSP Spectrum Analyser cannot use. The program will close.";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(290, 84);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(58, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// frmFirmwareError
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(360, 119);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.lblReceiver);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmFirmwareError";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "RSP Spectrum Analyser - Firmware error";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label lblReceiver;
		private System.Windows.Forms.Label lblMessage;
		private System.Windows.Forms.Button btnOK;
	}
}
