/*
 * A modal rename dialog that is kept alive and reused. Start loads the old name and blocks in
 * ShowDialog; each button records the choice in OK and hides the form, which ends ShowDialog, and
 * the caller then reads OK and NewName.
 */
using System;
using System.Windows.Forms;

namespace GarroVex
{
    public partial class RenameForm : Form
    {
        public bool OK = false;

        public RenameForm(bool topMost)
        {
            InitializeComponent();
            TopMost = topMost;
        }

        private void RenameForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The user's close is turned into hiding so the same instance can be shown again;
            // closing from the title bar leaves OK false. Other closes, such as the application's
            // exit, go on.
            if (e.CloseReason != CloseReason.UserClosing)
                return;
            e.Cancel = true;
            this.Hide();
        }

        public void Start(string oldName)
        {
            textName.Text = oldName;
            OK = false;
            ShowDialog();
        }

        public string NewName
        {
            get { return textName.Text; }
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            OK = true;
            this.Hide();
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            OK = false;
            this.Hide();
        }
    }
}
