/*
 * A full-screen, borderless about page. The constructor builds its text once from program details,
 * the device serial number, and the server address and current user held by the shared DataComms
 * instance.
 */
using System.Drawing;
using System.Windows.Forms;
using DrateVex.Config;
using DrateVex.Device;

namespace DrateVex.Common
{
    /// <summary>
    /// Shows the program, device, server and user details until OK or the L key closes it.
    /// </summary>
    internal class FormAbout : FormBase
    {
        private Label lblTitle;
        private Label lblInfo;
        private Button btnOk;

        void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.lblInfo = new Label();
            this.btnOk = new Button();
            this.SuspendLayout();
            this.lblTitle.BackColor = Color.FromArgb(128, 192, 255);
            this.lblTitle.Dock = DockStyle.Top;
            this.lblTitle.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            this.lblTitle.Size = new Size(240, 20);
            this.lblTitle.Text = "ABOUT";
            this.lblInfo.Dock = DockStyle.Fill;
            this.lblInfo.Font = new Font("Tahoma", 10F, FontStyle.Regular);
            this.btnOk.Dock = DockStyle.Bottom;
            this.btnOk.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.btnOk.Size = new Size(240, 36);
            this.btnOk.Text = "OK";
            this.btnOk.Click += (s, e) => Close();
            this.ClientSize = new Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lblTitle);
            this.FormBorderStyle = FormBorderStyle.None;
            this.WindowState = FormWindowState.Maximized;
            this.ResumeLayout(true);
        }

        internal FormAbout()
        {
            InitializeComponent();
            var p = new ProgramInfo();
            lblInfo.Text = p.Name + "\nVersion: " + p.Version + "\n" + p.Copyright + "\n" + p.Company
                + "\nUpdated: " + p.Updated
                + "\n\nDevice S/N:\n" + DeviceInfo.SerialNumber
                + "\nServer:\n" + DataComms.DataComms.Instance.Url
                + "\nUser: " + DataComms.DataComms.Instance.CurrentUser;
        }

        protected override void OnLKey()
        {
            // The base L-key handling runs first and then the form closes, the same as pressing
            // OK.
            base.OnLKey();
            Close();
        }
    }
}
