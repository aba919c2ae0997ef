namespace GarroVex
{
    partial class ColorForm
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
            this.cd = new System.Windows.Forms.ColorDialog();
            this.boxMul = new System.Windows.Forms.TextBox();
            this.boxColor = new System.Windows.Forms.TextBox();
            this.btColor = new System.Windows.Forms.Button();
            this.btMultiplier = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.btAlpha = new System.Windows.Forms.Button();
            this.boxAlpha = new System.Windows.Forms.TextBox();
            this.trackAlpha = new System.Windows.Forms.TrackBar();
            this.trackMul = new System.Windows.Forms.TrackBar();
            this.cbScaleAlpha = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.trackAlpha)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackMul)).BeginInit();
            this.SuspendLayout();
            // 
            // cd
            // 
            this.cd.FullOpen = true;
            // 
            // boxMul
            // 
            this.boxMul.Location = new System.Drawing.Point(233, 73);
            this.boxMul.Name = "boxMul";
            this.boxMul.ReadOnly = true;
            this.boxMul.Size = new System.Drawing.Size(48, 21);
            this.boxMul.TabIndex = 1;
            // 
            // boxColor
            // 
            this.boxColor.Location = new System.Drawing.Point(92, 11);
            this.boxColor.Name = "boxColor";
            this.boxColor.ReadOnly = true;
            this.boxColor.Size = new System.Drawing.Size(190, 21);
            this.boxColor.TabIndex = 2;
            // 
            // btColor
            // 
            this.btColor.Location = new System.Drawing.Point(10, 9);
            this.btColor.Name = "btColor";
            this.btColor.Size = new System.Drawing.Size(76, 23);
            this.btColor.TabIndex = 3;
            this.btColor.Text = "Color";
            this.btColor.UseVisualStyleBackColor = true;
            this.btColor.Click += new System.EventHandler(this.btColor_Click);
            // 
            // btMultiplier
            // 
            this.btMultiplier.Location = new System.Drawing.Point(10, 70);
            this.btMultiplier.Name = "btMultiplier";
            this.btMultiplier.Size = new System.Drawing.Size(76, 23);
            this.btMultiplier.TabIndex = 4;
            this.btMultiplier.Text = "Multiplier";
            this.btMultiplier.UseVisualStyleBackColor = true;
            // 
            // btOK
            // 
            this.btOK.Location = new System.Drawing.Point(112, 122);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(75, 23);
            this.btOK.TabIndex = 5;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btCancel
            // 
            this.btCancel.Location = new System.Drawing.Point(206, 122);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 6;
            this.btCancel.Text = "&Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // btAlpha
            // 
            this.btAlpha.Location = new System.Drawing.Point(10, 38);
            this.btAlpha.Name = "btAlpha";
            this.btAlpha.Size = new System.Drawing.Size(76, 23);
            this.btAlpha.TabIndex = 9;
            this.btAlpha.Text = "Alpha";
            this.btAlpha.UseVisualStyleBackColor = true;
            // 
            // boxAlpha
            // 
            this.boxAlpha.Location = new System.Drawing.Point(234, 40);
            this.boxAlpha.Name = "boxAlpha";
            this.boxAlpha.ReadOnly = true;
            this.boxAlpha.Size = new System.Drawing.Size(48, 21);
            this.boxAlpha.TabIndex = 8;
            // 
            // trackAlpha
            // 
            this.trackAlpha.AutoSize = false;
            this.trackAlpha.Location = new System.Drawing.Point(92, 38);
            this.trackAlpha.Maximum = 255;
            this.trackAlpha.Name = "trackAlpha";
            this.trackAlpha.Size = new System.Drawing.Size(136, 29);
            this.trackAlpha.TabIndex = 7;
            this.trackAlpha.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackAlpha.Scroll += new System.EventHandler(this.trackAlpha_Scroll);
            // 
            // trackMul
            // 
            this.trackMul.AutoSize = false;
            this.trackMul.Location = new System.Drawing.Point(92, 70);
            this.trackMul.Maximum = 900;
            this.trackMul.Name = "trackMul";
            this.trackMul.Size = new System.Drawing.Size(135, 29);
            this.trackMul.TabIndex = 10;
            this.trackMul.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackMul.Scroll += new System.EventHandler(this.trackMul_Scroll);
            // 
            // cbScaleAlpha
            // 
            this.cbScaleAlpha.AutoSize = true;
            this.cbScaleAlpha.Location = new System.Drawing.Point(12, 100);
            this.cbScaleAlpha.Name = "cbScaleAlpha";
            this.cbScaleAlpha.Size = new System.Drawing.Size(84, 16);
            this.cbScaleAlpha.TabIndex = 11;
            this.cbScaleAlpha.Text = "ScaleAlpha";
            this.cbScaleAlpha.UseVisualStyleBackColor = true;
            // 
            // ColorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(293, 157);
            this.Controls.Add(this.cbScaleAlpha);
            this.Controls.Add(this.trackMul);
            this.Controls.Add(this.btAlpha);
            this.Controls.Add(this.boxAlpha);
            this.Controls.Add(this.trackAlpha);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btMultiplier);
            this.Controls.Add(this.btColor);
            this.Controls.Add(this.boxColor);
            this.Controls.Add(this.boxMul);
            this.Name = "ColorForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "InputColor";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ColorForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.trackAlpha)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackMul)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ColorDialog cd;
        private System.Windows.Forms.TextBox boxMul;
        private System.Windows.Forms.TextBox boxColor;
        private System.Windows.Forms.Button btColor;
        private System.Windows.Forms.Button btMultiplier;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Button btAlpha;
        private System.Windows.Forms.TextBox boxAlpha;
        private System.Windows.Forms.TrackBar trackAlpha;
        private System.Windows.Forms.TrackBar trackMul;
        private System.Windows.Forms.CheckBox cbScaleAlpha;
    }
}
