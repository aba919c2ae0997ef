/*
 * Modal dialog that edits a direction as two angles in radians: pitch on a half circle and yaw on
 * a full circle. Callers pass the angles in with SetValue, show the dialog with Start, then read
 * them back with GetValue. Clicks on either box set the matching field and repaint it, and each
 * paint handler draws a needle from that field.
 */
using System;
                     
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Xna.Framework;

#pragma warning disable 1591

namespace GarroVex
{
    public partial class DirectionalEditForm : Form
    {
        /// <summary>
        /// Both angles are negated when drawn and when read from a click, because screen y grows
        /// downward; a positive pitch points the needle up.
        /// </summary>
        private float _pitchangle = 0;
        private float _yawangle = 0;

        public DirectionalEditForm()
        {
            InitializeComponent();
        }

        void DirectionalEditForm_Paint(object sender, PaintEventArgs e)
        {

        }

        public void SetValue(Vector2 dir)
        {
            _pitchangle = dir.X;
            _yawangle   = dir.Y;
        }

        public Vector2 GetValue()
        {
            return new Vector2(_pitchangle, _yawangle);
        }

        public void Start()
        {
            ShowDialog();
        }

        private void pitchBox_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;


            // The arc is the right half of a circle of radius 128 centred on the box's left edge
            // at y 128; pitch π/2 puts the needle tip at (0,0).
            g.DrawArc(Pens.Black, -128, 0, 256, 256, -90, 180);

            g.DrawLine  (Pens.Black, 0, 128, Convert.ToSingle(Math.Cos(-_pitchangle)) * 128, 128 + Convert.ToSingle(Math.Sin(-_pitchangle)) * 128);
        }
        private void yawBox_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;


            g.DrawArc(Pens.Black, 0, 0, 256, 256, 0, 360);
            g.DrawLine(Pens.Black, 128, 128, 128 + Convert.ToSingle(Math.Cos(- _yawangle)) * 128, 128 + Convert.ToSingle(Math.Sin(-_yawangle)) * 128);
        }

        private void pitchBox_MouseClick(object sender, MouseEventArgs e)
        {
            double x= Convert.ToDouble(e.X);
            double y = Convert.ToDouble(e.Y) - 128;

            // A click on the pivot itself gives no direction and leaves pitch unchanged.
            if (x == 0 && y == 0)
                return;

            // asin of y over the distance only covers -π/2..π/2, which is enough for a half
            // circle; a click at (0,0) gives asin(-1), so pitch is π/2.
            double dSin = Math.Asin(y / Math.Sqrt(x * x + y * y));

             _pitchangle = - Convert.ToSingle(dSin);

           
            pitchBox.Invalidate();
        }

        private void yawBox_MouseClick(object sender, MouseEventArgs e)
        {
            double x = Convert.ToDouble(e.X) - 128;
            double y = Convert.ToDouble(e.Y) - 128;

            if (x > 0)
            {
                double dSin = Math.Asin(y / Math.Sqrt(x * x + y * y));

                _yawangle = -Convert.ToSingle(dSin);
            }
            else if (x < 0)
            {
                double dSin = Math.Asin(y / Math.Sqrt(x * x + y * y));

                // Left-half clicks use π minus the asin so the whole circle can be reached; a
                // click at (0,128) gives yaw -π, drawn pointing left. A click on the vertical
                // centre line leaves yaw unchanged.
                _yawangle = -Convert.ToSingle(Math.PI - dSin);
            }

            yawBox.Invalidate();
        }
    }
}
