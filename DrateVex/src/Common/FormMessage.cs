/*
 * Shows a modal, colour-coded message dialog with a beep and reports the user's choice. Each
 * static helper builds a fresh FormMessage and calls Message, which picks the title, buttons,
 * colour and sound for the message type, arms an optional auto-close timer and blocks in
 * ShowDialog; the helper then disposes the form. Buttons, hardware keys, form keys and the timer
 * all end by setting DialogResult and closing. Only the Yes path sets DialogResult.Yes, so every
 * other exit reads as cancel or no.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DrateVex.Device;

namespace DrateVex.Common {
    internal partial class FormMessage : FormBase {
        internal enum Msg {
            YesNo = 0,
            Success,
            Error,
            Info,
        }

        internal FormMessage() {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the form for msgType and blocks until the dialog closes; callers read DialogResult
        /// afterwards. A msgType outside the four cases keeps the designer defaults: title ERROR
        /// with Yes and No buttons.
        /// </summary>
        internal void Message(string msg, Msg msgType, int timeout) {
            this.lblMessage2.Text = msg;

            switch (msgType) {
                case Msg.Error:
                    this.lblTitle.Text = "ERROR";
                    this.btn2.Text = "OK";
                    this.btn2.Visible = true;
                    this.btn1.Visible = false;
                    // With btn1 hidden, filling the panel makes the single OK button span the
                    // whole bottom strip.
                    this.btn2.Dock = DockStyle.Fill; // center button
                    
                    UpdateColors(Color.Red);
                    Beeper.BeepBad();
                    break;
                case Msg.Info:
                    this.lblTitle.Text = "INFO";
                    // Info text drops from the designer's 15 point to 12, keeping the font name
                    // and style.
                    this.lblMessage2.Font = new Font(this.lblMessage2.Font.Name, 12, this.lblMessage2.Font.Style);
                    this.btn2.Text = "OK";
                    this.btn2.Visible = true;
                    this.btn1.Visible = false;
                    this.btn2.Dock = DockStyle.Fill; // center button

                    UpdateColors(Color.Yellow);
                    Beeper.Beep(2500, 300);
                    break;
                case Msg.Success:
                    this.lblTitle.Text = "SUCCESS";
                    this.btn2.Text = "OK";
                    this.btn2.Visible = true;
                    this.btn2.Dock = DockStyle.Fill; // center button
                    this.btn1.Visible = false;

                    UpdateColors(Color.LimeGreen);
                    Beeper.BeepGood();
                    break;
                // Keeps the designer docking, with No on the left and Yes on the right.
                case Msg.YesNo:
                    this.lblTitle.Text = "QUESTION?";
                    UpdateColors(Color.Yellow);
                    this.btn1.Text = "YES";
                    this.btn1.Visible = true;
                    this.btn2.Text = "NO";
                    this.btn2.Visible = true;
                    Beeper.BeepGood();
                    break;
            }

            // setup the timeout
            if (timeout > 0) {
                // timeout is in seconds and Interval in milliseconds, so 5 gives 5000; zero or
                // negative means no auto-close.
                this.timer1.Interval = timeout * 1000;
                this.timer1.Enabled = true;
            }

            // Blocks here until a button, key or the timer calls Close.
            this.ShowDialog();
        }

        internal static void Info(string msg) {
            Info(msg, 0);
        }

        internal static void Info(string msg, int timeout) {
            if (string.IsNullOrEmpty(msg)) { return; }

            using (FormMessage Dlg = new FormMessage())
                Dlg.Message(msg , FormMessage.Msg.Info, timeout);
        }

        internal static void Error(string msg) {
            Error(msg, 0);
        }

        internal static void Error(string msg, int timeout) {
            if (string.IsNullOrEmpty(msg)) { return; }

            using (FormMessage Dlg = new FormMessage())
                Dlg.Message(msg, FormMessage.Msg.Error, timeout);
        }


        internal static void Success(string msg) {
            Success(msg, 0);
        }

        internal static void Success(string msg, int timeout) {
            if (string.IsNullOrEmpty(msg)) { return; }

            using (FormMessage Dlg = new FormMessage())
                Dlg.Message(msg, FormMessage.Msg.Success, timeout);
        }

        internal static bool YesNo(string msg) {
            return YesNo(msg, 0);
        }

        internal static bool YesNo(string msg, int timeout) {
            // Null or empty text returns false without showing anything, the same answer as No or
            // a timeout.
            if (string.IsNullOrEmpty(msg)) { return false; }

            using (FormMessage Dlg = new FormMessage()) {
                Dlg.Message(msg, FormMessage.Msg.YesNo, timeout);

                // Read before the using block disposes the form.
                return Dlg.DialogResult == DialogResult.Yes;
            }
        }

        private void UpdateColors(Color cl) {
            this.BackColor = cl;
            this.panel2.BackColor = cl;
        }

        private void Yes() {
            this.DialogResult = DialogResult.Yes;
            this.Close();
        }

        private void Cancel() {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void btn1_Click(object sender, EventArgs e) {
            this.HandleClick(sender, Yes);
        }

        private void btn2_Click(object sender, EventArgs e) {
            this.HandleClick(sender, Cancel);
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            base.OnKeyDown(e);

            // KeyPreview is on, so these keys reach the form even when a button has focus.
            switch (e.KeyCode) {
                case Keys.Back:
                case Keys.Escape:
                case Keys.Menu:
                    this.DialogResult = DialogResult.Cancel;
                    this.Close();
                    break;
            }
        }

        private void timer1_Tick(object sender, EventArgs e) {
            // An expired timeout counts as cancel, so YesNo returns false.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
            base.OnClosing(e);

            // Stopping the timer keeps a pending tick from firing after the dialog has closed
            // another way.
            this.timer1.Enabled = false;
        }

        protected override void OnLKey() {
            base.OnLKey();
            this.Close();
            // After closing, this runs the No/OK button handler, which takes the cancel path.
            btn2_Click(null, EventArgs.Empty);
        }

        protected override void OnRKey() {
            base.OnRKey();
            // The right key acts like pressing btn1, the Yes path.
            btn1_Click(null, EventArgs.Empty);
        }
    }
}
