/*
 * Runs a two-step scan loop whose only state is the held pallet code. Typed entries (on Enter) and
 * scanner reads both go through HandleClick into Enter. Enter either takes a new pallet or rejects
 * the code. With a pallet held and a known location scanned, it sends the pallet and the encoded
 * location to the server and returns to the pallet step.
 */
using System.Drawing;
using System.Windows.Forms;
using DrateVex.Common;
using DrateVex.Model;

namespace DrateVex.PalletPut
{
    /// <summary>
    /// Stores pallets: scan (or type) a pallet, then the shelf location it goes to; the server is
    /// told and the form waits for the next pallet. Back or the L key closes.
    /// </summary>
    internal class FormEnterPallet : FormBase
    {
        private Label lblTitle;
        private Panel pnlEntry;
        private Label lblEntry;
        private TextBox tbEntry;
        private Label lblPallet;
        private Button btnBack;
        /// <summary>
        /// Null while waiting for a pallet; otherwise the pallet that is waiting for its location.
        /// </summary>
        private string _pallet;

        void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.pnlEntry = new Panel();
            this.lblEntry = new Label();
            this.tbEntry = new TextBox();
            this.lblPallet = new Label();
            this.btnBack = new Button();
            this.SuspendLayout();
            this.lblTitle.BackColor = Color.FromArgb(128, 192, 255);
            this.lblTitle.Dock = DockStyle.Top;
            this.lblTitle.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            this.lblTitle.Size = new Size(240, 20);
            this.lblTitle.Text = "STORE PALLET";
            this.lblEntry.Dock = DockStyle.Top;
            this.lblEntry.Font = new Font("Tahoma", 10F, FontStyle.Regular);
            this.lblEntry.Size = new Size(240, 20);
            this.tbEntry.Dock = DockStyle.Top;
            this.tbEntry.Font = new Font("Tahoma", 14F, FontStyle.Regular);
            this.tbEntry.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) HandleClick(null, () => Enter(tbEntry.Text.Trim())); };
            this.pnlEntry.BackColor = Color.FromArgb(255, 255, 192);
            this.pnlEntry.Dock = DockStyle.Top;
            this.pnlEntry.Size = new Size(240, 50);
            this.pnlEntry.Controls.Add(this.tbEntry);
            this.pnlEntry.Controls.Add(this.lblEntry);
            this.lblPallet.BackColor = Color.FromArgb(192, 255, 255);
            this.lblPallet.Dock = DockStyle.Top;
            this.lblPallet.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.lblPallet.Size = new Size(240, 40);
            this.btnBack.Dock = DockStyle.Bottom;
            this.btnBack.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.btnBack.Size = new Size(240, 36);
            this.btnBack.Text = "Back";
            this.btnBack.Click += (s, e) => Close();
            this.ClientSize = new Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.lblPallet);
            this.Controls.Add(this.pnlEntry);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.btnBack);
            this.FormBorderStyle = FormBorderStyle.None;
            this.WindowState = FormWindowState.Maximized;
            this.ResumeLayout(true);
        }

        internal FormEnterPallet()
        {
            InitializeComponent();
            BarcodeEnabled = true;
            // Starts in the pallet step with the "Scan Pallet:" prompt.
            SetPallet(null);
        }

        protected override void InitialiseScreenAfterLoading()
        {
            tbEntry.Focus();
        }

        internal void Execute()
        {
            ShowDialog();
        }

        private void SetPallet(string pallet)
        {
            _pallet = pallet;
            lblEntry.Text = pallet == null ? "Scan Pallet:" : "Scan Location:";
            lblPallet.Text = pallet == null ? "" : "Pallet: " + pallet;
            tbEntry.Text = "";
        }

        protected override void OnBarcode(string barcode, string symbology)
        {
            HandleClick(null, () => Enter(barcode));
        }

        /// <summary>
        /// A pallet code (re)starts the step; any other code must be a known location once a
        /// pallet is held.
        /// </summary>
        private void Enter(string code)
        {
            if (code == "")
                return;
            // This check comes before the held pallet is looked at, so scanning another pallet
            // while one is held replaces it.
            if (Pallet.IsPalletBarcode(code))
            {
                SetPallet(code);
                return;
            }
            if (_pallet == null)
            {
                FormMessage.Error("The scanned barcode isn't a pallet!");
                tbEntry.SelectAll();
                return;
            }
            var loc = LocationHelper.Decode(code);
            if (loc == null)
            {
                FormMessage.Error("The scanned barcode isn't a location!");
                tbEntry.SelectAll();
                return;
            }
            ProgressMessage = "Updating.\nPlease wait...";
            // The location is sent as "warehouse:location", for example "W1:A-01".
            DataComms.DataComms.Instance.PutPallet(new PalletStore { Pallet = _pallet, Location = loc.Encode() });
            ProgressMessage = "";
            FormMessage.Success("Pallet " + _pallet + "\nstored in " + loc.LocationCode, 3);
            // Clearing the pallet puts the form back on the pallet prompt for the next one.
            SetPallet(null);
        }

        protected override void OnLKey()
        {
            base.OnLKey();
            Close();
        }
    }
}
