using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZalteBex
{
    partial class CentreFreqUserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private TextBox txtD10;
        private TextBox txtD9;
        private TextBox txtD8;
        private TextBox txtD7;
        private TextBox txtD6;
        private TextBox txtD5;
        private TextBox txtD4;
        private TextBox txtD3;
        private TextBox txtD2;
        private TextBox txtD1;
        private TextBox txtDecimalPoint;
        private TextBox txtDummy;
        private Panel pnlBackground;
        private RadioButton rbVFO_A;
        private RadioButton rbVFO_B;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtD10 = new System.Windows.Forms.TextBox();
            this.txtD9 = new System.Windows.Forms.TextBox();
            this.txtD8 = new System.Windows.Forms.TextBox();
            this.txtD7 = new System.Windows.Forms.TextBox();
            this.txtD6 = new System.Windows.Forms.TextBox();
            this.txtD5 = new System.Windows.Forms.TextBox();
            this.txtD4 = new System.Windows.Forms.TextBox();
            this.txtD3 = new System.Windows.Forms.TextBox();
            this.txtD2 = new System.Windows.Forms.TextBox();
            this.txtD1 = new System.Windows.Forms.TextBox();
            this.txtDecimalPoint = new System.Windows.Forms.TextBox();
            this.txtDummy = new System.Windows.Forms.TextBox();
            this.pnlBackground = new System.Windows.Forms.Panel();
            this.rbVFO_A = new System.Windows.Forms.RadioButton();
            this.rbVFO_B = new System.Windows.Forms.RadioButton();
            this.pnlBackground.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtD10
            // 
            this.txtD10.BackColor = System.Drawing.Color.Black;
            this.txtD10.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtD10.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtD10.ForeColor = System.Drawing.Color.White;
            this.txtD10.Location = new System.Drawing.Point(6, 7);
            this.txtD10.Name = "txtD10";
            this.txtD10.Size = new System.Drawing.Size(23, 28);
            this.txtD10.TabIndex = 250;
            this.txtD10.Tag = "10";
            this.txtD10.Text = "8";
            this.txtD10.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtD9
            // 
            this.txtD9.BackColor = System.Drawing.Color.Black;
            this.txtD9.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtD9.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtD9.ForeColor = System.Drawing.Color.White;
            this.txtD9.Location = new System.Drawing.Point(35, 7);
            this.txtD9.Name = "txtD9";
            this.txtD9.Size = new System.Drawing.Size(23, 28);
            this.txtD9.TabIndex = 251;
            this.txtD9.Tag = "9";
            this.txtD9.Text = "8";
            this.txtD9.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtD8
            // 
            this.txtD8.BackColor = System.Drawing.Color.Black;
            this.txtD8.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtD8.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtD8.ForeColor = System.Drawing.Color.White;
            this.txtD8.Location = new System.Drawing.Point(64, 7);
            this.txtD8.Name = "txtD8";
            this.txtD8.Size = new System.Drawing.Size(23, 28);
            this.txtD8.TabIndex = 252;
            this.txtD8.Tag = "8";
            this.txtD8.Text = "8";
            this.txtD8.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtD7
            // 
            this.txtD7.BackColor = System.Drawing.Color.Black;
            this.txtD7.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtD7.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtD7.ForeColor = System.Drawing.Color.White;
            this.txtD7.Location = new System.Drawing.Point(93, 7);
            this.txtD7.Name = "txtD7";
            this.txtD7.Size = new System.Drawing.Size(23, 28);
            this.txtD7.TabIndex = 253;
            this.txtD7.Tag = "7";
            this.txtD7.Text = "8";
            this.txtD7.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtD6
            // 
            this.txtD6.BackColor = System.Drawing.Color.Black;
            this.txtD6.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtD6.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtD6.ForeColor = System.Drawing.Color.White;
            this.txtD6.Location = new System.Drawing.Point(133, 7);
            this.txtD6.Name = "txtD6";
            this.txtD6.Size = new System.Drawing.Size(23, 28);
            this.txtD6.TabIndex = 254;
            this.txtD6.Tag = "6";
            this.txtD6.Text = "8";
            this.txtD6.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtD5
            // 
            this.txtD5.BackColor = System.Drawing.Color.Black;
            this.txtD5.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtD5.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtD5.ForeColor = System.Drawing.Color.White;
            this.txtD5.Location = new System.Drawing.Point(162, 7);
            this.txtD5.Name = "txtD5";
            this.txtD5.Size = new System.Drawing.Size(23, 28);
            this.txtD5.TabIndex = 255;
            this.txtD5.Tag = "5";
            this.txtD5.Text = "8";
            this.txtD5.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtD4
            // 
            this.txtD4.BackColor = System.Drawing.Color.Black;
            this.txtD4.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtD4.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtD4.ForeColor = System.Drawing.Color.White;
            this.txtD4.Location = new System.Drawing.Point(191, 7);
            this.txtD4.Name = "txtD4";
            this.txtD4.Size = new System.Drawing.Size(23, 28);
            this.txtD4.TabIndex = 256;
            this.txtD4.Tag = "4";
            this.txtD4.Text = "8";
            this.txtD4.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtD3
            // 
            this.txtD3.BackColor = System.Drawing.Color.Black;
            this.txtD3.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtD3.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtD3.ForeColor = System.Drawing.Color.White;
            this.txtD3.Location = new System.Drawing.Point(220, 7);
            this.txtD3.Name = "txtD3";
            this.txtD3.Size = new System.Drawing.Size(23, 28);
            this.txtD3.TabIndex = 257;
            this.txtD3.Tag = "3";
            this.txtD3.Text = "8";
            this.txtD3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtD2
            // 
            this.txtD2.BackColor = System.Drawing.Color.Black;
            this.txtD2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtD2.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtD2.ForeColor = System.Drawing.Color.White;
            this.txtD2.Location = new System.Drawing.Point(249, 7);
            this.txtD2.Name = "txtD2";
            this.txtD2.Size = new System.Drawing.Size(23, 28);
            this.txtD2.TabIndex = 258;
            this.txtD2.Tag = "2";
            this.txtD2.Text = "8";
            this.txtD2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtD1
            // 
            this.txtD1.BackColor = System.Drawing.Color.Black;
            this.txtD1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtD1.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtD1.ForeColor = System.Drawing.Color.White;
            this.txtD1.Location = new System.Drawing.Point(278, 7);
            this.txtD1.Name = "txtD1";
            this.txtD1.Size = new System.Drawing.Size(23, 28);
            this.txtD1.TabIndex = 259;
            this.txtD1.Tag = "1";
            this.txtD1.Text = "8";
            this.txtD1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtDecimalPoint
            // 
            this.txtDecimalPoint.BackColor = System.Drawing.Color.Black;
            this.txtDecimalPoint.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtDecimalPoint.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtDecimalPoint.ForeColor = System.Drawing.Color.White;
            this.txtDecimalPoint.Location = new System.Drawing.Point(119, 7);
            this.txtDecimalPoint.Name = "txtDecimalPoint";
            this.txtDecimalPoint.Size = new System.Drawing.Size(10, 28);
            this.txtDecimalPoint.TabIndex = 260;
            this.txtDecimalPoint.Text = ".";
            this.txtDecimalPoint.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtDummy
            // 
            this.txtDummy.BackColor = System.Drawing.Color.Black;
            this.txtDummy.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtDummy.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtDummy.ForeColor = System.Drawing.Color.White;
            this.txtDummy.Location = new System.Drawing.Point(321, 7);
            this.txtDummy.Name = "txtDummy";
            this.txtDummy.Size = new System.Drawing.Size(23, 28);
            this.txtDummy.TabIndex = 261;
            this.txtDummy.Text = "0";
            this.txtDummy.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // pnlBackground
            // 
            this.pnlBackground.Controls.Add(this.txtD3);
            this.pnlBackground.Controls.Add(this.txtD10);
            this.pnlBackground.Controls.Add(this.txtDecimalPoint);
            this.pnlBackground.Controls.Add(this.txtD9);
            this.pnlBackground.Controls.Add(this.txtD1);
            this.pnlBackground.Controls.Add(this.txtD8);
            this.pnlBackground.Controls.Add(this.txtD2);
            this.pnlBackground.Controls.Add(this.txtD7);
            this.pnlBackground.Controls.Add(this.txtD6);
            this.pnlBackground.Controls.Add(this.txtD4);
            this.pnlBackground.Controls.Add(this.txtD5);
            this.pnlBackground.Location = new System.Drawing.Point(0, 0);
            this.pnlBackground.Name = "pnlBackground";
            this.pnlBackground.Size = new System.Drawing.Size(315, 43);
            this.pnlBackground.TabIndex = 262;
            // 
            // rbVFO_A
            // 
            this.rbVFO_A.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbVFO_A.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.rbVFO_A.Checked = true;
            this.rbVFO_A.FlatAppearance.BorderSize = 0;
            this.rbVFO_A.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightSkyBlue;
            this.rbVFO_A.FlatAppearance.MouseOverBackColor = System.Drawing.Color.PowderBlue;
            this.rbVFO_A.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbVFO_A.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbVFO_A.Location = new System.Drawing.Point(363, 3);
            this.rbVFO_A.Name = "rbVFO_A";
            this.rbVFO_A.Size = new System.Drawing.Size(22, 20);
            this.rbVFO_A.TabIndex = 263;
            this.rbVFO_A.TabStop = true;
            this.rbVFO_A.Tag = "1";
            this.rbVFO_A.Text = "A";
            this.rbVFO_A.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rbVFO_A.UseVisualStyleBackColor = false;
            this.rbVFO_A.CheckedChanged += new System.EventHandler(this.rbVFO_A_CheckedChanged);
            // 
            // rbVFO_B
            // 
            this.rbVFO_B.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbVFO_B.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.rbVFO_B.FlatAppearance.BorderSize = 0;
            this.rbVFO_B.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightSkyBlue;
            this.rbVFO_B.FlatAppearance.MouseOverBackColor = System.Drawing.Color.PowderBlue;
            this.rbVFO_B.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbVFO_B.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbVFO_B.Location = new System.Drawing.Point(391, 3);
            this.rbVFO_B.Name = "rbVFO_B";
            this.rbVFO_B.Size = new System.Drawing.Size(22, 20);
            this.rbVFO_B.TabIndex = 264;
            this.rbVFO_B.Tag = "1";
            this.rbVFO_B.Text = "B";
            this.rbVFO_B.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rbVFO_B.UseVisualStyleBackColor = false;
            this.rbVFO_B.CheckedChanged += new System.EventHandler(this.rbVFO_B_CheckedChanged);
            // 
            // CentreFreqUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.Controls.Add(this.rbVFO_B);
            this.Controls.Add(this.rbVFO_A);
            this.Controls.Add(this.pnlBackground);
            this.Controls.Add(this.txtDummy);
            this.DoubleBuffered = true;
            this.Name = "CentreFreqUserControl";
            this.Size = new System.Drawing.Size(440, 50);
            this.pnlBackground.ResumeLayout(false);
            this.pnlBackground.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
