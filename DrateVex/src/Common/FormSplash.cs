/*
 * Full-screen splash form that paints the splash image with the version text, waits two seconds,
 * raises OnStartApplication once and then closes itself.
 */
using System;
using System.Windows.Forms;
using DrateVex.Config;
using DrateVex.Properties;

namespace DrateVex.Common
{
    internal partial class FormSplash : Form
    {
        public EventHandler OnStartApplication;
        readonly Timer _timer = new Timer();

        internal FormSplash()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Width = Screen.PrimaryScreen.Bounds.Width;
            Height = Screen.PrimaryScreen.Bounds.Height;
            
            // OnTimer disables the timer first, so the 2000 ms tick starts the application only
            // once.
            _timer.Interval = 2000;
            _timer.Enabled = true;
            _timer.Tick += OnTimer;
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // draw Splash Screen
            e.Graphics.DrawImage(Resources.splash2, 0, 0);
            using (var brush = new System.Drawing.SolidBrush(ForeColor))
                e.Graphics.DrawString("V " + new ProgramInfo().Version, Font, brush, 0, 0);
        }

        private void OnTimer(object sender,EventArgs e)
        {
            _timer.Enabled = false;
            // Any exception from the start callback is swallowed, so the splash still closes.
            try
            {
                if (OnStartApplication != null)
                    OnStartApplication(this, EventArgs.Empty);

            }
            catch
            {
            }
            Close();
        }
    }
}
