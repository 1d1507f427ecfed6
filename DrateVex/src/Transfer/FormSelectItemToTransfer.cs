/*
 * Looks up an item by a typed or scanned code and passes it on only if it has stock somewhere.
 * Typed text is trimmed and goes to Search only when Enter is pressed and the text is not blank.
 * BarcodeTranslation.Reset is called first in that case. Scans go to Search untrimmed. Both paths
 * run through HandleClick. A miss or an item without stock leaves the form showing the reason and
 * the code selected. A hit clears the box and raises OnItemScanned.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DrateVex.Barcode;
using DrateVex.Common;
using DrateVex.Device;
using DrateVex.Model;

namespace DrateVex.QuickTransfer
{
    /// <summary>
    /// Item search for a quick transfer: a typed (Enter) or scanned code downloads the item with its
    /// stock in every location, and a found item with stock is handed to OnItemScanned. The form
    /// stays open for the next item until Back or the L key.
    /// </summary>
    internal class FormSelectItemToTransfer : FormBase
    {
        /// <summary>
        /// Raised only for items with at least one inventory row of positive quantity.
        /// </summary>
        internal event Action<ItemMaster> OnItemScanned;

        private Label lblTitle;
        private Panel pnlEntry;
        private Label lblEntry;
        private TextBox tbEntry;
        /// <summary>
        /// Shows why the last search failed, and it is cleared at the start of every search.
        /// </summary>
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
            this.lblTitle.Text = "QUICK TRANSFER";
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

        internal FormSelectItemToTransfer()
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
            // The symbology is ignored, and the barcode text is searched as received.
            HandleClick(null, () => Search(barcode));
        }

        private void Search(string code)
        {
            if (code == "")
                return;
            lblResult.Text = "";
            ProgressMessage = "Searching...";
            // The download must come before Find, because Find reads only what is in
            // TransferDbStore.
            DataComms.DataComms.Instance.GetData(DbStores.DataStore.TransferDbStore, code);
            ItemMaster item = ItemMaster.Find(DbStores.DataStore.TransferDbStore, code, out _);
            ProgressMessage = "";
            // A miss shows the searched code and beeps, and the form stays open.
            if (item == null)
            {
                lblResult.Text = "Item not found!\n" + code;
                Beeper.BeepBad();
                tbEntry.SelectAll();
                return;
            }
            // An item with no inventory rows, or only rows of zero or less (for example quantities
            // 0 and -2), counts as having no stock.
            if (!item.ItemInventory.Any(t => t.InventoryQty > 0))
            {
                lblResult.Text = "No stock for item\n" + item.ItemCode;
                Beeper.BeepBad();
                tbEntry.SelectAll();
                return;
            }
            // Clearing the box on success means the next typed code starts from an empty box.
            tbEntry.Text = "";
            OnItemScanned(item);
        }

        protected override void OnLKey()
        {
            base.OnLKey();
            Close();
        }
    }
}
