/*
 * Focus checks for forms, used to tell whether the focused control is one the user edits.
 */
using System.Windows.Forms;

#pragma warning disable 1591


namespace EditorCommon
{
    public class FormUtility
    {
        /// <summary>
        /// Depth-first search of the child controls, not the root itself; returns the first one
        /// that has focus, or null.
        /// </summary>
        public static Control GetControlFocused(Control control)
        {
            foreach (Control c in control.Controls)
            {
                if (c.Focused)
                {
                    return c;
                }
                else
                {
                    Control c2 = GetControlFocused(c);
                    if (c2 != null)
                    {
                        return c2;
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// True only when the focused control is a TextBox, ComboBox or CheckBox or derives from
        /// one; no focus gives false.
        /// </summary>
        public static bool FocusOnEditableControl(System.Windows.Forms.Form form)
        {
            Control c = FormUtility.GetControlFocused(form);

            if (c != null)
            {
                if (c is System.Windows.Forms.TextBox)
                {
                    return true;
                }
                else if (c is System.Windows.Forms.ComboBox)
                {
                    return true;
                }
                else if (c is System.Windows.Forms.CheckBox)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
