/*
 * A modal screen for entering a pick against one pickable line. Execute stores the line, the pick,
 * the line's order and the order's UI configuration, then shows the dialog. After loading,
 * InitialiseScreen sets panel visibility from the item master, and UpdateScreen copies the pick
 * into the controls. Attribute selectors, typed quantities or serials, barcode scans and inventory
 * rows all write into the same pick object and then refresh the screen. QtyEntered and
 * SerialEntered validate through the line and call AddPick. AddPick settles over-picks, adds the
 * pick, and either lets OnPickEntered decide the result or closes the form itself.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DrateVex;
using DrateVex.Common;
using DrateVex.Config;
using DrateVex.Barcode;
using DrateVex.Device;

#endregion

namespace DrateVex.Model
{
#pragma warning disable 168

    internal class FormPickItemDetails : FormBase
    {
        /// <summary>
        /// Called after each successful AddPick with this form, the line and the current pick. Any
        /// result other than None becomes the form's DialogResult, and None keeps the form open for
        /// the next entry.
        /// </summary>
        internal delegate DialogResult OnPickEnteredEvent(object sender, IPickableLine line, IPick pick);

        /// <summary>
        /// Optional. When it is null, AddPick decides from the line's state whether to close and
        /// with which result.
        /// </summary>
        internal OnPickEnteredEvent OnPickEntered;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GPanel pnlGrade;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.GPanel pnlSize;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.GPanel pnlExpiry;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.GPanel pnlBottom;
        private System.Windows.Forms.Label lblItem;
        private System.Windows.Forms.GPanel pnlBatch;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GPanel pnlRevision;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.GPanel pnlColour;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.GPanel pnlInfo;
        private System.Windows.Forms.GPanel pnlQty;
        private OpenNETCF.Windows.Forms.ButtonEx btnSelectUoM;
        private System.Windows.Forms.GTextBox tbQty;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GPanel pnlLocation;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GPanel pnlSerial;
        private System.Windows.Forms.GTextBox tbSerial;
        private System.Windows.Forms.Label lblQty;
        private OpenNETCF.Windows.Forms.ButtonEx btnViewInventory;
        private OpenNETCF.Windows.Forms.ButtonEx btnBack;
        private OpenNETCF.Windows.Forms.ButtonEx btnViewPickings;
        private System.Windows.Forms.GButton tbExpiry;
        private System.Windows.Forms.GButton tbLocation;
        private System.Windows.Forms.GButton tbGrade;
        private System.Windows.Forms.GButton tbSize;
        private System.Windows.Forms.GButton tbBatch;
        private System.Windows.Forms.GButton tbRevision;
        private System.Windows.Forms.GButton tbColour;
        private System.Windows.Forms.GPanel pnlExtra;
        private OpenNETCF.Windows.Forms.ButtonEx btnSelect;

        /// <summary>
        /// These four fields are set by Execute before ShowDialog, and every handler below reads
        /// them. The form must not be shown by any other route, or the handlers would find them
        /// null.
        /// </summary>
        private IPick _pick;
        private IPickableLine _line;
        private IPickableOrder _order;
        private BaseUiConfiguration _uiconfig;

        /// <summary>
        /// Releases the designer container only when disposing from code and only if it exists,
        /// then lets FormBase finish the disposal.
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
        /// Builds the control tree. For top-docked controls, the later one is added, the higher it
        /// sits, so the order is: title, location row, item info, quantity row, serial row. The
        /// bottom bar holds Back, pickings, inventory and select buttons, and pnlExtra fills the
        /// remaining height and scrolls when its attribute rows overflow. Every attribute row
        /// except expiry starts hidden, as do the quantity and serial rows; InitialiseScreen
        /// decides the real visibility. btnBack has no click handler and carries
        /// DialogResult.Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormPickItemDetails));
            this.label3 = new System.Windows.Forms.Label();
            this.pnlGrade = new System.Windows.Forms.GPanel();
            this.tbGrade = new System.Windows.Forms.GButton();
            this.label9 = new System.Windows.Forms.Label();
            this.pnlSize = new System.Windows.Forms.GPanel();
            this.tbSize = new System.Windows.Forms.GButton();
            this.label8 = new System.Windows.Forms.Label();
            this.pnlExpiry = new System.Windows.Forms.GPanel();
            this.tbExpiry = new System.Windows.Forms.GButton();
            this.label10 = new System.Windows.Forms.Label();
            this.pnlBottom = new System.Windows.Forms.GPanel();
            this.btnSelect = new OpenNETCF.Windows.Forms.ButtonEx();
            this.btnViewInventory = new OpenNETCF.Windows.Forms.ButtonEx();
            this.btnBack = new OpenNETCF.Windows.Forms.ButtonEx();
            this.btnViewPickings = new OpenNETCF.Windows.Forms.ButtonEx();
            this.lblItem = new System.Windows.Forms.Label();
            this.pnlBatch = new System.Windows.Forms.GPanel();
            this.tbBatch = new System.Windows.Forms.GButton();
            this.label4 = new System.Windows.Forms.Label();
            this.pnlRevision = new System.Windows.Forms.GPanel();
            this.tbRevision = new System.Windows.Forms.GButton();
            this.label7 = new System.Windows.Forms.Label();
            this.pnlColour = new System.Windows.Forms.GPanel();
            this.tbColour = new System.Windows.Forms.GButton();
            this.label6 = new System.Windows.Forms.Label();
            this.pnlInfo = new System.Windows.Forms.GPanel();
            this.lblQty = new System.Windows.Forms.Label();
            this.pnlQty = new System.Windows.Forms.GPanel();
            this.btnSelectUoM = new OpenNETCF.Windows.Forms.ButtonEx();
            this.tbQty = new System.Windows.Forms.GTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pnlLocation = new System.Windows.Forms.GPanel();
            this.tbLocation = new System.Windows.Forms.GButton();
            this.label2 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.pnlSerial = new System.Windows.Forms.GPanel();
            this.tbSerial = new System.Windows.Forms.GTextBox();
            this.pnlExtra = new System.Windows.Forms.GPanel();
            this.pnlGrade.SuspendLayout();
            this.pnlSize.SuspendLayout();
            this.pnlExpiry.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.pnlBatch.SuspendLayout();
            this.pnlRevision.SuspendLayout();
            this.pnlColour.SuspendLayout();
            this.pnlInfo.SuspendLayout();
            this.pnlQty.SuspendLayout();
            this.pnlLocation.SuspendLayout();
            this.pnlSerial.SuspendLayout();
            this.pnlExtra.SuspendLayout();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.Dock = System.Windows.Forms.DockStyle.Left;
            this.label3.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.label3.Location = new System.Drawing.Point(0, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(69, 30);
            this.label3.Text = "Location:";
            // 
            // pnlGrade
            // 
            this.pnlGrade.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.pnlGrade.Controls.Add(this.tbGrade);
            this.pnlGrade.Controls.Add(this.label9);
            this.pnlGrade.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlGrade.Location = new System.Drawing.Point(0, 96);
            this.pnlGrade.Name = "pnlGrade";
            this.pnlGrade.Size = new System.Drawing.Size(638, 32);
            this.pnlGrade.Visible = false;
            // 
            // tbGrade
            // 
            this.tbGrade.ActiveBackColor = System.Drawing.Color.Empty;
            this.tbGrade.BackColor = System.Drawing.Color.White;
            this.tbGrade.Dock = System.Windows.Forms.DockStyle.Top;
            this.tbGrade.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.tbGrade.Location = new System.Drawing.Point(69, 0);
            this.tbGrade.Name = "tbGrade";
            this.tbGrade.Size = new System.Drawing.Size(569, 26);
            this.tbGrade.TabIndex = 0;
            this.tbGrade.Click += new System.EventHandler(this.btnGrade_Click);
            // 
            // label9
            // 
            this.label9.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.label9.Dock = System.Windows.Forms.DockStyle.Left;
            this.label9.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.label9.Location = new System.Drawing.Point(0, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(69, 32);
            this.label9.Text = "Grade:";
            // 
            // pnlSize
            // 
            this.pnlSize.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.pnlSize.Controls.Add(this.tbSize);
            this.pnlSize.Controls.Add(this.label8);
            this.pnlSize.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSize.Location = new System.Drawing.Point(0, 64);
            this.pnlSize.Name = "pnlSize";
            this.pnlSize.Size = new System.Drawing.Size(638, 32);
            this.pnlSize.Visible = false;
            // 
            // tbSize
            // 
            this.tbSize.ActiveBackColor = System.Drawing.Color.Empty;
            this.tbSize.BackColor = System.Drawing.Color.White;
            this.tbSize.Dock = System.Windows.Forms.DockStyle.Top;
            this.tbSize.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.tbSize.Location = new System.Drawing.Point(69, 0);
            this.tbSize.Name = "tbSize";
            this.tbSize.Size = new System.Drawing.Size(569, 26);
            this.tbSize.TabIndex = 0;
            this.tbSize.Click += new System.EventHandler(this.btnSize_Click);
            // 
            // label8
            // 
            this.label8.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.label8.Dock = System.Windows.Forms.DockStyle.Left;
            this.label8.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.label8.Location = new System.Drawing.Point(0, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(69, 32);
            this.label8.Text = "Size:";
            // 
            // pnlExpiry
            // 
            this.pnlExpiry.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.pnlExpiry.Controls.Add(this.tbExpiry);
            this.pnlExpiry.Controls.Add(this.label10);
            this.pnlExpiry.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlExpiry.Location = new System.Drawing.Point(0, 0);
            this.pnlExpiry.Name = "pnlExpiry";
            this.pnlExpiry.Size = new System.Drawing.Size(638, 32);
            // 
            // tbExpiry
            // 
            this.tbExpiry.ActiveBackColor = System.Drawing.Color.Empty;
            this.tbExpiry.BackColor = System.Drawing.Color.White;
            this.tbExpiry.Dock = System.Windows.Forms.DockStyle.Top;
            this.tbExpiry.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.tbExpiry.Location = new System.Drawing.Point(69, 0);
            this.tbExpiry.Name = "tbExpiry";
            this.tbExpiry.Size = new System.Drawing.Size(569, 26);
            this.tbExpiry.TabIndex = 0;
            this.tbExpiry.Click += new System.EventHandler(this.btnExpiry_Click);
            // 
            // label10
            // 
            this.label10.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.label10.Dock = System.Windows.Forms.DockStyle.Left;
            this.label10.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.label10.Location = new System.Drawing.Point(0, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(69, 32);
            this.label10.Text = "Expiry:";
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.btnSelect);
            this.pnlBottom.Controls.Add(this.btnViewInventory);
            this.pnlBottom.Controls.Add(this.btnBack);
            this.pnlBottom.Controls.Add(this.btnViewPickings);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 405);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(638, 50);
            // 
            // btnSelect
            // 
            this.btnSelect.AutoSize = false;
            this.btnSelect.BackColor = System.Drawing.Color.White;
            this.btnSelect.BorderColor = System.Drawing.Color.Black;
            this.btnSelect.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.btnSelect.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnSelect.Font = new System.Drawing.Font("Tahoma", 9F);
            this.btnSelect.Image = ((System.Drawing.Image)(resources.GetObject("btnSelect.Image")));
            this.btnSelect.Location = new System.Drawing.Point(578, 0);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(60, 50);
            this.btnSelect.TabIndex = 12;
            this.btnSelect.TransparentImage = false;
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // btnViewInventory
            // 
            this.btnViewInventory.AutoSize = false;
            this.btnViewInventory.BackColor = System.Drawing.Color.White;
            this.btnViewInventory.BorderColor = System.Drawing.Color.Black;
            this.btnViewInventory.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.btnViewInventory.Font = new System.Drawing.Font("Tahoma", 9F);
            this.btnViewInventory.Image = ((System.Drawing.Image)(resources.GetObject("btnViewInventory.Image")));
            this.btnViewInventory.Location = new System.Drawing.Point(120, 1);
            this.btnViewInventory.Name = "btnViewInventory";
            this.btnViewInventory.Size = new System.Drawing.Size(60, 48);
            this.btnViewInventory.TabIndex = 2;
            this.btnViewInventory.TransparentImage = false;
            this.btnViewInventory.Click += new System.EventHandler(this.btnViewInventory_Click);
            // 
            // btnBack
            // 
            this.btnBack.AutoSize = false;
            this.btnBack.BackColor = System.Drawing.Color.White;
            this.btnBack.BorderColor = System.Drawing.Color.Black;
            this.btnBack.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.btnBack.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnBack.Font = new System.Drawing.Font("Tahoma", 9F);
            this.btnBack.Image = ((System.Drawing.Image)(resources.GetObject("btnBack.Image")));
            this.btnBack.Location = new System.Drawing.Point(0, 1);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(60, 48);
            this.btnBack.TabIndex = 0;
            this.btnBack.TransparentImage = false;
            // 
            // btnViewPickings
            // 
            this.btnViewPickings.AutoSize = false;
            this.btnViewPickings.BackColor = System.Drawing.Color.White;
            this.btnViewPickings.BorderColor = System.Drawing.Color.Black;
            this.btnViewPickings.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.btnViewPickings.Font = new System.Drawing.Font("Tahoma", 9F);
            this.btnViewPickings.Image = ((System.Drawing.Image)(resources.GetObject("btnViewPickings.Image")));
            this.btnViewPickings.Location = new System.Drawing.Point(60, 1);
            this.btnViewPickings.Name = "btnViewPickings";
            this.btnViewPickings.Size = new System.Drawing.Size(60, 48);
            this.btnViewPickings.TabIndex = 1;
            this.btnViewPickings.TransparentImage = false;
            this.btnViewPickings.Click += new System.EventHandler(this.btnViewPickings_Click);
            // 
            // lblItem
            // 
            this.lblItem.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.lblItem.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblItem.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.lblItem.Location = new System.Drawing.Point(0, 0);
            this.lblItem.Name = "lblItem";
            this.lblItem.Size = new System.Drawing.Size(638, 36);
            // 
            // pnlBatch
            // 
            this.pnlBatch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.pnlBatch.Controls.Add(this.tbBatch);
            this.pnlBatch.Controls.Add(this.label4);
            this.pnlBatch.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlBatch.Location = new System.Drawing.Point(0, 160);
            this.pnlBatch.Name = "pnlBatch";
            this.pnlBatch.Size = new System.Drawing.Size(638, 32);
            this.pnlBatch.Tag = "555";
            this.pnlBatch.Visible = false;
            // 
            // tbBatch
            // 
            this.tbBatch.ActiveBackColor = System.Drawing.Color.Empty;
            this.tbBatch.BackColor = System.Drawing.Color.White;
            this.tbBatch.Dock = System.Windows.Forms.DockStyle.Top;
            this.tbBatch.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.tbBatch.Location = new System.Drawing.Point(69, 0);
            this.tbBatch.Name = "tbBatch";
            this.tbBatch.Size = new System.Drawing.Size(569, 26);
            this.tbBatch.TabIndex = 0;
            this.tbBatch.Click += new System.EventHandler(this.btnBatch_Click);
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.label4.Dock = System.Windows.Forms.DockStyle.Left;
            this.label4.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.label4.Location = new System.Drawing.Point(0, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(69, 32);
            this.label4.Text = "Batch #:";
            // 
            // pnlRevision
            // 
            this.pnlRevision.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.pnlRevision.Controls.Add(this.tbRevision);
            this.pnlRevision.Controls.Add(this.label7);
            this.pnlRevision.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlRevision.Location = new System.Drawing.Point(0, 128);
            this.pnlRevision.Name = "pnlRevision";
            this.pnlRevision.Size = new System.Drawing.Size(638, 32);
            this.pnlRevision.Visible = false;
            // 
            // tbRevision
            // 
            this.tbRevision.ActiveBackColor = System.Drawing.Color.Empty;
            this.tbRevision.BackColor = System.Drawing.Color.White;
            this.tbRevision.Dock = System.Windows.Forms.DockStyle.Top;
            this.tbRevision.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.tbRevision.Location = new System.Drawing.Point(69, 0);
            this.tbRevision.Name = "tbRevision";
            this.tbRevision.Size = new System.Drawing.Size(569, 26);
            this.tbRevision.TabIndex = 0;
            this.tbRevision.Click += new System.EventHandler(this.btnRevision_Click);
            // 
            // label7
            // 
            this.label7.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.label7.Dock = System.Windows.Forms.DockStyle.Left;
            this.label7.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.label7.Location = new System.Drawing.Point(0, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(69, 32);
            this.label7.Text = "Revision:";
            // 
            // pnlColour
            // 
            this.pnlColour.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.pnlColour.Controls.Add(this.tbColour);
            this.pnlColour.Controls.Add(this.label6);
            this.pnlColour.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlColour.Location = new System.Drawing.Point(0, 32);
            this.pnlColour.Name = "pnlColour";
            this.pnlColour.Size = new System.Drawing.Size(638, 32);
            this.pnlColour.Visible = false;
            // 
            // tbColour
            // 
            this.tbColour.ActiveBackColor = System.Drawing.Color.Empty;
            this.tbColour.BackColor = System.Drawing.Color.White;
            this.tbColour.Dock = System.Windows.Forms.DockStyle.Top;
            this.tbColour.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.tbColour.Location = new System.Drawing.Point(69, 0);
            this.tbColour.Name = "tbColour";
            this.tbColour.Size = new System.Drawing.Size(569, 26);
            this.tbColour.TabIndex = 0;
            this.tbColour.Click += new System.EventHandler(this.btnColour_Click);
            // 
            // label6
            // 
            this.label6.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.label6.Dock = System.Windows.Forms.DockStyle.Left;
            this.label6.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.label6.Location = new System.Drawing.Point(0, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(69, 32);
            this.label6.Text = "Colour:";
            // 
            // pnlInfo
            // 
            this.pnlInfo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.pnlInfo.Controls.Add(this.lblItem);
            this.pnlInfo.Controls.Add(this.lblQty);
            this.pnlInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlInfo.Location = new System.Drawing.Point(0, 50);
            this.pnlInfo.Name = "pnlInfo";
            this.pnlInfo.Size = new System.Drawing.Size(638, 54);
            // 
            // lblQty
            // 
            this.lblQty.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblQty.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblQty.Location = new System.Drawing.Point(0, 36);
            this.lblQty.Name = "lblQty";
            this.lblQty.Size = new System.Drawing.Size(638, 18);
            this.lblQty.Text = "On Hand / Custom";
            // 
            // pnlQty
            // 
            this.pnlQty.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.pnlQty.Controls.Add(this.btnSelectUoM);
            this.pnlQty.Controls.Add(this.tbQty);
            this.pnlQty.Controls.Add(this.label1);
            this.pnlQty.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlQty.Location = new System.Drawing.Point(0, 104);
            this.pnlQty.Name = "pnlQty";
            this.pnlQty.Size = new System.Drawing.Size(638, 30);
            this.pnlQty.Visible = false;
            // 
            // btnSelectUoM
            // 
            this.btnSelectUoM.AutoSize = false;
            this.btnSelectUoM.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.btnSelectUoM.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnSelectUoM.Enabled = false;
            this.btnSelectUoM.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.btnSelectUoM.Location = new System.Drawing.Point(544, 0);
            this.btnSelectUoM.Name = "btnSelectUoM";
            this.btnSelectUoM.Size = new System.Drawing.Size(94, 30);
            this.btnSelectUoM.TabIndex = 0;
            this.btnSelectUoM.Click += new System.EventHandler(this.btnSelectUoM_Click);
            // 
            // tbQty
            // 
            this.tbQty.Dock = System.Windows.Forms.DockStyle.Left;
            this.tbQty.Font = new System.Drawing.Font("Tahoma", 14F);
            this.tbQty.Location = new System.Drawing.Point(69, 0);
            this.tbQty.Name = "tbQty";
            this.tbQty.Size = new System.Drawing.Size(88, 30);
            this.tbQty.TabIndex = 1;
            this.tbQty.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbQty_KeyDown);
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Left;
            this.label1.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(69, 30);
            this.label1.Text = "Qty:";
            // 
            // pnlLocation
            // 
            this.pnlLocation.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.pnlLocation.Controls.Add(this.tbLocation);
            this.pnlLocation.Controls.Add(this.label3);
            this.pnlLocation.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlLocation.Location = new System.Drawing.Point(0, 20);
            this.pnlLocation.Name = "pnlLocation";
            this.pnlLocation.Size = new System.Drawing.Size(638, 30);
            // 
            // tbLocation
            // 
            this.tbLocation.ActiveBackColor = System.Drawing.Color.Empty;
            this.tbLocation.BackColor = System.Drawing.Color.White;
            this.tbLocation.Dock = System.Windows.Forms.DockStyle.Top;
            this.tbLocation.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.tbLocation.Location = new System.Drawing.Point(69, 0);
            this.tbLocation.Name = "tbLocation";
            this.tbLocation.Size = new System.Drawing.Size(569, 26);
            this.tbLocation.TabIndex = 0;
            this.tbLocation.Click += new System.EventHandler(this.btnLocation_Click);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.label2.Dock = System.Windows.Forms.DockStyle.Top;
            this.label2.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.label2.Location = new System.Drawing.Point(0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(638, 20);
            this.label2.Text = "ITEM DETAILS";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label5
            // 
            this.label5.Dock = System.Windows.Forms.DockStyle.Left;
            this.label5.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.label5.Location = new System.Drawing.Point(0, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(69, 30);
            this.label5.Text = "Serial #:";
            // 
            // pnlSerial
            // 
            this.pnlSerial.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.pnlSerial.Controls.Add(this.tbSerial);
            this.pnlSerial.Controls.Add(this.label5);
            this.pnlSerial.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSerial.Location = new System.Drawing.Point(0, 134);
            this.pnlSerial.Name = "pnlSerial";
            this.pnlSerial.Size = new System.Drawing.Size(638, 30);
            this.pnlSerial.Visible = false;
            // 
            // tbSerial
            // 
            this.tbSerial.Dock = System.Windows.Forms.DockStyle.Top;
            this.tbSerial.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.tbSerial.Location = new System.Drawing.Point(69, 0);
            this.tbSerial.Name = "tbSerial";
            this.tbSerial.Size = new System.Drawing.Size(569, 26);
            this.tbSerial.TabIndex = 0;
            this.tbSerial.Text = "textBox4";
            this.tbSerial.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbSerial_KeyDown);
            // 
            // pnlExtra
            // 
            this.pnlExtra.AutoScroll = true;
            this.pnlExtra.Controls.Add(this.pnlBatch);
            this.pnlExtra.Controls.Add(this.pnlRevision);
            this.pnlExtra.Controls.Add(this.pnlGrade);
            this.pnlExtra.Controls.Add(this.pnlSize);
            this.pnlExtra.Controls.Add(this.pnlColour);
            this.pnlExtra.Controls.Add(this.pnlExpiry);
            this.pnlExtra.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlExtra.Location = new System.Drawing.Point(0, 164);
            this.pnlExtra.Name = "pnlExtra";
            this.pnlExtra.Size = new System.Drawing.Size(638, 241);
            // 
            // FormPickItemDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.Controls.Add(this.pnlExtra);
            this.Controls.Add(this.pnlSerial);
            this.Controls.Add(this.pnlQty);
            this.Controls.Add(this.pnlInfo);
            this.Controls.Add(this.pnlLocation);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.pnlBottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "FormPickItemDetails";
            this.pnlGrade.ResumeLayout(false);
            this.pnlSize.ResumeLayout(false);
            this.pnlExpiry.ResumeLayout(false);
            this.pnlBottom.ResumeLayout(false);
            this.pnlBatch.ResumeLayout(false);
            this.pnlRevision.ResumeLayout(false);
            this.pnlColour.ResumeLayout(false);
            this.pnlInfo.ResumeLayout(false);
            this.pnlQty.ResumeLayout(false);
            this.pnlLocation.ResumeLayout(false);
            this.pnlSerial.ResumeLayout(false);
            this.pnlExtra.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Builds the controls, sets the tab order, and turns barcode input on. UpdateScreen later
        /// turns barcode input off again for non-serial items.
        /// </summary>
        internal FormPickItemDetails()
        {
            new PTimer(this, "FormPickItemDetails");

            InitializeComponent();

            // Tab order follows the panels from top to bottom of the screen, with the extra
            // attributes after the serial and the buttons last.
            int tabindex = 0;
            pnlLocation.TabIndex = tabindex++;
            pnlInfo.TabIndex = tabindex++;
            pnlQty.TabIndex = tabindex++;
            pnlSerial.TabIndex = tabindex++;
            pnlExtra.TabIndex = tabindex++;
            // The attribute rows are children of pnlExtra, so their tab indexes order them inside
            // that panel, not among the top-level panels.
            pnlExpiry.TabIndex = tabindex++;
            pnlColour.TabIndex = tabindex++;
            pnlSize.TabIndex = tabindex++;
            pnlGrade.TabIndex = tabindex++;
            pnlRevision.TabIndex = tabindex++;
            pnlBatch.TabIndex = tabindex++;
            // pnlBottom takes the final value without incrementing: location 0, info 1, quantity
            // 2, serial 3, extra 4, expiry 5 up to batch 10, bottom 11.
            pnlBottom.TabIndex = tabindex;

            BarcodeEnabled = true;
        }

        /// <summary>
        /// InitialiseScreen must run before UpdateScreen. UpdateScreen fills the quantity only when
        /// the box is empty, and InitialiseScreen is what empties it.
        /// </summary>
        protected override void InitialiseScreenAfterLoading()
        {
            InitialiseScreen();
            UpdateScreen();
        }

        /// <summary>
        /// Every tracked flag is compared with zero, so any non-zero value counts as tracked.
        /// </summary>
        private void InitialiseScreen()
        {
            // Visibility based on item master

            PTimer timer = new PTimer(this, "InitialiseScreen");
            // Take(n) marks step n on the timer started above, and Stop at the end closes it.
            timer.Take(1);
            ItemMaster im = _line.GetItemMaster();
            timer.Take(2);
            // Expiry and batch are hidden when the server handles them, even for items that track
            // them.
            pnlExpiry.Visible = ((im.ExpiryTracked != 0) && !_uiconfig.ItemExpiryHandledByServer);
            pnlGrade.Visible = !(im.GradeTracked == 0);
            pnlRevision.Visible = !(im.RevisionTracked == 0);
            pnlColour.Visible = !(im.ColourTracked == 0);
            pnlSize.Visible = !(im.SizeTracked == 0);
            pnlBatch.Visible = ((im.BatchTracked != 0) && !_uiconfig.ItemBatchHandledByServer);
            timer.Take(3);
            // The line code and description are joined with three spaces. lblQty is blanked until
            // UpdateScreen fills it with the line's summary.
            lblItem.Text = _line.GetLineCode() + "   " + _line.GetLineDescription();
            lblQty.Text = "";
            timer.Take(4);
            // Serial-tracked items are picked one serial at a time, so the quantity box is shown
            // only for non-serial items.
            pnlQty.Visible = (im.SerialTracked == 0);
            pnlSerial.Visible = !(im.SerialTracked == 0);
            // Location can be chosen only for physical items.
            tbLocation.Enabled = im.IsPhysicalItem();

            tbSerial.Text = "";
            tbQty.Text = "";

            btnSelectUoM.Enabled = true;
            // lblItem fills the info panel while lblQty stays docked at the bottom at 18 pixels.
            // Raising the height from 54 to 70 therefore gives lblItem 52 pixels instead of 36.
            if (_uiconfig.UseLargeItemInfo)
            {
                pnlInfo.Height = 70;
            }
            timer.Take(5);
            timer.Stop();
        }

        /// <summary>
        /// Runs after every change to _pick. It rewrites every attribute control from the pick,
        /// including hidden ones, and then moves the focus again. After any selector closes, the
        /// cursor therefore returns to the serial or quantity box.
        /// </summary>
        private void UpdateScreen()
        {
            PTimer timer = new PTimer(this, "UpdateScreen");
            timer.Take(1);
            lblQty.Text = _line.GetSummaryMsg();

            timer.Take(2);
            // The pick's quantity is filled in only when the box is empty, so a value the user has
            // typed is not overwritten on refresh.
            if ((tbQty.Text == "") && (_pick.Qty != 0))
            {
                // A quantity of 2.5 is shown as "2.5" on any device culture, which matches the
                // invariant parse in QtyEntered.
                tbQty.Text = _pick.Qty.ToString(CultureInfo.InvariantCulture);
            }

            timer.Take(3);
            tbBatch.Text = _pick.BatchNo;
            tbColour.Text = _pick.ItemColour;
            // SerialEntered sets SerialNo to null before refreshing, so this empties the serial
            // box after each added serial.
            tbSerial.Text = _pick.SerialNo;
            tbRevision.Text = _pick.RevisionNo;
            tbSize.Text = _pick.ItemSize;
            tbGrade.Text = _pick.ItemGrade;
            // Expiry is always shown as day/month/year, whatever the device culture.
            tbExpiry.Text = _pick.ExpiryDate.HasValue ? _pick.ExpiryDate.Value.ToString("dd/MM/yyyy") : "";
            btnSelectUoM.Text = _pick.ItemUnit;
            // For example, warehouse Main and location A1 show as "Main : A1". With both empty,
            // only the separator " : " is shown.
            tbLocation.Text = _pick.Warehouse + " : " + _pick.Location;

            timer.Take(4);
            // Serial items take focus on the serial box with barcode input on; other items take
            // focus on the quantity box with barcode input off.
            if (_line.GetItemMaster().SerialTracked != 0)
            {
                tbSerial.SelectAll();
                tbSerial.Focus();
                BarcodeEnabled = true;
            }
            else
            {
                tbQty.Focus();
                tbQty.SelectAll();
                BarcodeEnabled = false;
            }
            timer.Take(5);
            timer.Stop();
        }

        /// <summary>
        /// Returns true only when the dialog ends with OK. The pick is edited in place through the
        /// reference passed in; the ref slot itself is never reassigned.
        /// </summary>
        internal bool Execute(IPickableLine line, ref IPick pick)
        {
            PTimer timer = new PTimer(this, "Execute");

            // Kept disabled until InitialiseScreen enables it after loading, so the unit cannot be
            // chosen before the line and config are set.
            btnSelectUoM.Enabled = false;
            timer.Take(1);
            _pick = pick;
            _line = line;
            timer.Take(2);
            // The order and its configuration are fetched once here. OnBarcode and ViewInventory
            // still ask the line for its order again for some checks.
            _order = line.GetLineOrder();
            timer.Take(3);
            _uiconfig = _order.GetUiConfiguration();
            timer.Take(4);

            // ShowDialog blocks until the form closes. Close from AddPick or OnLKey, or a
            // DialogResult set from OnPickEntered's answer, ends it.
            return (ShowDialog() == DialogResult.OK);
        }

        private void btnLocation_Click(object sender, EventArgs e)
        {
            // Each button handler passes its sender and a parameterless work method to FormBase's
            // HandleClick. Exceptions thrown by the work, such as NeedMoreDataException from
            // QtyEntered, go up through that call.
            HandleClick(sender, LocationClick);
        }

        private void LocationClick()
        {
            // Only the line's own pick locations are offered. A null result means nothing was
            // chosen, and the pick is left as it was.
            LocationMaster location = LocationHelper.SelectLocation(_order.GetMessage(OrderMessage.SelectLocation),
                                                                    _line.GetPickLocations());
            if (location == null) return;

            SetLocation(location);
            UpdateScreen();
        }

        private void btnColour_Click(object sender, EventArgs e)
        {
            HandleClick(sender, Colour);
        }

        private void Colour()
        {
            // The restriction is on when ColourRestricted is non-zero. Otherwise the user may
            // enter a colour that is not in the line's list.
            string selected = FormInput.SelectOrEnter((_line.GetItemMaster().ColourRestricted != 0), _order.GetMessage(OrderMessage.SelectColour), _line.GetColours());
            // An empty selection means the user backed out, and the pick is left unchanged. The
            // same rule applies to every selector below.
            if (selected != "")
            {
                _pick.ItemColour = selected;
                UpdateScreen();
            }
        }

        private void btnRevision_Click(object sender, EventArgs e)
        {
            HandleClick(sender, Revision);
        }

        private void Revision()
        {
            // Revision, like unit of measure, is always restricted to the listed values.
            string selected = FormInput.SelectOrEnter(true, _order.GetMessage(OrderMessage.SelectRevision), _line.GetRevisions());
            if (selected != "")
            {
                _pick.RevisionNo = selected;
                UpdateScreen();
            }
        }

        private void btnSize_Click(object sender, EventArgs e)
        {
            HandleClick(sender, SizeClick);
        }

        private void SizeClick()
        {
            // Same pattern as Colour, with SizeRestricted choosing whether only the listed sizes
            // are accepted.
            string selected = FormInput.SelectOrEnter((_line.GetItemMaster().SizeRestricted != 0), _order.GetMessage(OrderMessage.SelectSize), _line.GetSizes());
            if (selected != "")
            {
                _pick.ItemSize = selected;
                UpdateScreen();
            }
        }

        private void btnBatch_Click(object sender, EventArgs e)
        {
            HandleClick(sender, BatchClick);
        }

        private void BatchClick()
        {
            // Same pattern, with BatchRestricted and the line's batch list.
            string selected = FormInput.SelectOrEnter((_line.GetItemMaster().BatchRestricted != 0), _order.GetMessage(OrderMessage.SelectBatch), _line.GetBatches());
            if (selected != "")
            {
                _pick.BatchNo = selected;
                UpdateScreen();
            }
        }

        private void btnGrade_Click(object sender, EventArgs e)
        {
            HandleClick(sender, Grade);
        }

        private void Grade()
        {
            // Same pattern, with GradeRestricted and the line's grade list.
            string selected = FormInput.SelectOrEnter((_line.GetItemMaster().GradeRestricted != 0),
                                                      _order.GetMessage(OrderMessage.SelectGrade), _line.GetGrades());
            if (selected != "")
            {
                _pick.ItemGrade = selected;
                UpdateScreen();
            }
        }

        private void btnExpiry_Click(object sender, EventArgs e)
        {
            HandleClick(sender, ExpiryClick);
        }

        private void ExpiryClick()
        {
            DateTime expiry = FormInput.GetDateTime(_order.GetMessage(OrderMessage.SelectExpiryDate));
            // DateTime.MinValue means no date was chosen, and the expiry is left unchanged.
            if (expiry != DateTime.MinValue)
            {
                // ExpiryDate is nullable. Once set, UpdateScreen shows it in the fixed
                // day/month/year format.
                _pick.ExpiryDate = expiry;
                UpdateScreen();
            }
        }

        private void btnSelectUoM_Click(object sender, EventArgs e)
        {
            HandleClick(sender, SelectUoM);
        }

        private void SelectUoM()
        {
            // The line's units are offered. After the refresh, the chosen unit also becomes the
            // text on the unit button.
            string selected = FormInput.SelectOrEnter(
                true,
                _order.GetMessage(OrderMessage.SelectUnitOfMeasure), _line.GetUnits());
            if (selected != "")
            {
                _pick.ItemUnit = selected;
                UpdateScreen();
            }
        }

        /// <summary>
        /// Closes without setting a result, so the modal dialog ends with Cancel and Execute
        /// returns false.
        /// </summary>
        protected override void OnLKey()
        {
            base.OnLKey();
            Close();
        }

        private void btnSelect_Click(object sender, EventArgs e)
        {
            // Runs the same entry path as pressing Enter, but leaves PickEntry and the barcode
            // translation state as they were.
            HandleClick(sender, CheckForEnterClick);
        }

        private void CheckForEnterClick()
        {
            // Both checks run independently, but InitialiseScreen makes exactly one of the
            // quantity and serial panels visible.
            if (tbQty.Visible)
            {
                QtyEntered();
            }

            if (tbSerial.Visible)
            {
                SerialEntered();
            }
        }

        private void btnViewPickings_Click(object sender, EventArgs e)
        {
            HandleClick(sender, ViewPickings);
        }

        private void btnViewInventory_Click(object sender, EventArgs e)
        {
            HandleClick(sender, ViewInventory);
        }

        private void tbQty_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter with an empty quantity does nothing. The barcode translation state is reset
            // because this entry is keyed by hand.
            if ((e.KeyValue != (int)Keys.Enter) || (tbQty.Text == ""))
                return;

            _pick.PickEntry = "M";
            BarcodeTranslation.Reset();
            HandleClick(sender, QtyEntered);
        }

        private void tbSerial_KeyDown(object sender, KeyEventArgs e)
        {
            // Unlike the quantity box, Enter here is passed on even when the box is empty, and
            // SerialEntered then ignores the blank serial.
            if (e.KeyValue != (int)Keys.Enter)
                return;
            _pick.PickEntry = "M";
            HandleClick(sender, SerialEntered);
        }

        /// <summary>
        /// Copies only the two codes. Callers must call UpdateScreen afterwards to show them, as
        /// every caller here does.
        /// </summary>
        private void SetLocation(LocationMaster m)
        {
            _pick.Location = m.LocationCode;
            _pick.Warehouse = m.WarehouseCode;
        }

        /// <summary>
        /// Scans are tried in a fixed order: carton (only when the order needs packing), pallet
        /// (only if allowed), location, serial, then an item barcode for this line. Anything else
        /// raises an unrecognised-barcode error, shown through HandleException.
        /// </summary>
        protected override void OnBarcode(string barcode, string symbology)
        {
            try
            {
                // Because a carton scan returns here, a carton barcode is never read as a
                // location, serial or item code while the order needs packing.
                if (_line.GetLineOrder().NeedsPacking())
                {
                    if (Carton.IsCartonBarcode(barcode))
                    {
                        _order.SetCurrentCarton(barcode);
                        Beeper.PlayCartonScanned();
                        return;
                    }
                }

                if (_uiconfig.PalletsAllowed)
                {
                    if (Pallet.IsPalletBarcode(barcode))
                    {
                        // A pallet scan becomes the location, in warehouse "Main".
                        _pick.Warehouse = "Main";
                        _pick.Location = barcode;
                        UpdateScreen();
                        return;
                    }
                }

                if (LocationHelper.IsLocationBarcode(barcode))
                {
                    // A location-style barcode that matches no location is dropped silently and
                    // does not fall through to the serial or item checks.
                    LocationMaster m = LocationHelper.FindByBarcode(barcode);
                    if (m == null)
                        return;
                    SetLocation(m);
                    UpdateScreen();
                    return;
                }

                // On a serial-tracked line, every remaining barcode is taken as a serial. The
                // item-barcode path below is therefore reached only for lines without a serial
                // panel.
                if (tbSerial.Visible)
                {
                    // An empty symbology is taken as keyed entry ("M"), otherwise as a scan ("B").
                    _pick.PickEntry = (String.IsNullOrEmpty(symbology) ? "M" : "B");
                    tbSerial.Text = barcode;

                    // With translation mode 4, the serial taken from the translated barcode
                    // replaces the raw scan text.
                    if ((ProgramSettings.Instance.BarcodeTranslation == 4) && (!String.IsNullOrEmpty(BarcodeTranslation.Serial)))
                    {
                        tbSerial.Text = BarcodeTranslation.Serial;
                    }


                    SerialEntered();
                    return;
                }

                if (_line != null)
                {
                    // A null result falls through to the unrecognised-barcode error below.
                    IPick p = _line.CreatePickByBarcode(barcode);
                    if (p != null)
                    {
                        // Fields from the scanned pick overwrite the current ones only when they
                        // are non-empty. The unit is always taken from the scan, even when it is
                        // empty.
                        tbQty.Text = p.Qty.ToString(CultureInfo.InvariantCulture);
                        _pick.ItemUnit = p.ItemUnit;
                        if (!String.IsNullOrEmpty(p.ItemColour))
                        {
                            _pick.ItemColour = p.ItemColour;
                        }
                        if (!String.IsNullOrEmpty(p.ItemGrade))
                        {
                            _pick.ItemGrade = p.ItemGrade;
                        }
                        if (!String.IsNullOrEmpty(p.ItemSize))
                        {
                            _pick.ItemSize = p.ItemSize;
                        }
                        if (!String.IsNullOrEmpty(p.BatchNo))
                        {
                            _pick.BatchNo = p.BatchNo;
                        }
                        if (!String.IsNullOrEmpty(p.RevisionNo))
                        {
                            _pick.RevisionNo = p.RevisionNo;
                        }

                        // The entry mode is set after the copies. QtyEntered then validates and
                        // adds the pick exactly as it does for a typed quantity.
                        _pick.PickEntry = "B";

                        QtyEntered();
                        // The box still holds the scanned quantity and is selected, so the next
                        // keystroke replaces it.
                        tbQty.SelectAll();
                        tbQty.Focus();

                        return;
                    }
                }

                // Thrown inside the try so that HandleException shows the line-specific message.
                // The same catch also reports NeedMoreDataException and other errors from
                // QtyEntered and SerialEntered.
                throw new Exception(_order.GetMessage(OrderMessage.Error_UnrecognisedBarcodeForSelectedLine));
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Public, but called here only from AddPick after IsValidPick reports an over-pick. A
        /// Prompt answered with Yes returns normally, the same as Allow.
        /// </summary>
        public void HandleOverPicks()
        {
            // AllowOverPick Prompt asks the user, Allow allows the over-pick silently, and any other
            // value rejects it with OverPickedException.
            if (_uiconfig.AllowOverPick == OverPickMode.Prompt)
            {
                if (!FormMessage.YesNo(_order.GetMessage(OrderMessage.PromptToAllowOverpick)))
                {
                    throw (new CancelException());
                }
            }
            else if (_uiconfig.AllowOverPick == OverPickMode.Allow)
            {
                return;
            }
            else
            {
                throw (new OverPickedException());
            }
        }

        /// <summary>
        /// Both callers pass the _pick field, so the pick added here is the same object that
        /// OnPickEntered receives.
        /// </summary>
        private void AddPick(IPick pick)
        {
            try
            {
                try
                {
                    // Only an over-pick is handled here; any other validation exception goes to
                    // the caller. HandleOverPicks either returns (the pick goes ahead) or throws
                    // CancelException, which ends this method quietly.
                    _line.IsValidPick(pick);
                }
                catch (OverPickedException)
                {
                    HandleOverPicks();
                }

                // The progress text is shown for the duration of the line's AddPick call and
                // cleared right after it.
                ProgressMessage = _order.GetMessage(OrderMessage.UploadOnAddPick);

                _line.AddPick(pick);

                ProgressMessage = "";

                // With a handler attached, the handler decides the dialog result; None keeps the
                // form open and the screen is refreshed for the next pick.
                if (OnPickEntered != null)
                {
                    DialogResult r = OnPickEntered(this, _line, _pick);
                    if (r != DialogResult.None)
                        DialogResult = r;
                    // The screen is refreshed even when the handler returned a result that closes
                    // the form.
                    UpdateScreen();
                }
                else
                {
                    // With no handler, a completed line closes with OK. A non-serial line closes
                    // with Cancel after one pick. A serial line stays open so further serials can
                    // be scanned.
                    if (_line.IsCompleted())
                    {
                        DialogResult = DialogResult.OK;
                        Close();
                    }
                    else
                    {
                        if (_line.GetItemMaster().SerialTracked == 0)
                        {
                            // Cancel here does not mean the pick failed. The pick was added, but
                            // Execute returns false because the line is not complete yet.
                            DialogResult = DialogResult.Cancel;
                            Close();
                        }
                        else
                        {
                            UpdateScreen();
                        }
                    }
                }
            }
            catch (CancelException)
            {
                // nothing
            }
            finally
            {
                // Clears the progress text even when AddPick or the over-pick prompt throws.
                ProgressMessage = "";
            }
        }

        /// <summary>
        /// For example, " 3 " is trimmed and stored as 3. "abc" or "0" leaves Qty at 0 and adds
        /// "quantity" to the needed fields, and IsValidPick may add others after it.
        /// </summary>
        private void QtyEntered()
        {
            // Missing fields are gathered from both the quantity parse and the line's own check,
            // so the user sees every missing field in one message rather than one per attempt.
            NeedMoreDataException needMoreDataException = new NeedMoreDataException();

            try
            {
                // Qty is cleared first so a failed parse or a zero entry leaves no stale quantity
                // on the pick when IsValidPick runs.
                _pick.Qty = 0;
                // Read as it is written into the box, in the invariant culture.
                double qty = Double.Parse(tbQty.Text.Trim(), CultureInfo.InvariantCulture);
                // Zero is treated like an unparsable entry and reported as a missing "quantity".
                if (qty == 0)
                {
                    throw (new Exception());
                }
                _pick.Qty = qty;
            }
            catch (Exception)
            {
                needMoreDataException.NeededFields.Add("quantity");
            }

            try
            {
                _line.IsValidPick(_pick);
            }
            catch (NeedMoreDataException x)
            {
                // add needed fields to our exception

                needMoreDataException.NeededFields.AddRange(x.NeededFields);
                // but try and fix the sequence (locations should come first)
                int index = needMoreDataException.NeededFields.IndexOf("location");
                // Moves "location" to the front so it is asked for first; index 0 already is the
                // front, and -1 means it was not needed.
                if (index > 0)
                {
                    // For example, ["quantity", "batch", "location"] gives index 2 and becomes
                    // ["location", "quantity", "batch"].
                    needMoreDataException.NeededFields.RemoveAt(index);
                    needMoreDataException.NeededFields.Insert(0, "location");
                }
            }
            catch (OverPickedException)
            {
                // Left to AddPick, which asks, allows or refuses as AllowOverPick says.
            }

            // Throwing here stops before AddPick. The exception reaches HandleClick or OnBarcode's
            // catch, depending on which one called this method.
            if (needMoreDataException.NeededFields.Count > 0)
            {
                throw (needMoreDataException);
            }

            AddPick(_pick);
        }

        /// <summary>
        /// Unlike QtyEntered, this does not gather needed fields. If AddPick throws anything other
        /// than CancelException, this method stops before the clearing below, so the serial stays
        /// in the box.
        /// </summary>
        private void SerialEntered()
        {
            string serial = tbSerial.Text.Trim();
            // A blank serial is ignored rather than reported.
            if (serial == "")
            {
                return;
            }

            _pick.SerialNo = serial;
            // A serial number always stands for exactly one unit.
            _pick.Qty = 1;

            AddPick(_pick);

            // The serial is cleared after each add so the next scan starts empty. The same _pick
            // object is reused for every serial on the line.
            _pick.SerialNo = null;
            tbSerial.Text = _pick.SerialNo;

            UpdateScreen();
        }

        /// <summary>
        /// Shows the line's existing picks. The row the user selects, if any, is not used.
        /// </summary>
        private void ViewPickings()
        {
            if (_line != null)
            {
                FormSelect f = new FormSelect();
                f.Execute(_order.GetMessage(OrderMessage.ViewPickings), _line.GetPicks().Cast<object>());
                // A new FormSelect is built on every call and disposed as soon as it returns.
                f.Dispose();
            }
        }

        private void ViewInventory()
        {
            if (_line != null)
            {
                FormSelect f = new FormSelect();
                f.SetDataRows(1);
                object selected = f.Execute(_order.GetMessage(OrderMessage.ViewInventory), _line.GetInventory().Cast<object>());
                // Inventory is always shown, but a selected row fills the pick only when picking
                // from inventory is allowed.
                if (_line.GetLineOrder().GetUiConfiguration().AllowPickFromInventory)
                {
                    if (selected != null)
                    {
                        // The cast relies on every row from GetInventory being an Inventory
                        // object.
                        Inventory i = (Inventory)selected;

                        // The unit is copied even when empty, unlike the attributes below, which
                        // are copied only when they have a value.
                        _pick.ItemUnit = i.InventoryUnit;

                        if (!String.IsNullOrEmpty(i.ItemColour))
                        {
                            _pick.ItemColour = i.ItemColour;
                        }
                        if (!String.IsNullOrEmpty(i.ItemGrade))
                        {
                            _pick.ItemGrade = i.ItemGrade;
                        }
                        if (!String.IsNullOrEmpty(i.ItemSize))
                        {
                            _pick.ItemSize = i.ItemSize;
                        }
                        // Batch and expiry are not copied when the server handles them, matching
                        // how their panels are hidden.
                        if ((!String.IsNullOrEmpty(i.BatchNo)) && !_line.GetLineOrder().GetUiConfiguration().ItemBatchHandledByServer)
                        {
                            _pick.BatchNo = i.BatchNo;
                        }
                        if (!String.IsNullOrEmpty(i.RevisionNo))
                        {
                            _pick.RevisionNo = i.RevisionNo;
                        }
                        if (i.ExpiryDate.HasValue && !(_line.GetLineOrder().GetUiConfiguration().ItemExpiryHandledByServer))
                        {
                            _pick.ExpiryDate = i.ExpiryDate;
                        }
                        // Location from inventory is skipped when the configuration ignores
                        // location.
                        if (!_uiconfig.ItemIgnoreLocation)
                        {
                            _pick.Warehouse = i.WarehouseCode;
                            _pick.Location = i.LocationCode;
                        }

                        // Refreshes only when a row was taken. Without a selection, the pick and
                        // the screen are left unchanged.
                        UpdateScreen();
                    }
                }
                // Disposed whether or not a row was selected or picking from inventory is allowed.
                f.Dispose();
            }
        }
    }
#pragma warning restore 168
}
