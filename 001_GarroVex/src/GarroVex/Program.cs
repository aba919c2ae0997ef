/*
 * The editor's start: a window whose client area is the panel the editor device renders into. The
 * device runs until the window is closed.
 */
using System;
using System.Windows.Forms;
using EditorCommon.Graphics;

namespace GarroVex
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Form form = new Form();
            form.Text = "GarroVex";
            form.ClientSize = new System.Drawing.Size(1280, 720);

            Panel viewport = new Panel();
            viewport.Dock = DockStyle.Fill;
            form.Controls.Add(viewport);

            EditorDevice device = new EditorDevice(viewport);
            form.FormClosed += delegate { device.Exit(); };

            form.Show();
            device.Run();
        }
    }
}
