/*
 * Shows a fixed-size, always-on-top tool window, centred on screen and kept out of the taskbar.
 * Its single label fills the client area with 8 pixels of padding and displays the text given to
 * ShowMessage.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Log
{
    /// <summary>
    /// A small window that pops up with an entry's text.
    /// </summary>
    public class AlertWindow : Form
    {
        private Label labelMessage;

        public AlertWindow()
        {
            this.labelMessage = new Label();
            this.labelMessage.Dock = DockStyle.Fill;
            this.labelMessage.Padding = new Padding(8);
            this.ClientSize = new Size(320, 160);
            this.Controls.Add(this.labelMessage);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.Text = "SyveVik";
        }

        /// <summary>
        /// Replaces the label text and shows the window without blocking; calling it while the
        /// window is visible just updates the text.
        /// </summary>
        public void ShowMessage(string strMessage)
        {
            this.labelMessage.Text = strMessage;
            this.Show();
        }
    }
}
