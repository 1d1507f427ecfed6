/*
 * Edits the server URL held by the DataComms singleton. The constructor loads the current value
 * into the box, and Save, reached through HandleClick from OK or Enter, writes the trimmed text
 * back and closes.
 */
using System.Drawing;
using System.Windows.Forms;
using DrateVex.Common;

namespace DrateVex.Config
{
    /// <summary>
    /// Shows the server URL; OK saves a new one, Back or the L key closes without saving.
    /// </summary>
    internal class FormSetup : FormBase
    {
        private Label lblTitle;
        private Label lblUrl;
        private TextBox tbUrl;
        private Panel pnlButtons;
        private Button btnOk;
        private Button btnBack;

        void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.lblUrl = new Label();
            this.tbUrl = new TextBox();
            this.pnlButtons = new Panel();
            this.btnOk = new Button();
            this.btnBack = new Button();
            this.SuspendLayout();
            this.lblTitle.BackColor = Color.FromArgb(128, 192, 255);
            this.lblTitle.Dock = DockStyle.Top;
            this.lblTitle.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            this.lblTitle.Size = new Size(240, 20);
            this.lblTitle.Text = "SETUP";
            this.lblUrl.Dock = DockStyle.Top;
            this.lblUrl.Font = new Font("Tahoma", 10F, FontStyle.Bold);
            this.lblUrl.Size = new Size(240, 20);
            this.lblUrl.Text = "Server URL:";
            this.tbUrl.Dock = DockStyle.Top;
            this.tbUrl.Font = new Font("Tahoma", 10F, FontStyle.Regular);
            this.tbUrl.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) HandleClick(null, Save); };
            this.btnBack.Dock = DockStyle.Left;
            this.btnBack.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.btnBack.Size = new Size(120, 36);
            this.btnBack.Text = "Back";
            this.btnBack.Click += (s, e) => Close();
            this.btnOk.Dock = DockStyle.Fill;
            this.btnOk.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.btnOk.Text = "OK";
            this.btnOk.Click += (s, e) => HandleClick(s, Save);
            this.pnlButtons.Dock = DockStyle.Bottom;
            this.pnlButtons.Size = new Size(240, 36);
            this.pnlButtons.Controls.Add(this.btnOk);
            this.pnlButtons.Controls.Add(this.btnBack);
            this.ClientSize = new Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.tbUrl);
            this.Controls.Add(this.lblUrl);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.pnlButtons);
            this.FormBorderStyle = FormBorderStyle.None;
            this.WindowState = FormWindowState.Maximized;
            this.ResumeLayout(true);
        }

        internal FormSetup()
        {
            InitializeComponent();
            tbUrl.Text = DataComms.DataComms.Instance.Url;
        }

        protected override void InitialiseScreenAfterLoading()
        {
            tbUrl.Focus();
        }

        private void Save()
        {
            string url = tbUrl.Text.Trim();
            // Blank or all-space input is ignored and the form stays open, so the stored URL is
            // never set to empty.
            if (url == "")
                return;
            DataComms.DataComms.Instance.Url = url;
            Close();
        }

        protected override void OnLKey()
        {
            base.OnLKey();
            Close();
        }
    }
}
