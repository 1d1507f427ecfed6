/*
 * Shows text read-only in a full-screen dialog. The static Show helper creates, fills, shows and
 * disposes the form in one call.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DrateVex.Common
{
    /// <summary>
    /// Shows a read-only text, such as an order's notes, until OK or the L key closes it.
    /// </summary>
    internal class FormInfo : FormBase
    {
        private TextBox tbText;
        private Label lblTitle;
        private Button btnOk;

        void InitializeComponent()
        {
            this.tbText = new TextBox();
            this.lblTitle = new Label();
            this.btnOk = new Button();
            this.SuspendLayout();
            this.lblTitle.BackColor = Color.FromArgb(128, 192, 255);
            this.lblTitle.Dock = DockStyle.Top;
            this.lblTitle.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            this.lblTitle.Size = new Size(240, 20);
            this.lblTitle.Text = "INFO";
            this.tbText.Dock = DockStyle.Fill;
            this.tbText.Font = new Font("Tahoma", 10F, FontStyle.Regular);
            this.tbText.Multiline = true;
            this.tbText.ReadOnly = true;
            this.tbText.ScrollBars = ScrollBars.Vertical;
            this.btnOk.Dock = DockStyle.Bottom;
            this.btnOk.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.btnOk.Size = new Size(240, 36);
            this.btnOk.Text = "OK";
            this.btnOk.Click += (s, e) => Close();
            this.ClientSize = new Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.tbText);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lblTitle);
            this.FormBorderStyle = FormBorderStyle.None;
            this.WindowState = FormWindowState.Maximized;
            this.ResumeLayout(false);
        }

        internal FormInfo()
        {
            InitializeComponent();
        }

        protected override void OnLKey()
        {
            base.OnLKey();
            Close();
        }

        internal static void Show(string notes)
        {
            using (var f = new FormInfo())
            {
                // Null becomes empty. Because "\r\n" is replaced first, mixed endings such as
                // "a\r\nb\nc" become three lines, with no stray "\r" left behind.
                f.tbText.Text = (notes ?? "").Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
                f.ShowDialog();
            }
        }
    }
}
