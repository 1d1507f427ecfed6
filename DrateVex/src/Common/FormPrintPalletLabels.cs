/*
 * Asks for a label quantity and has the server create that many pallet labels. Print is reached
 * through HandleClick from the Print button or from Enter in a non-empty quantity box. It
 * validates the number, shows a progress message while the blocking server call runs, then
 * confirms and closes. Back and the L key close without calling the server.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DrateVex.Common
{
    /// <summary>
    /// Asks how many pallet labels to print and has the server create them; Back or the L key
    /// closes without printing.
    /// </summary>
    internal class FormPrintPalletLabels : FormBase
    {
        private Label lblTitle;
        private Label lblQty;
        private TextBox tbQty;
        private Panel pnlButtons;
        private Button btnPrint;
        private Button btnBack;

        /// <summary>
        /// Enter is ignored while the box is empty, so it never shows the range error; the Print
        /// button has no such check and leaves the rejection to Print.
        /// </summary>
        void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.lblQty = new Label();
            this.tbQty = new TextBox();
            this.pnlButtons = new Panel();
            this.btnPrint = new Button();
            this.btnBack = new Button();
            this.SuspendLayout();
            this.lblTitle.BackColor = Color.FromArgb(128, 192, 255);
            this.lblTitle.Dock = DockStyle.Top;
            this.lblTitle.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            this.lblTitle.Size = new Size(240, 20);
            this.lblTitle.Text = "Print Pallet Labels";
            this.lblQty.Dock = DockStyle.Top;
            this.lblQty.Font = new Font("Tahoma", 10F, FontStyle.Bold);
            this.lblQty.Size = new Size(240, 20);
            this.lblQty.Text = "Enter Qty:";
            this.tbQty.Dock = DockStyle.Top;
            this.tbQty.Font = new Font("Tahoma", 14F, FontStyle.Regular);
            this.tbQty.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter && tbQty.Text != "") HandleClick(null, Print); };
            this.btnBack.Dock = DockStyle.Left;
            this.btnBack.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.btnBack.Size = new Size(120, 36);
            this.btnBack.Text = "Back";
            this.btnBack.Click += (s, e) => Close();
            this.btnPrint.Dock = DockStyle.Fill;
            this.btnPrint.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.btnPrint.Text = "Print";
            this.btnPrint.Click += (s, e) => HandleClick(s, Print);
            this.pnlButtons.Dock = DockStyle.Bottom;
            this.pnlButtons.Size = new Size(240, 36);
            this.pnlButtons.Controls.Add(this.btnPrint);
            this.pnlButtons.Controls.Add(this.btnBack);
            this.ClientSize = new Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.tbQty);
            this.Controls.Add(this.lblQty);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.pnlButtons);
            this.FormBorderStyle = FormBorderStyle.None;
            this.WindowState = FormWindowState.Maximized;
            this.ResumeLayout(true);
        }

        internal FormPrintPalletLabels()
        {
            InitializeComponent();
        }

        protected override void InitialiseScreenAfterLoading()
        {
            tbQty.Focus();
        }

        internal void Execute()
        {
            ShowDialog();
        }

        private void Print()
        {
            // Example: " 12 " trims and parses to 12 and is sent; "0", "101", "1.5" and "" all
            // fail and show the error.
            int qty;
            // The same rule as carton labels: a whole number from 1 to 100.
            if (!int.TryParse(tbQty.Text.Trim(), out qty) || qty <= 0 || qty > 100)
            {
                FormMessage.Error("Invalid number entered! Number can be between 1-100");
                // Selecting the bad text lets the next keystroke or scan replace it outright.
                tbQty.SelectAll();
                return;
            }
            ProgressMessage = "Creating Labels\n\rPlease wait...";
            // Pumps pending messages so the progress text paints before the call blocks the UI
            // thread.
            Application.DoEvents();
            DataComms.DataComms.Instance.CreatePalletLabels(qty);
            ProgressMessage = "";
            FormMessage.Success("Labels created!", 1);
            Close();
        }

        protected override void OnLKey()
        {
            base.OnLKey();
            Close();
        }
    }
}
