/*
 * Collects a volume and a weight for one order in a full-screen dialog and sends them through the
 * shared DataComms instance. Execute stores the order and blocks in ShowDialog. Enter in the
 * volume box moves focus to weight. Enter in the weight box, or OK, runs Send through HandleClick.
 */
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DrateVex.Model;

namespace DrateVex.Common
{
    /// <summary>
    /// Asks for a picked order's volume and weight and sends them to the server; Back or the L key
    /// skips.
    /// </summary>
    internal class FormEnterVolume : FormBase
    {
        private Label lblTitle;
        private Label lblOrder;
        private Label lblVolume;
        private TextBox tbVolume;
        private Label lblWeight;
        private TextBox tbWeight;
        private Panel pnlButtons;
        private Button btnOk;
        private Button btnBack;
        private IPickableOrder _order;

        void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.lblOrder = new Label();
            this.lblVolume = new Label();
            this.tbVolume = new TextBox();
            this.lblWeight = new Label();
            this.tbWeight = new TextBox();
            this.pnlButtons = new Panel();
            this.btnOk = new Button();
            this.btnBack = new Button();
            this.SuspendLayout();
            this.lblTitle.BackColor = Color.FromArgb(128, 192, 255);
            this.lblTitle.Dock = DockStyle.Top;
            this.lblTitle.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            this.lblTitle.Size = new Size(240, 20);
            this.lblTitle.Text = "VOLUME / WEIGHT";
            this.lblOrder.Dock = DockStyle.Top;
            this.lblOrder.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.lblOrder.Size = new Size(240, 40);
            this.lblVolume.Dock = DockStyle.Top;
            this.lblVolume.Font = new Font("Tahoma", 10F, FontStyle.Bold);
            this.lblVolume.Size = new Size(240, 20);
            this.lblVolume.Text = "Volume:";
            this.tbVolume.Dock = DockStyle.Top;
            this.tbVolume.Font = new Font("Tahoma", 14F, FontStyle.Regular);
            this.tbVolume.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) tbWeight.Focus(); };
            this.lblWeight.Dock = DockStyle.Top;
            this.lblWeight.Font = new Font("Tahoma", 10F, FontStyle.Bold);
            this.lblWeight.Size = new Size(240, 20);
            this.lblWeight.Text = "Weight:";
            this.tbWeight.Dock = DockStyle.Top;
            this.tbWeight.Font = new Font("Tahoma", 14F, FontStyle.Regular);
            this.tbWeight.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) HandleClick(null, Send); };
            this.btnBack.Dock = DockStyle.Left;
            this.btnBack.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.btnBack.Size = new Size(120, 36);
            this.btnBack.Text = "Back";
            this.btnBack.Click += (s, e) => Close();
            this.btnOk.Dock = DockStyle.Fill;
            this.btnOk.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.btnOk.Text = "OK";
            this.btnOk.Click += (s, e) => HandleClick(s, Send);
            this.pnlButtons.Dock = DockStyle.Bottom;
            this.pnlButtons.Size = new Size(240, 36);
            this.pnlButtons.Controls.Add(this.btnOk);
            this.pnlButtons.Controls.Add(this.btnBack);
            this.ClientSize = new Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.tbWeight);
            this.Controls.Add(this.lblWeight);
            this.Controls.Add(this.tbVolume);
            this.Controls.Add(this.lblVolume);
            this.Controls.Add(this.lblOrder);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.pnlButtons);
            this.FormBorderStyle = FormBorderStyle.None;
            this.WindowState = FormWindowState.Maximized;
            this.ResumeLayout(true);
        }

        internal FormEnterVolume()
        {
            InitializeComponent();
        }

        protected override void InitialiseScreenAfterLoading()
        {
            tbVolume.Focus();
        }

        internal void Execute(IPickableOrder order)
        {
            _order = order;
            lblOrder.Text = "Order: " + order.GetOrderNumber();
            ShowDialog();
        }

        private void Send()
        {
            double volume, weight;
            // Both values must parse as doubles in the current culture and be zero or more. For
            // example, volume "2.5" with weight "-1" shows the error and leaves the form open for
            // correction.
            if (!double.TryParse(tbVolume.Text.Trim(), out volume) || volume < 0
                || !double.TryParse(tbWeight.Text.Trim(), out weight) || weight < 0)
            {
                FormMessage.Error("Invalid number entered!");
                return;
            }
            ProgressMessage = "Updating.\nPlease wait...";
            // The numbers go out as invariant-culture text, so 2.5 is always sent as "2.5"
            // whatever the device's decimal separator is.
            DataComms.DataComms.Instance.UpdateOrderVolumetricInfo(new VolumeInfo
            {
                OrderNo = _order.GetOrderNumber(),
                Volume = volume.ToString(CultureInfo.InvariantCulture),
                Weight = weight.ToString(CultureInfo.InvariantCulture)
            });
            ProgressMessage = "";
            FormMessage.Success("Volume and weight\nupdated!", 1);
            Close();
        }

        protected override void OnLKey()
        {
            base.OnLKey();
            Close();
        }
    }
}
