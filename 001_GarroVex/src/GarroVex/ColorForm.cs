/*
 * Reusable dialog that edits a Vector4 color as three parts: normalized RGB in 0..1, an alpha
 * slider, and an intensity multiplier from 1 to 10. SetValue splits an incoming color into these
 * parts and Start shows the dialog modally. After it closes, the caller checks OK and calls
 * GetValue, which multiplies the parts back together. Closing by the user only hides the window,
 * so one instance can be shown again. The RGB text is written and read with a dot decimal point.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#pragma warning disable 1591

namespace GarroVex
{
    public partial class ColorForm : Form
    {
        /// <summary>
        /// Only the OK button sets this to true and Start resets it, so closing the dialog any
        /// other way reads as cancelled.
        /// </summary>
        public bool OK = false;
        public ColorForm()
        {
            InitializeComponent();
        }

        public void SetName(string name)
        {
            Text = name;
        }

        public void SetValue(Vector4 color, bool enableAlpha, bool enableMultiplier)
        {
            boxMul.Enabled = enableMultiplier;
            trackMul.Enabled = enableMultiplier;
            btMultiplier.Enabled = enableMultiplier;

            // When the largest component, alpha included, is above 1, it becomes the multiplier:
            // (2,1,0.5,1) turns into (1,0.5,0.25,0.5) with multiplier 2.
            float mul = Math.Max(Math.Max(Math.Max(color.X, color.Y), color.Z), color.W);
            if (mul > 1.0f)
            {
                color.X /= mul;
                color.Y /= mul;
                color.Z /= mul;
                color.W /= mul;
            }
            else
            {
                mul = 1.0f;
            }
            if (enableMultiplier)
            {

                // Maps a multiplier of 1..10 linearly onto the slider's 0..Maximum and clamps it;
                // with the designer's maximum of 900, a multiplier of 2 gives 100.
                trackMul.Value = Math.Min(trackMul.Maximum, Math.Max(0, (int)((mul - 1) * trackMul.Maximum / 9)));
                boxMul.Text = mul.ToString();
            }
            else
            {
                trackMul.Value = 0;
                boxMul.Text = "1";
            }


            boxColor.Text = String.Format(CultureInfo.InvariantCulture, "({0},{1},{2})", color.X, color.Y, color.Z);
            cd.Color = System.Drawing.Color.FromArgb((int)color.W, (int)color.X, (int)color.Y, (int)color.Z);

            boxAlpha.Enabled = enableAlpha;
            trackAlpha.Enabled = enableAlpha;
            btAlpha.Enabled = enableAlpha;
            
            cbScaleAlpha.Enabled = (enableAlpha && enableMultiplier);

            if (enableAlpha)
            {
                boxAlpha.Text = color.W.ToString();
                // trackAlpha runs 0..255, so alpha 0.5 becomes 127 after truncation.
                trackAlpha.Value = (int)(color.W * 255);
            }
            else
            {
                trackAlpha.Value = 0;
                boxAlpha.Text = "";
            }


        }

        public void Start()
        {
            cbScaleAlpha.Checked = false;
            OK = false;
            ShowDialog();
        }




        /// <summary>
        /// Scales RGB down by their largest component when it is above 1, converts the result to an
        /// XNA Color and returns it as an opaque drawing color, so (2,0,0) returns pure red. Alpha
        /// is ignored, and the color dialog is left holding this value.
        /// </summary>
        public System.Drawing.Color GetColorDialogColor(Vector4 colorValue)
        {
            float mul = Math.Max(Math.Max(colorValue.X, colorValue.Y), colorValue.Z);
            Vector4 colorNorm = new Vector4();
            if (mul > 1.0f)
            {
                colorNorm.X = colorValue.X / mul;
                colorNorm.Y = colorValue.Y / mul;
                colorNorm.Z = colorValue.Z / mul;
            }
            else
            {
                colorNorm = colorValue;
            }


            Color color = new Color(colorNorm);
            cd.Color = System.Drawing.Color.FromArgb(color.R, color.G, color.B);

            return cd.Color;
        }

        

        /// <summary>
        /// Rebuilds the color from the '(r,g,b)' text, the alpha slider divided by 255 and the
        /// multiplier text. A disabled alpha gives 0 and a disabled multiplier gives 1. Example:
        /// (1,0.5,0.25), slider 255, multiplier 2 and ScaleAlpha unchecked give (2,1,0.5,1).
        /// </summary>
        public Vector4 GetValue()
        {
            string[] stringArray = boxColor.Text.Trim(new char[] { '(', ')' }).Split(',');

            Vector3 vec3;
            vec3.X = Convert.ToSingle(stringArray[0], CultureInfo.InvariantCulture);
            vec3.Y = Convert.ToSingle(stringArray[1], CultureInfo.InvariantCulture);
            vec3.Z = Convert.ToSingle(stringArray[2], CultureInfo.InvariantCulture);

            Vector4 color = new Vector4(vec3, 0.0f);
            
            if (boxAlpha.Enabled)
            {
                color.W = trackAlpha.Value / 255.0f;
            }
            else
            {
                color.W = 0.0f;
            }

            float mul = 1.0f;
            if (boxMul.Enabled)
            {
                mul = Convert.ToSingle(boxMul.Text);
            }

            color.X *= mul;
            color.Y *= mul;
            color.Z *= mul;

            if (cbScaleAlpha.Checked)
            {
                color.W *= mul;
            }

            return color;
        }

        private void ColorForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancelling the user's close and hiding instead keeps the form and its controls alive
            // for the next Start, while ShowDialog still returns. Other closes, such as the
            // application's exit, go on.
            if (e.CloseReason != CloseReason.UserClosing)
                return;
            e.Cancel = true;
            Hide();
        }

        

        private void btCancel_Click(object sender, EventArgs e)
        {
            OK = false;
            Hide();
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            OK = true;
            Hide();
        }

        private void trackAlpha_Scroll(object sender, EventArgs e)
        {
            float value = trackAlpha.Value / 255.0f;

            boxAlpha.Text = value.ToString();
        }

        private void trackMul_Scroll(object sender, EventArgs e)
        {
            // The inverse of the mapping in SetValue: slider 450 of 900 gives 1 + 4.5 = 5.5.
            double d = ((double)trackMul.Value / trackMul.Maximum) * 9;

            float v = 1.0f + (float)d;
            boxMul.Text = v.ToString();
        }

        private void btColor_Click(object sender, EventArgs e)
        {
            string[] stringArray = boxColor.Text.Trim(new char[] { '(', ')' }).Split(',');

            Vector3 vec3;
            vec3.X = Convert.ToSingle(stringArray[0], CultureInfo.InvariantCulture);
            vec3.Y = Convert.ToSingle(stringArray[1], CultureInfo.InvariantCulture);
            vec3.Z = Convert.ToSingle(stringArray[2], CultureInfo.InvariantCulture);

            Color color = new Color(vec3);
            cd.Color = System.Drawing.Color.FromArgb(color.R, color.G, color.B);

            // The dialog is seeded from the current text; cancelling it leaves the text unchanged.
            if (cd.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // Only RGB change. The picked channels are bytes, so the text gets multiples of 1/255,
            // such as 0 for 0 and 1 for 255.
            color.R = cd.Color.R;
            color.G = cd.Color.G;
            color.B = cd.Color.B;

            vec3 = color.ToVector3();

            boxColor.Text = String.Format(CultureInfo.InvariantCulture, "({0},{1},{2})", vec3.X, vec3.Y, vec3.Z);
            
        }
    }
}
