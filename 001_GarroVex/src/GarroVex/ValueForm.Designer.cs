namespace GarroVex
{
    partial class ValueForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btOK = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.track0 = new System.Windows.Forms.TrackBar();
            this.box0 = new System.Windows.Forms.TextBox();
            this.min0 = new System.Windows.Forms.Label();
            this.max0 = new System.Windows.Forms.Label();
            this.max1 = new System.Windows.Forms.Label();
            this.min1 = new System.Windows.Forms.Label();
            this.box1 = new System.Windows.Forms.TextBox();
            this.track1 = new System.Windows.Forms.TrackBar();
            this.max2 = new System.Windows.Forms.Label();
            this.min2 = new System.Windows.Forms.Label();
            this.box2 = new System.Windows.Forms.TextBox();
            this.track2 = new System.Windows.Forms.TrackBar();
            this.max3 = new System.Windows.Forms.Label();
            this.min3 = new System.Windows.Forms.Label();
            this.box3 = new System.Windows.Forms.TextBox();
            this.track3 = new System.Windows.Forms.TrackBar();
            ((System.ComponentModel.ISupportInitialize)(this.track0)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.track1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.track2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.track3)).BeginInit();
            this.SuspendLayout();
            // 
            // btOK
            // 
            this.btOK.Location = new System.Drawing.Point(55, 188);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(75, 23);
            this.btOK.TabIndex = 0;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btCancel
            // 
            this.btCancel.Location = new System.Drawing.Point(157, 188);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 1;
            this.btCancel.Text = "&Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // track0
            // 
            this.track0.AutoSize = false;
            this.track0.Location = new System.Drawing.Point(55, 12);
            this.track0.Name = "track0";
            this.track0.Size = new System.Drawing.Size(207, 30);
            this.track0.TabIndex = 2;
            this.track0.TickStyle = System.Windows.Forms.TickStyle.None;
            // 
            // box0
            // 
            this.box0.Location = new System.Drawing.Point(10, 15);
            this.box0.Name = "box0";
            this.box0.Size = new System.Drawing.Size(44, 21);
            this.box0.TabIndex = 3;
            // 
            // min0
            // 
            this.min0.AutoSize = true;
            this.min0.Location = new System.Drawing.Point(62, 37);
            this.min0.Name = "min0";
            this.min0.Size = new System.Drawing.Size(23, 12);
            this.min0.TabIndex = 4;
            this.min0.Text = "min";
            // 
            // max0
            // 
            this.max0.AutoSize = true;
            this.max0.Location = new System.Drawing.Point(234, 37);
            this.max0.Name = "max0";
            this.max0.Size = new System.Drawing.Size(23, 12);
            this.max0.TabIndex = 5;
            this.max0.Text = "max";
            // 
            // max1
            // 
            this.max1.AutoSize = true;
            this.max1.Location = new System.Drawing.Point(234, 77);
            this.max1.Name = "max1";
            this.max1.Size = new System.Drawing.Size(23, 12);
            this.max1.TabIndex = 9;
            this.max1.Text = "max";
            // 
            // min1
            // 
            this.min1.AutoSize = true;
            this.min1.Location = new System.Drawing.Point(62, 77);
            this.min1.Name = "min1";
            this.min1.Size = new System.Drawing.Size(23, 12);
            this.min1.TabIndex = 8;
            this.min1.Text = "min";
            // 
            // box1
            // 
            this.box1.Location = new System.Drawing.Point(10, 55);
            this.box1.Name = "box1";
            this.box1.Size = new System.Drawing.Size(44, 21);
            this.box1.TabIndex = 7;
            // 
            // track1
            // 
            this.track1.AutoSize = false;
            this.track1.Location = new System.Drawing.Point(55, 52);
            this.track1.Name = "track1";
            this.track1.Size = new System.Drawing.Size(207, 30);
            this.track1.TabIndex = 6;
            this.track1.TickStyle = System.Windows.Forms.TickStyle.None;
            // 
            // max2
            // 
            this.max2.AutoSize = true;
            this.max2.Location = new System.Drawing.Point(234, 117);
            this.max2.Name = "max2";
            this.max2.Size = new System.Drawing.Size(23, 12);
            this.max2.TabIndex = 13;
            this.max2.Text = "max";
            // 
            // min2
            // 
            this.min2.AutoSize = true;
            this.min2.Location = new System.Drawing.Point(62, 117);
            this.min2.Name = "min2";
            this.min2.Size = new System.Drawing.Size(23, 12);
            this.min2.TabIndex = 12;
            this.min2.Text = "min";
            // 
            // box2
            // 
            this.box2.Location = new System.Drawing.Point(10, 95);
            this.box2.Name = "box2";
            this.box2.Size = new System.Drawing.Size(44, 21);
            this.box2.TabIndex = 11;
            // 
            // track2
            // 
            this.track2.AutoSize = false;
            this.track2.Location = new System.Drawing.Point(55, 92);
            this.track2.Name = "track2";
            this.track2.Size = new System.Drawing.Size(207, 30);
            this.track2.TabIndex = 10;
            this.track2.TickStyle = System.Windows.Forms.TickStyle.None;
            // 
            // max3
            // 
            this.max3.AutoSize = true;
            this.max3.Location = new System.Drawing.Point(234, 157);
            this.max3.Name = "max3";
            this.max3.Size = new System.Drawing.Size(23, 12);
            this.max3.TabIndex = 17;
            this.max3.Text = "max";
            // 
            // min3
            // 
            this.min3.AutoSize = true;
            this.min3.Location = new System.Drawing.Point(62, 157);
            this.min3.Name = "min3";
            this.min3.Size = new System.Drawing.Size(23, 12);
            this.min3.TabIndex = 16;
            this.min3.Text = "min";
            // 
            // box3
            // 
            this.box3.Location = new System.Drawing.Point(10, 135);
            this.box3.Name = "box3";
            this.box3.Size = new System.Drawing.Size(44, 21);
            this.box3.TabIndex = 15;
            // 
            // track3
            // 
            this.track3.AutoSize = false;
            this.track3.Location = new System.Drawing.Point(55, 132);
            this.track3.Name = "track3";
            this.track3.Size = new System.Drawing.Size(207, 30);
            this.track3.TabIndex = 14;
            this.track3.TickStyle = System.Windows.Forms.TickStyle.None;
            // 
            // ValueForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 224);
            this.Controls.Add(this.max3);
            this.Controls.Add(this.min3);
            this.Controls.Add(this.box3);
            this.Controls.Add(this.track3);
            this.Controls.Add(this.max2);
            this.Controls.Add(this.min2);
            this.Controls.Add(this.box2);
            this.Controls.Add(this.track2);
            this.Controls.Add(this.max1);
            this.Controls.Add(this.min1);
            this.Controls.Add(this.box1);
            this.Controls.Add(this.track1);
            this.Controls.Add(this.max0);
            this.Controls.Add(this.min0);
            this.Controls.Add(this.box0);
            this.Controls.Add(this.track0);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ValueForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Input Value";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ValueForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.track0)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.track1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.track2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.track3)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.TrackBar track0;
        private System.Windows.Forms.TextBox box0;
        private System.Windows.Forms.Label min0;
        private System.Windows.Forms.Label max0;
        private System.Windows.Forms.Label max1;
        private System.Windows.Forms.Label min1;
        private System.Windows.Forms.TextBox box1;
        private System.Windows.Forms.TrackBar track1;
        private System.Windows.Forms.Label max2;
        private System.Windows.Forms.Label min2;
        private System.Windows.Forms.TextBox box2;
        private System.Windows.Forms.TrackBar track2;
        private System.Windows.Forms.Label max3;
        private System.Windows.Forms.Label min3;
        private System.Windows.Forms.TextBox box3;
        private System.Windows.Forms.TrackBar track3;

        private System.Windows.Forms.TrackBar[] _tracks = new System.Windows.Forms.TrackBar[4];
        private System.Windows.Forms.Label[] _mins = new System.Windows.Forms.Label[4];
        private System.Windows.Forms.Label[] _maxs = new System.Windows.Forms.Label[4];
        private System.Windows.Forms.TextBox[] _boxes = new System.Windows.Forms.TextBox[4];
        private Microsoft.Xna.Framework.Vector2[] _range = new Microsoft.Xna.Framework.Vector2[4];
    }
}
