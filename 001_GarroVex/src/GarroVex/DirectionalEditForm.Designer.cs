namespace GarroVex
{
    partial class DirectionalEditForm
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
            this.pitchBox = new System.Windows.Forms.PictureBox();
            this.yawBox = new System.Windows.Forms.PictureBox();
            this.button1 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pitchBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.yawBox)).BeginInit();
            this.SuspendLayout();
            // 
            // pitchBox
            // 
            this.pitchBox.Location = new System.Drawing.Point(-1, 1);
            this.pitchBox.Name = "pitchBox";
            this.pitchBox.Size = new System.Drawing.Size(130, 260);
            this.pitchBox.TabIndex = 0;
            this.pitchBox.TabStop = false;
            this.pitchBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pitchBox_MouseClick);
            this.pitchBox.Paint += new System.Windows.Forms.PaintEventHandler(this.pitchBox_Paint);
            // 
            // yawBox
            // 
            this.yawBox.Location = new System.Drawing.Point(135, 1);
            this.yawBox.Name = "yawBox";
            this.yawBox.Size = new System.Drawing.Size(260, 260);
            this.yawBox.TabIndex = 1;
            this.yawBox.TabStop = false;
            this.yawBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.yawBox_MouseClick);
            this.yawBox.Paint += new System.Windows.Forms.PaintEventHandler(this.yawBox_Paint);
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Location = new System.Drawing.Point(401, 238);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 2;
            this.button1.Text = "OK";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // DirectionalEditForm
            // 
            this.AcceptButton = this.button1;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(482, 267);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.yawBox);
            this.Controls.Add(this.pitchBox);
            this.Name = "DirectionalEditForm";
            this.Text = "DirectionalEditForm";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.DirectionalEditForm_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.pitchBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.yawBox)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PictureBox pitchBox;
        private System.Windows.Forms.PictureBox yawBox;
        private System.Windows.Forms.Button button1;
    }
}
