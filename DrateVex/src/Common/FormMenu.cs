/*
 * Runs the main navigation screen. One list view shows either the main menu or one of its
 * submenus, rebuilt each time from the MainMenuItems values that program settings allow. Each
 * row's Tag holds its enum value. A single tap raises OnItemActivated, which switches on that
 * value and passes a submenu builder or an action to HandleClick. Back rebuilds the main menu and
 * Logout closes the form. The load handler must run before any row can be activated, because it
 * wires the activation event and shows the first menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;


using DrateVex.Config;
using DrateVex.DataComms;
using DrateVex.Transfer;
using DrateVex.Stocktake;
using DrateVex.Receivals;
using DrateVex.Dispatch;
using DrateVex.PalletPut;
using DrateVex.Jobs;
using DrateVex.StockAdjust;
using DrateVex.Registration;
using DrateVex.Consolidation;
using DrateVex.PutAway;
using DrateVex.ReplenishMove;
using DrateVex.ScanPack;

using DrateVex.Replenish;

namespace DrateVex.Common
{
    class FormMenu : FormBase
    {
        #region NestedClasses
        /// <summary>
        /// Lists every selectable row, main entries and submenu entries alike. Declaration order is
        /// not display order; each Show method sets that by the order in which it adds values.
        /// Every member has a caption in MainMenuItemToString and a case in OnItemActivated, so a
        /// new member needs both.
        /// </summary>
        private enum MainMenuItems
        {
            ShowDispatchMenu,
            Consolidate,
            PickPack,
            ScanPack,

            ShowReceiveMenu,
            Transfer,
            LocationTransfer,
            QuickTransfer,

            ShowReplenishMenu,
                Replenish, DeliverReplenish, MoveOverflow,

            Putaway,
            AdjustStock,
            PrintLabels,
            StorePallet,
            Back,
            About,
            Stocktake,
            BarcodeTest,
            Logout,
            Receive,
            Job
        }
        #endregion

        #region Initialisation

        internal FormMenu()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the row's three column texts: a caption, an arrow ("&gt;" opens something,
        /// "&lt;" goes back or out) and a description. A value outside the enum reaches the default
        /// and throws. The Receive and ShowReceiveMenu rows share the same texts.
        /// </summary>
        string[] MainMenuItemToString(MainMenuItems i)
        {
            switch (i)
            {
                case MainMenuItems.ShowReceiveMenu: return new String[] { "Receive", ">", "Receive a purchase order"};
                case MainMenuItems.ShowDispatchMenu: return new String[] { "Dispatch", ">", "Dispatch a sales order" };
                case MainMenuItems.Consolidate: return new String[] { "Consolidate", ">", "Consolidate items for dispatch" };
                case MainMenuItems.PickPack: return new String[] { "Pick & Pack", ">", "Pick items for a sales order" };
                case MainMenuItems.ScanPack: return new String[] { "Scan Pack", ">", "Pack a sales order" };
                case MainMenuItems.Receive: return new String[] { "Receive", ">", "Receive a purchase order" };
                case MainMenuItems.Back: return new String[] { "Back", "<", "Back to Main Menu" };
                case MainMenuItems.Logout: return new String[] { "Logout", "<", "Logout" };
                case MainMenuItems.BarcodeTest: return new String[] { "Barcode Test", ">", "Test barcode scanning"};
                case MainMenuItems.About: return new String[] { "About", ">", "Show application information"};
                case MainMenuItems.Transfer: return new String[] { "Transfer", ">", "Transfer items" };
                case MainMenuItems.LocationTransfer: return new String[] { "1. Transfer", ">", "Transfer items between locations" };
                case MainMenuItems.QuickTransfer: return new String[] { "2. Quick Transfer", ">", "Transfer items by scanning an item first" };
                case MainMenuItems.Stocktake: return new String[] { "Stocktake", ">", "Do a stocktake" };
                case MainMenuItems.AdjustStock: return new String[] { "Adjust Stock", ">", "Adjust an item quantity" };
                case MainMenuItems.StorePallet: return new String[] { "Store Pallet", ">", "Store pallet on a shelf" };
                case MainMenuItems.PrintLabels: return new String[] { "Pallet Labels", ">", "Print pallet labels" };
                case MainMenuItems.Putaway: return new String[] { "Put Away", ">", "Put away received items" };
                case MainMenuItems.Job: return new String[] { "Job Orders", ">", "Process a job order" };
                case MainMenuItems.ShowReplenishMenu: return new String[] { "Replenish", ">", "Replenish Stock" };
                case MainMenuItems.Replenish: return new String[] { "1.Pick Stock", ">", "Pick replenishment stock from store" };
                case MainMenuItems.DeliverReplenish: return new String[] { "2.Replenish P/S", ">", "Replenish pick slots" };
                case MainMenuItems.MoveOverflow: return new String[] { "3. Store O/F", ">", "Store replenishment overflow stock" };
                    default:
                    throw new Exception("Undefined menu item");
            }
        }

        /// <summary>
        /// Builds each row from the three column texts and stores the enum value in its Tag, which
        /// OnItemActivated casts back. A row added any other way would not carry that Tag.
        /// </summary>
        void AddItems(IEnumerable<MainMenuItems> items)
        {
            ListViewItem lvi;

            foreach (MainMenuItems i in items)
            {
                lvi = listViewMenu1.Items.Add(new ListViewItem(MainMenuItemToString(i)));
                lvi.Tag = i;
            }
        }

        /// <summary>
        /// The load handler is wired in InitializeComponent. The current user is read once here and
        /// not refreshed later. One-click activation lets a single tap open a row.
        /// </summary>
        void frmMenu_Load(object sender, EventArgs e)
        {
            label1.Text = "Current User: " + DataComms.DataComms.Instance.CurrentUser;

            listViewMenu1.Activation = ItemActivation.OneClick;
            listViewMenu1.ItemActivate += OnItemActivated;

            ShowMainMenu();
        }

        /// <summary>
        /// Adds each module-gated entry in a fixed order, then always adds Logout, Barcode Test and
        /// About, so the main menu never has fewer than three rows.
        /// </summary>
        void ShowMainMenu()
        {
            label2.Text = @"MAIN MENU";
            listViewMenu1.Items.Clear();

            List<MainMenuItems> items = new List<MainMenuItems>();

            // The Dispatch submenu appears only when PickAndPack is enabled, so Consolidate and
            // Scan Pack can be reached only when that module is on as well as their own.
            if (ProgramSettings.Instance.IsModuleEnabled(Modules.PickAndPack)) items.Add(MainMenuItems.ShowDispatchMenu);
            // Likewise, ReceivePurchaseOrders gates the whole receive submenu, so Put Away and
            // Pallet Labels also need it in order to be reached.
            if (ProgramSettings.Instance.IsModuleEnabled(Modules.ReceivePurchaseOrders)) items.Add(MainMenuItems.ShowReceiveMenu);
            if (ProgramSettings.Instance.IsModuleEnabled(Modules.Replenish)) items.Add(MainMenuItems.ShowReplenishMenu);
            // The Transfer entry opens the transfer submenu; it does not start a transfer itself.
            if (ProgramSettings.Instance.IsModuleEnabled(Modules.MaterialTransfer)) items.Add(MainMenuItems.Transfer);
            if (ProgramSettings.Instance.IsModuleEnabled(Modules.Stocktake)) items.Add(MainMenuItems.Stocktake);
            if (ProgramSettings.Instance.IsModuleEnabled(Modules.Manufacturing)) items.Add(MainMenuItems.Job);

            if (ProgramSettings.Instance.IsModuleEnabled(Modules.StockAdjustment)) items.Add(MainMenuItems.AdjustStock);

            items.Add(MainMenuItems.Logout);
            items.Add(MainMenuItems.BarcodeTest);
            items.Add(MainMenuItems.About);

            AddItems(items);
        }

        /// <summary>
        /// Clearing first replaces the current rows in the same list view. Back is always appended,
        /// so the user can return even when no module entry qualifies.
        /// </summary>
        void ShowDispatchMenu()
        {
            label2.Text = @"DISPATCH MENU";
            listViewMenu1.Items.Clear();

            List<MainMenuItems> items = new List<MainMenuItems>();
            if (ProgramSettings.Instance.IsModuleEnabled(Modules.Consolidation))
                items.Add(MainMenuItems.Consolidate);
            if (ProgramSettings.Instance.IsModuleEnabled(Modules.PickAndPack))
                items.Add(MainMenuItems.PickPack);
            if (ProgramSettings.Instance.IsModuleEnabled(Modules.ScanPack))
                items.Add(MainMenuItems.ScanPack);

            items.Add(MainMenuItems.Back);

            AddItems(items);
        }

        void ShowReceiveMenu()
        {
            label2.Text = @"RECEIVE MENU";
            listViewMenu1.Items.Clear();

            List<MainMenuItems> items = new List<MainMenuItems>();
            if (ProgramSettings.Instance.IsModuleEnabled(Modules.ReceivePurchaseOrders))
                items.Add(MainMenuItems.Receive);
            if (ProgramSettings.Instance.IsModuleEnabled(Modules.PutAway))
                items.Add(MainMenuItems.Putaway);
            // Store Pallet needs both the receive module and the receiving-into-pallets setting.
            // Pallet Labels needs label printing and the pallet-barcode setting.
            if (ProgramSettings.Instance.IsModuleEnabled(Modules.ReceivePurchaseOrders) && ProgramSettings.Instance.Receiving_IntoPallets)
                items.Add(MainMenuItems.StorePallet);
            if (ProgramSettings.Instance.IsModuleEnabled(Modules.LabelPrinting) && ProgramSettings.Instance.PrintPalletBarcodes)
                items.Add(MainMenuItems.PrintLabels);

            items.Add(MainMenuItems.Back);

            AddItems(items);
        }

        /// <summary>
        /// Once this submenu is open, its three entries are not gated by module settings. They are
        /// added in the order their captions number them, 1 to 3.
        /// </summary>
        void ShowReplenishMenu()
        {
            label2.Text = @"REPLENISH";
            listViewMenu1.Items.Clear();

            List<MainMenuItems> items = new List<MainMenuItems>();

            items.Add(MainMenuItems.Replenish);
            items.Add(MainMenuItems.DeliverReplenish);
            items.Add(MainMenuItems.MoveOverflow);

            items.Add(MainMenuItems.Back);

            AddItems(items);
        }

        /// <summary>
        /// Reached from the main Transfer entry. It offers the location-to-location flow and the
        /// item-first quick transfer, plus Back.
        /// </summary>
        void ShowTransferMenu()
        {
            label2.Text = @"TRANSFER";
            listViewMenu1.Items.Clear();

            List<MainMenuItems> items = new List<MainMenuItems>();
            items.Add(MainMenuItems.LocationTransfer);
            items.Add(MainMenuItems.QuickTransfer);

            items.Add(MainMenuItems.Back);
            AddItems(items);
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Reads the tapped row's enum back from FocusedItem.Tag. Submenu entries and Back only
        /// rebuild the list, while the others run an action; all of them go through HandleClick
        /// with the list as sender. There is no default case, so a value with no case does nothing.
        /// </summary>
        void OnItemActivated(object sender, EventArgs e)
        {
            switch ((MainMenuItems)listViewMenu1.FocusedItem.Tag)
            {
                case MainMenuItems.ShowDispatchMenu: HandleClick(sender, ShowDispatchMenu); break;
                case MainMenuItems.ShowReceiveMenu: HandleClick(sender, ShowReceiveMenu); break;
                case MainMenuItems.ShowReplenishMenu: HandleClick(sender, ShowReplenishMenu); break;
                case MainMenuItems.Receive: HandleClick(sender, Receive); break;

                case MainMenuItems.Consolidate: HandleClick(sender, Consolidate); break;
                case MainMenuItems.PickPack: HandleClick(sender, PickAndPack); break;
                case MainMenuItems.ScanPack: HandleClick(sender, ScanPack); break;

                case MainMenuItems.Back: HandleClick(sender, ShowMainMenu); break;
                case MainMenuItems.Logout: HandleClick(sender, Logout); break;

                case MainMenuItems.BarcodeTest: HandleClick(sender, BarcodeTest); break;
                case MainMenuItems.About: HandleClick(sender, About); break;

                case MainMenuItems.Transfer: HandleClick(sender, ShowTransferMenu); break;
                case MainMenuItems.LocationTransfer: HandleClick(sender, Transfer); break;
                case MainMenuItems.QuickTransfer: HandleClick(sender, QuickTransfer); break;
                case MainMenuItems.Stocktake: HandleClick(sender, Stocktake); break;
                case MainMenuItems.AdjustStock: HandleClick(sender, Adjust); break;
                case MainMenuItems.StorePallet: HandleClick(sender, StorePallet); break;
                case MainMenuItems.PrintLabels: HandleClick(sender, PrintPalletLabels); break;
                case MainMenuItems.Putaway: HandleClick(sender, PutAway); break;
                case MainMenuItems.Job: HandleClick(sender, Jobs); break;

                case MainMenuItems.Replenish: HandleClick(sender, Replenish); break;
                case MainMenuItems.DeliverReplenish: HandleClick(sender, DeliverReplenishment); break;
                case MainMenuItems.MoveOverflow: HandleClick(sender, MoveOverflow); break;
            }
        }
        #endregion

        #region Menu Actions
        /// <summary>
        /// Most program flows receive this menu form as a constructor argument. The Scan Pack, Pick
        /// &amp; Pack and Jobs flows are created without it.
        /// </summary>
        void Replenish()
        {
            new ReplenishProgramFlow(this).Execute();
        }

        void DeliverReplenishment()
        {
            new ReplenishDeliveryFlow(this).Execute();
        }

        void MoveOverflow()
        {
            // Dialogs opened from the menu are shown modally inside using blocks. Each is disposed
            // as soon as it closes, and a fresh one is built on the next tap.
            using (var f = new FormSelectReplenishMoveItem())
                f.ShowDialog();
        }

        void ScanPack()
        {
            new ScanPackProgramFlow().Execute();
        }

        void PutAway()
        {
            new PutAwayProgramFlow(this).Execute();
        }

        void PrintPalletLabels()
        {
            using (var f = new FormPrintPalletLabels())
            {
                f.Execute();
            }
        }

        void BarcodeTest()
        {
            using (FormBarcode f = new FormBarcode())
                f.ShowDialog();
        }

        void PickAndPack()
        {
            new DispatchProgramFlow().Execute();
        }

        void Adjust()
        {
            using (FormSelectItem f = new FormSelectItem())
                f.ShowDialog();
        }

        void About()
        {
            using (FormAbout f = new FormAbout())
                f.ShowDialog();
        }

        void Receive()
        {
            new ReceivalProgramFlow(this).Execute();
        }

        void Consolidate()
        {
            new ConsolidationProgramFlow(this).Execute();
        }

        void StorePallet()
        {
            new PalletPutProgramFlow(this).Execute();
        }

        void Stocktake()
        {
            new StocktakeProgramFlow(this).Execute();
        }

        void Transfer()
        {
            new TransferProgramFlow(this).Execute();
        }

        void QuickTransfer()
        {
            new QuickTransferProgramFlow(this).Execute();
        }

        void Jobs()
        {
            new JobsProgramFlow().Execute();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Logout only closes this form; nothing else is reset here.
        /// </summary>
        void Logout()
        {
            Close();
        }
        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// These are the bottom bar buttons. Their panel is hidden, and button3 and button22 are
        /// also hidden within it, so none of them shows while panel1 stays invisible.
        /// </summary>
        private OpenNETCF.Windows.Forms.ButtonEx btnSelect;
        private OpenNETCF.Windows.Forms.ButtonEx button3;
        private OpenNETCF.Windows.Forms.ButtonEx button21;
        private OpenNETCF.Windows.Forms.ButtonEx button22;
        private System.Windows.Forms.ListViewMenu listViewMenu1;

        /// <summary>
        /// Disposes the designer component container when there is one, then lets the base form
        /// dispose its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout for a 640 by 480 client area: borderless, maximised, and scaled by DPI
        /// from a 96 base. The list view is added first and the labels last. Docking takes the
        /// last-added control first, so label2 sits at the top, label1 below it, the hidden panel
        /// at the bottom, and the list fills the rest, matching the design locations 0, 20 and 37.
        /// KeyPreview lets the form see key presses before the focused control does.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMenu));
            this.label2 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnSelect = new OpenNETCF.Windows.Forms.ButtonEx();
            this.button3 = new OpenNETCF.Windows.Forms.ButtonEx();
            this.button21 = new OpenNETCF.Windows.Forms.ButtonEx();
            this.button22 = new OpenNETCF.Windows.Forms.ButtonEx();
            this.label1 = new System.Windows.Forms.Label();
            this.listViewMenu1 = new System.Windows.Forms.ListViewMenu();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.FromArgb(128, 192, 255);
            this.label2.Dock = System.Windows.Forms.DockStyle.Top;
            this.label2.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.label2.Location = new System.Drawing.Point(0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(640, 20);
            this.label2.Text = "MAIN MENU";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnSelect);
            this.panel1.Controls.Add(this.button3);
            this.panel1.Controls.Add(this.button21);
            this.panel1.Controls.Add(this.button22);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 430);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(640, 50);
            this.panel1.Visible = false;
            // 
            // btnSelect
            // 
            this.btnSelect.AutoSize = false;
            this.btnSelect.BackColor = System.Drawing.Color.White;
            this.btnSelect.BorderColor = System.Drawing.Color.Black;
            this.btnSelect.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.btnSelect.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.btnSelect.Image = ((System.Drawing.Image)(resources.GetObject("btnSelect.Image")));
            this.btnSelect.Location = new System.Drawing.Point(180, 1);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(60, 48);
            this.btnSelect.TabIndex = 3;
            this.btnSelect.TransparentImage = false;
            // 
            // button3
            // 
            this.button3.AutoSize = false;
            this.button3.BackColor = System.Drawing.Color.White;
            this.button3.BorderColor = System.Drawing.Color.Black;
            this.button3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.button3.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.button3.Image = ((System.Drawing.Image)(resources.GetObject("button3.Image")));
            this.button3.Location = new System.Drawing.Point(120, 1);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(60, 48);
            this.button3.TabIndex = 2;
            this.button3.TransparentImage = false;
            this.button3.Visible = false;
            // 
            // button21
            // 
            this.button21.AutoSize = false;
            this.button21.BackColor = System.Drawing.Color.White;
            this.button21.BorderColor = System.Drawing.Color.Black;
            this.button21.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.button21.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button21.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.button21.Image = ((System.Drawing.Image)(resources.GetObject("button21.Image")));
            this.button21.Location = new System.Drawing.Point(0, 1);
            this.button21.Name = "button21";
            this.button21.Size = new System.Drawing.Size(60, 48);
            this.button21.TabIndex = 0;
            this.button21.TransparentImage = false;
            // 
            // button22
            // 
            this.button22.AutoSize = false;
            this.button22.BackColor = System.Drawing.Color.White;
            this.button22.BorderColor = System.Drawing.Color.Black;
            this.button22.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.button22.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.button22.Image = ((System.Drawing.Image)(resources.GetObject("button22.Image")));
            this.button22.Location = new System.Drawing.Point(60, 1);
            this.button22.Name = "button22";
            this.button22.Size = new System.Drawing.Size(60, 48);
            this.button22.TabIndex = 1;
            this.button22.TransparentImage = false;
            this.button22.Visible = false;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.FromArgb(255, 255, 192);
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(0, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(640, 17);
            this.label1.Text = "label1";
            // 
            // listViewMenu1
            // 
            this.listViewMenu1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewMenu1.Location = new System.Drawing.Point(0, 37);
            this.listViewMenu1.Name = "listViewMenu1";
            this.listViewMenu1.Size = new System.Drawing.Size(640, 393);
            this.listViewMenu1.TabIndex = 35;
            // 
            // FormMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.ControlBox = false;
            this.Controls.Add(this.listViewMenu1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "frmMenu";
            this.Text = "frmMenu";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.frmMenu_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
