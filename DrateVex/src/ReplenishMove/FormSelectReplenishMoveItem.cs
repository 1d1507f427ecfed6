/*
 * Full-screen item search for a replenishment move. An item code or barcode, typed and confirmed
 * with Enter or scanned, is looked up through a new ReplenishMoveHeader, and a found item is
 * handed to ReplenishMoveHelper. The form closes when that helper reports success or when the left
 * key is pressed; otherwise it stays open for another scan.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using DrateVex.Barcode;
using DrateVex.Common;
using DrateVex.DataComms;
using DrateVex.Device;
using DrateVex.Model;

namespace DrateVex.ReplenishMove
{
    class FormSelectReplenishMoveItem : FormBase
    {
        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private GTextBox tbEntry;
        private Panel panel2;
        private Label label2;
        private Panel panel1;
        private Label lblSearchResultMessage;
        private OpenNETCF.Windows.Forms.ButtonEx button1;

        /// <summary>
        /// Replaced on every search, so no state carries over between scans.
        /// </summary>
        private ReplenishMoveHeader _rrh;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Docked controls are laid out starting from the last one added, so panel1 takes the
        /// bottom and label2, panel2 and lblSearchResultMessage stack downward in that order;
        /// changing the order of the Controls.Add calls changes the layout.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSelectReplenishMoveItem));
            this.label1 = new Label();
            this.tbEntry = new GTextBox();
            this.panel2 = new Panel();
            this.label2 = new Label();
            this.panel1 = new Panel();
            this.button1 = new OpenNETCF.Windows.Forms.ButtonEx();
            this.lblSearchResultMessage = new Label();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Dock = DockStyle.Top;
            this.label1.Font = new Font("Tahoma", 11F, FontStyle.Regular);
            this.label1.Location = new Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(640, 23);
            this.label1.Text = "Enter/Scan Item Code or Barcode";
            // 
            // tbEntry
            // 
            this.tbEntry.Dock = DockStyle.Top;
            this.tbEntry.Font = new Font("Tahoma", 14F, FontStyle.Regular);
            this.tbEntry.Location = new Point(0, 23);
            this.tbEntry.Name = "tbEntry";
            this.tbEntry.Size = new Size(640, 26);
            this.tbEntry.TabIndex = 0;
            this.tbEntry.KeyDown += new KeyEventHandler(this.tbEntry_KeyDown);
            // 
            // panel2
            // 
            this.panel2.BackColor = Color.FromArgb(255, 255, 192);
            this.panel2.Controls.Add(this.tbEntry);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Dock = DockStyle.Top;
            this.panel2.Location = new Point(0, 20);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(640, 52);
            // 
            // label2
            // 
            this.label2.BackColor = Color.FromArgb(128, 192, 255);
            this.label2.Dock = DockStyle.Top;
            this.label2.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            this.label2.Location = new Point(0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new Size(640, 20);
            this.label2.Text = "SELECT ITEM";
            this.label2.TextAlign = ContentAlignment.TopCenter;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.button1);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Location = new Point(0, 430);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(640, 50);
            // 
            // button1
            // 
            this.button1.AutoSize = false;
            this.button1.BackColor = Color.White;
            this.button1.BorderColor = Color.Black;
            this.button1.BorderStyle = BorderStyle.FixedSingle;
            this.button1.DialogResult = DialogResult.Cancel;
            this.button1.Font = new Font("Tahoma", 9F, FontStyle.Regular);
            this.button1.Image = ((System.Drawing.Image)(resources.GetObject("button1.Image")));
            this.button1.Location = new Point(0, 1);
            this.button1.Name = "button1";
            this.button1.Size = new Size(60, 48);
            this.button1.TabIndex = 9;
            this.button1.TransparentImage = false;
            // 
            // lblSearchResultMessage
            // 
            this.lblSearchResultMessage.BackColor = Color.FromArgb(192, 255, 255);
            this.lblSearchResultMessage.Dock = DockStyle.Top;
            this.lblSearchResultMessage.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.lblSearchResultMessage.Location = new Point(0, 72);
            this.lblSearchResultMessage.Name = "lblSearchResultMessage";
            this.lblSearchResultMessage.Size = new Size(640, 61);
            // 
            // frmSelectItem
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new Size(640, 480);
            this.ControlBox = false;
            this.Controls.Add(this.lblSearchResultMessage);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "frmSelectItem";
            this.Text = "frmSelectItem";
            this.WindowState = FormWindowState.Maximized;
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        internal FormSelectReplenishMoveItem()
        {
            InitializeComponent();
            BarcodeEnabled = true;
        }

        private void tbEntry_KeyDown(object sender, KeyEventArgs e)
        {
            // Blank or whitespace-only entries are ignored.
            if (e.KeyValue == (int)Keys.Enter && tbEntry.Text.Trim() != "")
            {
                BarcodeTranslation.Reset();
                OnBarcode(tbEntry.Text.Trim());
            }
        }

        /// <summary>
        /// Scanner input goes through the same lookup as typed input; the symbology is not used.
        /// </summary>
        protected override void OnBarcode(string barcode, string symbology)
        {
            OnBarcode(barcode);
        }

        private void OnBarcode(string barcode)
        {
            // Typed entries are trimmed and checked for blank text before they get here, but
            // scanned input arrives untrimmed, so this check only catches an exactly empty string.
            if (barcode == "")
                return;
            try
            {
                Common.PTimer t = new Common.PTimer(this, "OnBarcode");
                ProgressMessage = "Searching...";
                lblSearchResultMessage.Text = "";
                t.Take(1);
                // A fresh header per lookup means a failed or abandoned search leaves nothing
                // behind for the next one.
                _rrh = new ReplenishMoveHeader();
                t.Take(2);
                IBarcodeInfo barcodeInfo;
                // The out parameter carries the barcode details along with the item, and both are
                // passed to ReplenishMoveHelper, so a match found by item code or by barcode goes
                // down the same path.
                ItemMaster item = _rrh.FindItemByBarcode(barcode, out barcodeInfo);
                // A miss shows the searched text and beeps but leaves the form open.
                if (item == null)
                {
                    ProgressMessage = "";
                    lblSearchResultMessage.Text = "Item not found!\n" + barcode;
                    Beeper.BeepBad();
                    return;
                }
                ProgressMessage = "";
                t.Take(3);
                // A false result keeps the form open so the operator can scan another item.
                if (ReplenishMoveHelper.Execute(item, barcodeInfo))
                    Close();
                return;
            } catch (Exception e) {
                // The message label and progress text are cleared, and the entry text is selected.
                // A typed retry then replaces the old code instead of appending to it.
                lblSearchResultMessage.Text = "";
                tbEntry.Focus();
                tbEntry.SelectAll();
                ProgressMessage = "";
                FormMessage.Error(e.Message);
                Log.Exception(e);
            }
        }

        protected override void OnLKey()
        {
            // The base handler runs first, and then the form closes whatever that handler did.
            base.OnLKey();
            Close();
        }
    }
}
