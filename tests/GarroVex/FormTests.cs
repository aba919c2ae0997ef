/*
 * Drives the editor's dialogs through their private controls. Get reads a private field by name,
 * Raise calls a protected On method to fire an event as input would, and Slide combines them to
 * move a track bar. The ColorForm tests split a colour into text, multiplier and alpha, then
 * rebuild it. The DirectionalEditForm tests turn clicks into angles and paint needles, and the
 * ValueForm tests tie slider, text box and value together. A shared test checks that Cancel and
 * closing hide a dialog instead of disposing it, and the last tests search for the focused control
 * through nested containers.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using EditorCommon;
using GarroVex;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tests.Editor
{
    /// <summary>
    /// The dialogs are shown modeless and driven as a user would: typing into their boxes, moving
    /// sliders, clicking buttons and picture boxes.
    /// </summary>
    public class FormTests
    {
        /// <summary>
        /// Looks the field up on the runtime type only. A name that is absent, or a field declared
        /// on a base class, gives a null FieldInfo and then a NullReferenceException.
        /// </summary>
        private static T Get<T>(object form, string field)
        {
            return (T)form.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private static void Raise(Control control, string method, EventArgs e)
        {
            // An exception thrown by the handler arrives wrapped in TargetInvocationException.
            control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        private static void Slide(object form, string track, int value)
        {
            TrackBar bar = Get<TrackBar>(form, track);
            // Setting Value alone does not raise Scroll, so OnScroll is invoked to run the
            // handlers that a user's drag would trigger.
            bar.Value = value;
            Raise(bar, "OnScroll", EventArgs.Empty);
        }

        private static void NearVector(Vector4 expected, Vector4 actual)
        {
            Vector4 d = expected - actual;
            // The squared distance must stay under 1e-8, so each component may be off by at most
            // 1e-4.
            Assert.True(d.X * d.X + d.Y * d.Y + d.Z * d.Z + d.W * d.W < 1e-8f, string.Format("expected {0}, got {1}", expected, actual));
        }

        [Fact]
        public void G4_ColorForm_SplitsTheColorAndGivesItBackOnOK()
        {
            using (ColorForm form = new ColorForm())
            {
                form.SetValue(new Vector4(2, 1, 0.5f, 1), true, true);
                form.Show();
                Get<Button>(form, "btOK").PerformClick();

                Assert.True(form.OK);
                Assert.False(form.Visible);
                // Without the scale-alpha box, alpha 1 is divided by the multiplier 2 and lands on
                // step 127 of 255, hence 127/255 rather than 1.
                NearVector(new Vector4(2, 1, 0.5f, 127 / 255f), form.GetValue());
                // A red of 2 comes back to the colour dialog as full red 255.
                Assert.Equal(System.Drawing.Color.FromArgb(255, 0, 0), form.GetColorDialogColor(new Vector4(2, 0, 0, 1)));
            }
        }

        /// <summary>The largest component above 1, alpha included, becomes the multiplier (slider 0..900 for 1..10).</summary>
        [Theory]
        [InlineData(2, 1, 0.5f, 1, true, true, false, "(1,0.5,0.25)", "2", 100, 2, 1, 0.5f, 0.4980392f)]
        [InlineData(2, 1, 0.5f, 1, true, true, true, "(1,0.5,0.25)", "2", 100, 2, 1, 0.5f, 0.9960784f)]
        [InlineData(0.5f, 0.25f, 0, 0.5f, true, true, false, "(0.5,0.25,0)", "1", 0, 0.5f, 0.25f, 0, 0.4980392f)]
        [InlineData(1, 1, 1, 4, true, true, true, "(0.25,0.25,0.25)", "4", 300, 1, 1, 1, 4)]
        [InlineData(2, 1, 0.5f, 1, false, true, true, "(1,0.5,0.25)", "2", 100, 2, 1, 0.5f, 0)]
        public void ColorForm_SplitsAndRebuilds(float r, float g, float b, float a, bool alpha, bool multiplier, bool scaleAlpha,
            string colorText, string mulText, int mulTrack, float r2, float g2, float b2, float a2)
        {
            using (ColorForm form = new ColorForm())
            {
                form.SetValue(new Vector4(r, g, b, a), alpha, multiplier);
                Get<CheckBox>(form, "cbScaleAlpha").Checked = scaleAlpha;

                // The box shows the colour divided by the multiplier, for example (2, 1, 0.5) / 2
                // = (1, 0.5, 0.25). The track shows (multiplier - 1) * 100, so 2 gives 100 and 4
                // gives 300.
                Assert.Equal(colorText, Get<TextBox>(form, "boxColor").Text);
                Assert.Equal(mulText, Get<TextBox>(form, "boxMul").Text);
                Assert.Equal(mulTrack, Get<TrackBar>(form, "trackMul").Value);
                // With scale-alpha on, alpha is multiplied back: 127/255 * 2 = 0.9960784. In the
                // (1, 1, 1, 4) row, alpha 4 is the largest component and returns as 4. Without
                // alpha, the value comes back with alpha 0.
                NearVector(new Vector4(r2, g2, b2, a2), form.GetValue());
            }
        }

        [Fact]
        public void ColorForm_KeepsFractions_UnderACommaDecimalCulture()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // This culture writes 0.5 as 0,5. The box must still use points, with commas only
            // between components, and reading back must give 0.5.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using (ColorForm form = new ColorForm())
                {
                    form.SetValue(new Vector4(0.5f, 0.25f, 0, 1), false, false);
                    Assert.Equal("(0.5,0.25,0)", Get<TextBox>(form, "boxColor").Text);
                    NearVector(new Vector4(0.5f, 0.25f, 0, 0), form.GetValue());
                }
            }
            finally
            {
                // Restored in finally, so a failing assertion does not leave the comma culture on
                // this thread for later tests.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ColorForm_SlidersWriteTheirBoxes_AndCancelIsNotOK()
        {
            using (ColorForm form = new ColorForm())
            {
                form.SetValue(new Vector4(1, 1, 1, 1), true, true);
                // 450 on the 0..900 track gives a multiplier of 1 + 450 / 100 = 5.5. Alpha track
                // 51 is 51 / 255 = 0.2, and GetValue scales the white colour by 5.5.
                Slide(form, "trackMul", 450);
                Slide(form, "trackAlpha", 51);
                Assert.Equal("5.5", Get<TextBox>(form, "boxMul").Text);
                Assert.Equal("0.2", Get<TextBox>(form, "boxAlpha").Text);
                NearVector(new Vector4(5.5f, 5.5f, 5.5f, 0.2f), form.GetValue());

                form.Show();
                // Cancel hides the form and leaves OK false.
                Get<Button>(form, "btCancel").PerformClick();
                Assert.False(form.OK);
                Assert.False(form.Visible);
            }
        }

        [Fact]
        public void G5_DirectionalEditForm_ClicksSetTheAnglesAndPaintTheNeedles()
        {
            using (DirectionalEditForm form = new DirectionalEditForm())
            {
                form.SetValue(new Vector2(0.3f, 1.2f));
                // The vector holds pitch in X and yaw in Y.
                Assert.Equal(new Vector2(0.3f, 1.2f), form.GetValue());

                // Pitch is measured from (0, 128) in the pitch box, so a click at (0, 0), straight
                // above that point, gives pi/2.
                Raise(Get<PictureBox>(form, "pitchBox"), "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                Raise(Get<PictureBox>(form, "yawBox"), "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 0, 128, 0));
                Assert.Equal((float)(Math.PI / 2), form.GetValue().X, 5);
                Assert.Equal((float)-Math.PI, form.GetValue().Y, 5);
            }
        }

        [Theory]
        [InlineData("pitchBox", 128, 128, 0, 1.2f)]
        [InlineData("pitchBox", 100, 228, -0.7853982f, 1.2f)]
        [InlineData("pitchBox", 0, 128, 0.3f, 1.2f)]
        [InlineData("yawBox", 228, 28, 0.3f, 0.7853982f)]
        [InlineData("yawBox", 28, 228, 0.3f, -2.3561945f)]
        [InlineData("yawBox", 128, 28, 0.3f, 1.2f)]
        public void DirectionalEditForm_ClickAngles(string box, int x, int y, float pitch, float yaw)
        {
            using (DirectionalEditForm form = new DirectionalEditForm())
            {
                form.SetValue(new Vector2(0.3f, 1.2f));
                // For pitch, (128, 128) lies straight right of (0, 128) and gives 0. (100, 228) is
                // 100 right and 100 down, giving -pi/4. A click on (0, 128) itself leaves 0.3. Yaw
                // rows are measured around the centre (128, 128): up-right gives pi/4 and
                // down-left gives -3pi/4.
                Raise(Get<PictureBox>(form, box), "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
                Assert.Equal(pitch, form.GetValue().X, 5);
                Assert.Equal(yaw, form.GetValue().Y, 5);
            }
        }

        /// <summary>Pitch 0 points the needle right from (0,128); pitch pi/2 points it up; yaw pi/2 points up from the centre.</summary>
        [Theory]
        [InlineData("pitchBox", 0, 0, 64, 128, 0, 64)]
        [InlineData("pitchBox", 1.5707964f, 0, 0, 64, 64, 128)]
        [InlineData("yawBox", 0, 1.5707964f, 128, 64, 192, 128)]
        public void DirectionalEditForm_PaintsTheNeedle(string box, float pitch, float yaw, int onX, int onY, int offX, int offY)
        {
            using (DirectionalEditForm form = new DirectionalEditForm())
            using (Bitmap bitmap = new Bitmap(260, 260))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                form.SetValue(new Vector2(pitch, yaw));
                // Painted into a 260 pixel bitmap, one pixel on the needle must be pure black and
                // one off it must not be. For pitch 0 these are (64, 128) and (0, 64); for pitch
                // pi/2 the pair is reversed.
                Raise(Get<PictureBox>(form, box), "OnPaint", new PaintEventArgs(g, new Rectangle(0, 0, 260, 260)));
                Assert.Equal(System.Drawing.Color.Black.ToArgb(), bitmap.GetPixel(onX, onY).ToArgb());
                Assert.NotEqual(System.Drawing.Color.Black.ToArgb(), bitmap.GetPixel(offX, offY).ToArgb());
            }
        }

        [Fact]
        public void G6_RenameForm_GivesTheTypedNameOnOK()
        {
            using (RenameForm form = new RenameForm(false))
            {
                form.Show();
                // The text typed into textName is what NewName returns after OK.
                Get<TextBox>(form, "textName").Text = "torch";
                Get<Button>(form, "btOK").PerformClick();
                Assert.True(form.OK);
                Assert.Equal("torch", form.NewName);
                Assert.False(form.Visible);
            }
        }

        /// <summary>Cancel and closing the window both hide the form, keep it for reuse and leave OK false.</summary>
        [Theory]
        [InlineData(typeof(RenameForm), true)]
        [InlineData(typeof(RenameForm), false)]
        [InlineData(typeof(ColorForm), false)]
        [InlineData(typeof(ValueForm), true)]
        [InlineData(typeof(ValueForm), false)]
        public void Dialogs_CancelOrCloseHideAndAreNotOK(Type type, bool cancel)
        {
            // RenameForm needs a constructor argument, so it cannot come from Activator like the
            // others.
            using (Form form = type == typeof(RenameForm) ? new RenameForm(false) : (Form)Activator.CreateInstance(type))
            {
                form.Show();
                if (cancel)
                {
                    Get<Button>(form, "btCancel").PerformClick();
                }
                else
                {
                    // Close is turned into hiding, which is why the form is still undisposed
                    // afterwards.
                    form.Close();
                }
                Assert.False(form.Visible);
                Assert.False(form.IsDisposed);
                // OK is a public field on each dialog type, read by reflection because Form has no
                // such member.
                Assert.False((bool)type.GetField("OK").GetValue(form));
                var exit = new FormClosingEventArgs(CloseReason.ApplicationExitCall, false);
                Raise(form, "OnFormClosing", exit); // only the user's close is turned into hiding
                Assert.False(exit.Cancel);
            }
        }

        [Fact]
        public void G7_ValueForm_SetTrackShowsTheValueAndOKAccepts()
        {
            using (ValueForm form = new ValueForm())
            {
                // Slot 0 is enabled with range 0 to 10 in 100 steps and value 2.5, so the track
                // sits at 2.5 / 10 * 100 = 25 and the max label shows 10.
                form.SetTrack(0, true, 0, 10, 100, 2.5f);
                Assert.Equal(25, Get<TrackBar>(form, "track0").Value);
                Assert.Equal("2.5", Get<TextBox>(form, "box0").Text);
                Assert.Equal("10", Get<Label>(form, "max0").Text);
                Assert.Equal(2.5f, form.GetValue(0));

                form.Show();
                Get<Button>(form, "btOK").PerformClick();
                Assert.True(form.OK);
                Assert.False(form.Visible);
            }
        }

        /// <summary>Typed text moves the slider, clamped to the range; text that is not a number leaves it.</summary>
        [Theory]
        [InlineData("7.5", 75, 7.5f)]
        [InlineData("20", 100, 10)]
        [InlineData("-3", 0, 0)]
        [InlineData("abc", 25, 2.5f)]
        public void ValueForm_TextMovesTheTrack(string text, int track, float value)
        {
            using (ValueForm form = new ValueForm())
            {
                form.SetTrack(0, true, 0, 10, 100, 2.5f);
                // No event is raised by hand; setting Text is enough to move the track. For
                // example, 20 exceeds the maximum 10 and clamps to track 100.
                Get<TextBox>(form, "box0").Text = text;
                Assert.Equal(track, Get<TrackBar>(form, "track0").Value);
                Assert.Equal(value, form.GetValue(0));
            }
        }

        [Fact]
        public void ValueForm_TrackWritesTheText_AndADisabledTrackIsCleared()
        {
            using (ValueForm form = new ValueForm())
            {
                form.SetTrack(1, true, -1, 1, 20, 0);
                // Range -1 to 1 in 20 steps, so track 15 gives -1 + 15 / 20 * 2 = 0.5.
                Slide(form, "track1", 15);
                Assert.Equal("0.5", Get<TextBox>(form, "box1").Text);
                Assert.Equal(0.5f, form.GetValue(1));

                // Disabling the same slot clears its text and labels, zeroes its track and
                // disables it.
                form.SetTrack(1, false, -1, 1, 20, 0);
                Assert.Equal("", Get<TextBox>(form, "box1").Text);
                Assert.Equal("", Get<Label>(form, "min1").Text);
                Assert.Equal(0, Get<TrackBar>(form, "track1").Value);
                Assert.False(Get<TrackBar>(form, "track1").Enabled);
            }
        }

        /// <summary>
        /// Nests the controls one level down in a panel, then shows and activates the form and
        /// pumps messages. Focus only moves to a control on a visible, active form.
        /// </summary>
        private static Form EditForm(Control[] controls)
        {
            Form form = new Form();
            Panel panel = new Panel();
            panel.Controls.AddRange(controls);
            form.Controls.Add(panel);
            form.Show();
            form.Activate();
            Application.DoEvents();
            return form;
        }

        [Fact]
        public void G10_FormUtility_FindsTheFocusedNestedControl()
        {
            TextBox text = new TextBox();
            Button button = new Button();
            using (Form form = EditForm(new Control[] { button, text }))
            {
                text.Focus();
                Application.DoEvents();
                // The focused text box sits inside the panel, so the search must go below the
                // form's direct children.
                Assert.Same(text, FormUtility.GetControlFocused(form));
                Assert.True(FormUtility.FocusOnEditableControl(form));
            }
        }

        [Theory]
        [InlineData(typeof(TextBox), true)]
        [InlineData(typeof(RichTextBox), false)]
        [InlineData(typeof(ComboBox), true)]
        [InlineData(typeof(CheckBox), true)]
        [InlineData(typeof(RadioButton), false)]
        [InlineData(typeof(Button), false)]
        [InlineData(null, false)]
        public void FocusOnEditableControl_ByFocusedControl(Type type, bool editable)
        {
            // A null type leaves only a Label, which cannot take focus, so nothing editable is
            // focused. RichTextBox, RadioButton and Button also count as not editable.
            Control focused = type == null ? null : (Control)Activator.CreateInstance(type);
            using (Form form = EditForm(focused == null ? new Control[] { new Label() } : new Control[] { new Label(), focused }))
            {
                if (focused != null)
                {
                    focused.Focus();
                    Application.DoEvents();
                    Assert.Same(focused, FormUtility.GetControlFocused(form));
                }
                Assert.Equal(editable, FormUtility.FocusOnEditableControl(form));
            }
        }
    }
}
