/*
 * Typed codes reset BarcodeTranslation before searching and scanned codes do not. Both paths reach
 * Search through HandleClick. Search clears the last result, looks the code up through
 * StockAdjustHeader.FindItemByBarcode and passes the item, with its barcode details, to
 * StockAdjustHelper.Execute.
 */
using System.Drawing;
using System.Windows.Forms;
using DrateVex.Barcode;
using DrateVex.Common;
using DrateVex.Device;
using DrateVex.Model;

namespace DrateVex.StockAdjust
{
    /// <summary>
    /// Item search for a stock adjustment: a typed (Enter) or scanned code is looked up and a found
    /// item goes to StockAdjustHelper. The form closes when the adjustment succeeds, or on Back or
    /// the L key; otherwise it stays open for another scan.
    /// </summary>
    internal class FormSelectItem : FormBase
    {
        private Label lblTitle;
        private Panel pnlEntry;
        private Label lblEntry;
        private TextBox tbEntry;
        private Label lblResult;
        private Button btnBack;

        void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.pnlEntry = new Panel();
            this.lblEntry = new Label();
            this.tbEntry = new TextBox();
            this.lblResult = new Label();
            this.btnBack = new Button();
            this.SuspendLayout();
            this.lblTitle.BackColor = Color.FromArgb(128, 192, 255);
            this.lblTitle.Dock = DockStyle.Top;
            this.lblTitle.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            this.lblTitle.Size = new Size(240, 20);
            this.lblTitle.Text = "ADJUST STOCK";
            this.lblEntry.Dock = DockStyle.Top;
            this.lblEntry.Font = new Font("Tahoma", 10F, FontStyle.Regular);
            this.lblEntry.Size = new Size(240, 20);
            this.lblEntry.Text = "Enter/Scan Item Code or Barcode";
            this.tbEntry.Dock = DockStyle.Top;
            this.tbEntry.Font = new Font("Tahoma", 14F, FontStyle.Regular);
            this.tbEntry.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter && tbEntry.Text.Trim() != "")
                {
                    BarcodeTranslation.Reset();
                    HandleClick(null, () => Search(tbEntry.Text.Trim()));
                }
            };
            this.pnlEntry.BackColor = Color.FromArgb(255, 255, 192);
            this.pnlEntry.Dock = DockStyle.Top;
            this.pnlEntry.Size = new Size(240, 50);
            this.pnlEntry.Controls.Add(this.tbEntry);
            this.pnlEntry.Controls.Add(this.lblEntry);
            this.lblResult.BackColor = Color.FromArgb(192, 255, 255);
            this.lblResult.Dock = DockStyle.Top;
            this.lblResult.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.lblResult.Size = new Size(240, 60);
            this.btnBack.Dock = DockStyle.Bottom;
            this.btnBack.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.btnBack.Size = new Size(240, 36);
            this.btnBack.Text = "Back";
            this.btnBack.Click += (s, e) => Close();
            this.ClientSize = new Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.lblResult);
            this.Controls.Add(this.pnlEntry);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.btnBack);
            this.FormBorderStyle = FormBorderStyle.None;
            this.WindowState = FormWindowState.Maximized;
            this.ResumeLayout(true);
        }

        internal FormSelectItem()
        {
            InitializeComponent();
            BarcodeEnabled = true;
        }

        protected override void InitialiseScreenAfterLoading()
        {
            tbEntry.Focus();
        }

        protected override void OnBarcode(string barcode, string symbology)
        {
            HandleClick(null, () => Search(barcode));
        }

        private void Search(string code)
        {
            // An empty scan is ignored; typed input is already checked for blanks before it gets
            // here.
            if (code == "")
                return;
            // The previous result is cleared first so its message doesn't stay up during the new
            // search.
            lblResult.Text = "";
            ProgressMessage = "Searching...";
            IBarcodeInfo bi;
            // bi receives the matched barcode's details, which StockAdjustHelper.Execute gets
            // together with the item.
            ItemMaster item = new StockAdjustHeader().FindItemByBarcode(code, out bi);
            ProgressMessage = "";
            // A miss shows the searched code and beeps, and the form stays open.
            if (item == null)
            {
                lblResult.Text = "Item not found!\n" + code;
                Beeper.BeepBad();
                tbEntry.SelectAll();
                return;
            }
            if (StockAdjustHelper.Execute(item, bi))
                Close();
        }

        protected override void OnLKey()
        {
            base.OnLKey();
            Close();
        }
    }
}
