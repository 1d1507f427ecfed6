/*
 * Takes one source location for an item and hands it to the caller. The caller calls Input, which
 * fills the stock list and then blocks in ShowDialog until the form closes. Every way of entering
 * a location goes through HandleClick to Enter: Enter in the text box, OK, a tap on a list row, or
 * a scan. Enter raises OnItemEntered but does not close the form itself, so the handler decides
 * whether the location is accepted.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DrateVex.Common;
using DrateVex.Model;

namespace DrateVex.QuickTransfer
{
    /// <summary>
    /// Shows an item with its stock per location and takes the source location, typed, scanned or
    /// tapped in the list; OnItemEntered checks it and closes the form. Back or the L key cancels.
    /// </summary>
    internal class FormEnterSourceLocation : FormBase
    {
        /// <summary>
        /// The handler gets this form and the trimmed, non-blank location, so it can close the form
        /// on a location it accepts.
        /// </summary>
        internal event Action<FormBase, string> OnItemEntered;

        private Label lblTitle;
        private Label lblItem;
        private Panel pnlEntry;
        private Label lblEntry;
        private TextBox tbEntry;
        /// <summary>
        /// Each row's Tag holds the Inventory it shows, and tapping a row enters that inventory's
        /// encoded location.
        /// </summary>
        private CustomListView lvStock;
        private Panel pnlButtons;
        private Button btnOk;
        private Button btnBack;

        void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.lblItem = new Label();
            this.pnlEntry = new Panel();
            this.lblEntry = new Label();
            this.tbEntry = new TextBox();
            this.lvStock = new CustomListView();
            this.pnlButtons = new Panel();
            this.btnOk = new Button();
            this.btnBack = new Button();
            this.SuspendLayout();
            this.lblTitle.BackColor = Color.FromArgb(128, 192, 255);
            this.lblTitle.Dock = DockStyle.Top;
            this.lblTitle.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            this.lblTitle.Size = new Size(240, 20);
            this.lblItem.BackColor = Color.FromArgb(192, 255, 255);
            this.lblItem.Dock = DockStyle.Top;
            this.lblItem.Font = new Font("Tahoma", 10F, FontStyle.Bold);
            this.lblItem.Size = new Size(240, 34);
            this.lblEntry.Dock = DockStyle.Top;
            this.lblEntry.Font = new Font("Tahoma", 10F, FontStyle.Regular);
            this.lblEntry.Size = new Size(240, 20);
            this.lblEntry.Text = "Enter or scan location:";
            this.tbEntry.Dock = DockStyle.Top;
            this.tbEntry.Font = new Font("Tahoma", 14F, FontStyle.Regular);
            this.tbEntry.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) HandleClick(null, () => Enter(tbEntry.Text)); };
            this.pnlEntry.BackColor = Color.FromArgb(255, 255, 192);
            this.pnlEntry.Dock = DockStyle.Top;
            this.pnlEntry.Size = new Size(240, 50);
            this.pnlEntry.Controls.Add(this.tbEntry);
            this.pnlEntry.Controls.Add(this.lblEntry);
            this.lvStock.Dock = DockStyle.Fill;
            this.lvStock.RowHeight = 48;
            this.lvStock.Activation = ItemActivation.OneClick;
            this.lvStock.ItemActivate += (s, e) => HandleClick(s, () => Enter(((Inventory)lvStock.FocusedItem.Tag).GetLocation().Encode()));
            this.btnBack.Dock = DockStyle.Left;
            this.btnBack.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.btnBack.Size = new Size(120, 36);
            this.btnBack.Text = "Back";
            this.btnBack.Click += (s, e) => Close();
            this.btnOk.Dock = DockStyle.Fill;
            this.btnOk.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.btnOk.Text = "OK";
            this.btnOk.Click += (s, e) => HandleClick(s, () => Enter(tbEntry.Text));
            this.pnlButtons.Dock = DockStyle.Bottom;
            this.pnlButtons.Size = new Size(240, 36);
            this.pnlButtons.Controls.Add(this.btnOk);
            this.pnlButtons.Controls.Add(this.btnBack);
            this.ClientSize = new Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.lvStock);
            this.Controls.Add(this.pnlEntry);
            this.Controls.Add(this.lblItem);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.pnlButtons);
            this.FormBorderStyle = FormBorderStyle.None;
            this.WindowState = FormWindowState.Maximized;
            this.ResumeLayout(true);
        }

        internal FormEnterSourceLocation()
        {
            InitializeComponent();
            BarcodeEnabled = true;
        }

        protected override void InitialiseScreenAfterLoading()
        {
            tbEntry.Focus();
        }

        /// <summary>
        /// Rows keep the order of the already sorted stock, and they are added to whatever the list
        /// holds. ShowDialog blocks, so Input returns only after the form closes.
        /// </summary>
        internal void Input(string title, string itemText, IOrderedEnumerable<Inventory> stock)
        {
            lblTitle.Text = title;
            lblItem.Text = itemText;
            lvStock.BeginUpdate();
            foreach (var inv in stock)
                lvStock.Items.Add(new ListViewItem(inv.LocationCode) { Tag = inv });
            lvStock.EndUpdate();
            ShowDialog();
        }

        protected override void OnBarcode(string barcode, string symbology)
        {
            HandleClick(null, () => Enter(barcode));
        }

        /// <summary>
        /// For example, " A01 " is entered as "A01", while blank or whitespace-only text returns
        /// without raising the event. Selecting the echoed text lets the next keystroke or scan
        /// replace it.
        /// </summary>
        private void Enter(string location)
        {
            location = location.Trim();
            if (location == "")
                return;
            tbEntry.Text = location;
            tbEntry.SelectAll();
            OnItemEntered(this, location);
        }

        protected override void OnLKey()
        {
            // The base handling runs first, then the form closes without entering a location.
            base.OnLKey();
            Close();
        }
    }
}
