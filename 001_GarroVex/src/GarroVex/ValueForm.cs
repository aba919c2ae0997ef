/*
 * Runs a reusable dialog of four rows. Once SetTrack has set up a row, it ties an integer TrackBar
 * position from 0 to a division count to a float range, and a text box mirrors that value.
 * SetTrack configures each row, Start shows the form modally, and the OK flag and GetValue are
 * read after it returns. The OK button, the Cancel button and the close box all hide the form
 * instead of closing it, so the same instance can be shown again.
 */
using System;
using System.Windows.Forms;
using Microsoft.Xna.Framework;

namespace GarroVex
{
    public partial class ValueForm : Form
    {
        public ValueForm()
        {
            InitializeComponent();
            _tracks[0] = track0;
            _tracks[1] = track1;
            _tracks[2] = track2;
            _tracks[3] = track3;

            _mins[0] = min0;
            _mins[1] = min1;
            _mins[2] = min2;
            _mins[3] = min3;

            _maxs[0] = max0;
            _maxs[1] = max1;
            _maxs[2] = max2;
            _maxs[3] = max3;

            _boxes[0] = box0;
            _boxes[1] = box1;
            _boxes[2] = box2;
            _boxes[3] = box3;

            // Tags carry the row index so the shared handlers know which array slot to use.
            for (int i = 0; i < 4; ++i)
            {
                _tracks[i].Tag = i;
                _boxes[i].Tag = i;
                _tracks[i].Scroll += OnTrackScroll;
                _boxes[i].TextChanged += OnTextChange;
            }
			
        }

        private void OnTrackScroll(object sender, EventArgs e)
        {
            TrackBar track = sender as TrackBar;
            int i = (int)(track.Tag);

            // Minimum is 0 after SetTrack, so f is Value / division. For example, range 0..10 with
            // division 100 and Value 25 gives 2.5.
            double f = (double)_tracks[i].Value / (_tracks[i].Maximum - _tracks[i].Minimum);
            float val = _range[i].X + (_range[i].Y - _range[i].X) * (float)(f);
            // Writing the box raises OnTextChange, which sets the track from the text. Setting
            // Value in code does not raise Scroll, so the two do not loop.
            _boxes[i].Text = Convert.ToString(val);
        }

        private void OnTextChange(object sender, EventArgs e)
        {
            TextBox tb = sender as TextBox;
            int i = (int)(tb.Tag);

            try
            {
                // Text that does not parse, including an empty box, throws here and is ignored.
                // The track keeps its value.
                float val = Convert.ToSingle(tb.Text);
                val = Math.Max(_range[i].X, Math.Min(_range[i].Y, val)); 
                // Convert.ToInt32 rounds to nearest, so the track snaps to a step. In the example
                // range, 2.46 becomes 25.
                _tracks[i].Value = Convert.ToInt32(_tracks[i].Maximum * (val - _range[i].X) / (_range[i].Y - _range[i].X));
            }
            catch (Exception)
            { 
            
            }
        }

		public void SetName(String name)
		{
            Text = name;
		}

        public void SetTrack(int index, bool enable, float min, float max, int division, float currentValue)
        {
            _tracks[index].Enabled = enable;
            _boxes[index].Enabled = enable;
            _mins[index].Enabled = enable;
            _maxs[index].Enabled = enable;

            if (enable)
            {
                _range[index].X = min;
                _range[index].Y = max;
                _boxes[index].Text = currentValue.ToString();
                _mins[index].Text = min.ToString();
                _maxs[index].Text = max.ToString();

                _tracks[index].Maximum = division;
                _tracks[index].Minimum = 0;
                // The value is mapped to a step count before clamping. For example, min -1, max 1,
                // division 200 and currentValue 0.5 give 150.
                int value = Convert.ToInt32(division * ((currentValue - min) / (max - min)));
                _tracks[index].Value = Math.Max(0, Math.Min(_tracks[index].Maximum, value));
            }
            else
            {
                _tracks[index].Value = 0;
                _boxes[index].Text = "";
                _mins[index].Text = "";
                _maxs[index].Text = "";
            }
        }

        public float GetValue(int index)
        {
            double f = (double)_tracks[index].Value / (_tracks[index].Maximum - _tracks[index].Minimum);
            // The result is read from the track, so it is snapped to a step: typing 2.46 in the
            // example range returns 2.5.
            float t = _range[index].X + (_range[index].Y - _range[index].X) * (float)(f);
            return t;
        }

        public bool OK;

        public void Start()
        {
            OK = false;
            ShowDialog();
        }

        private void ValueForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason != CloseReason.UserClosing)
                return;
            // A close from the window's close box becomes a hide and leaves OK false. Other close
            // reasons go ahead.
            e.Cancel = true;
            Hide();
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            OK = true;
            Hide();
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            OK = false;
            Hide();
        }
    }
}
