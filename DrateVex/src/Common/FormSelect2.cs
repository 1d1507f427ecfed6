/*
 * Shows a list of rows, each carrying an object in its Tag, and returns the Tag of the chosen row
 * from Execute. A caller can refill the list through Update. Taps on a row and the Select button
 * go to Select, and scans arrive through the OnBarcode override. Both paths ask the caller's
 * delegate for a ResultListSelect, which removes a row, closes the dialog with OK, or closes it
 * with Cancel. The Sync button only raises OnReloadObjects. The list's selection is the shared
 * state that Execute reads after ShowDialog returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DrateVex.Common;

namespace DrateVex.Common
{
    /// <summary>
    /// Pick list dialog; callers hook the delegates to decide, per tap or scan, whether an item is
    /// removed, returned or the dialog closes.
    /// </summary>
    internal class FormSelect2 : FormBase
    {
        /// <summary>
        /// Raised by the Sync button. When it is null, the button does nothing.
        /// </summary>
        internal EventHandler OnReloadObjects;

        /// <summary>
        /// When this is null, OnBarcode ignores scans entirely.
        /// </summary>
        internal OnBarcodeEvent OnBarcodeScanned;
        /// <summary>
        /// When this is null, any tapped row closes the dialog with OK.
        /// </summary>
        internal OnObjectSelectedHandler OnObjectSelected;

        /// <summary>
        /// Raised from InitialiseScreenAfterLoading, after the list has been given focus.
        /// </summary>
        public EventHandler OnFormLoadedAndReady;

        /// <summary>
        /// Exposes the Sync button's enabled state directly, so disabling it shuts off the reload
        /// path from the button.
        /// </summary>
        internal Boolean SyncEnabled
        {
            get { return btnSync.Enabled; }
            set { btnSync.Enabled = value; }
        }

        /// <summary>
        /// The handler gets the list itself so it can change the selection; the form then acts on
        /// whatever is selected after it returns.
        /// </summary>
        internal delegate ResultListSelect OnBarcodeEvent(object o, ListView list, string barcode, string symbology);

        /// <summary>
        /// The lvi argument is the tapped row and t is that row's Tag. The returned value drives
        /// the rest of Select.
        /// </summary>
        internal delegate ResultListSelect OnObjectSelectedHandler(object o, ListViewItem lvi, object t);
        internal FormSelect2()
        {
            BarcodeEnabled = true;
            InitializeComponent();
        }

        protected override void InitialiseScreenAfterLoading()
        {
            base.InitialiseScreenAfterLoading();
            listViewLines1.Focus();
            // BeginInvoke defers the handler until the load sequence has finished, so it runs
            // against a fully shown form.
            if (OnFormLoadedAndReady != null) BeginInvoke(OnFormLoadedAndReady, this, EventArgs.Empty);
        }

        private void listViewLines1_SelectedIndexChanged(object sender, EventArgs e){
            // btnSelect starts disabled in the designer, so it is usable only once a row is
            // selected.
            btnSelect.Enabled = listViewLines1.SelectedIndices.Count > 0;
           
        }

        /// <summary>
        /// Reuses existing rows by index and only sets their Tag, so the list is not rebuilt; extra
        /// rows are dropped from the end afterwards.
        /// </summary>
        public void Update<T>(IEnumerable<T> orders)
        {
            Cursor.Current = Cursors.WaitCursor;
            listViewLines1.BeginUpdate();
            int i = 0;
            foreach (T t in orders)
            {
                // Grows the list only when the sequence is longer than the current rows, e.g. 5
                // rows and 7 items adds two.
                if (i + 1 > listViewLines1.Items.Count)
                {
                    var lvi = new ListViewItem { Tag = t };
                    listViewLines1.Items.Add(lvi);
                }
                else
                {
                    // A reused row keeps its selected state, so a row that was selected before the
                    // refresh now carries the new Tag.
                    listViewLines1.Items[i].Tag = t;
                }
                i++;
            }
            // Trims surplus rows from the end, e.g. 7 rows and 4 items removes the last three; an
            // empty sequence clears the list.
            while (i < listViewLines1.Items.Count)
            {
                listViewLines1.Items.RemoveAt(listViewLines1.Items.Count - 1);
            }
            listViewLines1.EndUpdate();
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Returns the Tag of the selected row on OK, else null; an OK result with no selection
        /// would throw on SelectedIndices[0].
        /// </summary>
        internal T Execute<T>(string title) where T : class
        {
            lblTitle.Text = title;
            ShowDialog();
            return DialogResult == DialogResult.OK ? (T)listViewLines1.Items[listViewLines1.SelectedIndices[0]].Tag : default(T);
        }


        /// <summary>
        /// Returns the first selected row, or null when none is selected. Select and OnBarcode both
        /// depend on this null check before acting.
        /// </summary>
        private ListViewItem GetSelectedItem()
        {
            if (listViewLines1.SelectedIndices.Count < 1) return null;
            return listViewLines1.Items[listViewLines1.SelectedIndices[0]];
        }

        /// <summary>
        /// Row activation on the list and the Select button are both wired to this handler.
        /// </summary>
        private void miSelect_Click(object sender, EventArgs e)
        {
            HandleClick(sender, Select);
        }

        private void btnSync_Click(object sender, EventArgs e)
        {
            HandleClick(sender, Sync);
        }

        /// <summary>
        /// Without an OnObjectSelected handler, any selection closes the dialog with OK so Execute
        /// can return its Tag.
        /// </summary>
        private void Select()
        {
            ListViewItem lvi = GetSelectedItem();
            if (lvi == null) return;
            if (OnObjectSelected == null)
            {
                DialogResult = DialogResult.OK;
                Close();
                return;
            }
            // The handler's result decides what happens to the row: removed, accepted with OK, or
            // the dialog closed as Cancel.
            var result = OnObjectSelected(this, lvi, lvi.Tag);

            // The three results are checked in turn. Any other value leaves both the row and the
            // dialog as they are.
            if (result == ResultListSelect.RemoveItem)
            {
                listViewLines1.Items.Remove(lvi);
            }
            if (result == ResultListSelect.SelectAndReturn)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            if (result == ResultListSelect.Return)
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        /// <summary>
        /// Only raises the event; the form itself does not reload anything.
        /// </summary>
        private void Sync()
        {
            if (OnReloadObjects != null)
                OnReloadObjects(this, EventArgs.Empty);
        }

        /// <summary>
        /// Exceptions from the scan handler are caught here so a bad scan does not escape the
        /// barcode callback.
        /// </summary>
        protected override void OnBarcode(string barcode, string symbology)
        {
            try
            {
                if (OnBarcodeScanned != null)
                {
                    ResultListSelect result = OnBarcodeScanned(this, listViewLines1, barcode, symbology);
                    // RemoveItem removes whichever row the handler left selected, and nothing if
                    // no row is selected.
                    if (result == ResultListSelect.RemoveItem)
                    {
                        ListViewItem lvi = GetSelectedItem();
                        if (lvi == null) return;
                        listViewLines1.Items.Remove(lvi);
                    }
                    // Closes with OK only if the handler left a row selected, since Execute reads
                    // the first selected index.
                    if (result == ResultListSelect.SelectAndReturn)
                    {
                        ListViewItem lvi = GetSelectedItem();
                        if (lvi == null) return;
                        DialogResult = DialogResult.OK;
                        Close();
                    }
                    // Closes with Cancel, so Execute returns null even when a row is still
                    // selected.
                    if (result == ResultListSelect.Return)
                    {
                        DialogResult = DialogResult.Cancel;
                        Close();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Disposed in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListViewLines listViewLines1;
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Disabled until listViewLines1_SelectedIndexChanged sees a selection.
        /// </summary>
        private OpenNETCF.Windows.Forms.ButtonEx btnSelect;
        private OpenNETCF.Windows.Forms.ButtonEx btnSync;
        /// <summary>
        /// Hidden and has no click handler.
        /// </summary>
        private OpenNETCF.Windows.Forms.ButtonEx button3;
        /// <summary>
        /// Its DialogResult of Cancel closes the modal dialog without any handler, so Execute then
        /// returns null.
        /// </summary>
        private OpenNETCF.Windows.Forms.ButtonEx btnBack;
        private System.Windows.Forms.Label lblTitle;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// ItemActivate and btnSelect.Click are both wired to miSelect_Click. The SetChildIndex
        /// calls leave the list at index 0, so it is docked last and fills the space between the
        /// title and the bottom panel.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSelect2));
            this.listViewLines1 = new System.Windows.Forms.ListViewLines();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnSync = new OpenNETCF.Windows.Forms.ButtonEx();
            this.btnSelect = new OpenNETCF.Windows.Forms.ButtonEx();
            this.button3 = new OpenNETCF.Windows.Forms.ButtonEx();
            this.btnBack = new OpenNETCF.Windows.Forms.ButtonEx();
            this.lblTitle = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // listViewLines1
            // 
            this.listViewLines1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewLines1.Location = new System.Drawing.Point(0, 20);
            this.listViewLines1.Name = "listViewLines1";
            this.listViewLines1.Size = new System.Drawing.Size(638, 385);
            this.listViewLines1.TabIndex = 0;
            this.listViewLines1.ItemActivate += new System.EventHandler(this.miSelect_Click);
            this.listViewLines1.SelectedIndexChanged += new System.EventHandler(this.listViewLines1_SelectedIndexChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnSync);
            this.panel1.Controls.Add(this.btnSelect);
            this.panel1.Controls.Add(this.button3);
            this.panel1.Controls.Add(this.btnBack);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 405);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(638, 50);
            // 
            // btnSync
            // 
            this.btnSync.AutoSize = true;
            this.btnSync.BackColor = System.Drawing.Color.White;
            this.btnSync.BorderColor = System.Drawing.Color.Black;
            this.btnSync.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.btnSync.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnSync.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.btnSync.Image = ((System.Drawing.Image)(resources.GetObject("btnSync.Image")));
            this.btnSync.Location = new System.Drawing.Point(518, 0);
            this.btnSync.Name = "btnSync";
            this.btnSync.Size = new System.Drawing.Size(60, 50);
            this.btnSync.TabIndex = 8;
            this.btnSync.TransparentImage = false;
            this.btnSync.Click += new System.EventHandler(this.btnSync_Click);
            // 
            // btnSelect
            // 
            this.btnSelect.AutoSize = false;
            this.btnSelect.BackColor = System.Drawing.Color.White;
            this.btnSelect.BorderColor = System.Drawing.Color.Black;
            this.btnSelect.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.btnSelect.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnSelect.Enabled = false;
            this.btnSelect.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.btnSelect.Image = ((System.Drawing.Image)(resources.GetObject("btnSelect.Image")));
            this.btnSelect.Location = new System.Drawing.Point(578, 0);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(60, 50);
            this.btnSelect.TabIndex = 11;
            this.btnSelect.TransparentImage = false;
            this.btnSelect.Click += new System.EventHandler(this.miSelect_Click);
            // 
            // button3
            // 
            this.button3.AutoSize = false;
            this.button3.BackColor = System.Drawing.Color.White;
            this.button3.BorderColor = System.Drawing.Color.Black;
            this.button3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.button3.Dock = System.Windows.Forms.DockStyle.Left;
            this.button3.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.button3.Image = ((System.Drawing.Image)(resources.GetObject("button3.Image")));
            this.button3.Location = new System.Drawing.Point(60, 0);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(60, 50);
            this.button3.TabIndex = 10;
            this.button3.TransparentImage = false;
            this.button3.Visible = false;
            // 
            // btnBack
            // 
            this.btnBack.AutoSize = false;
            this.btnBack.BackColor = System.Drawing.Color.White;
            this.btnBack.BorderColor = System.Drawing.Color.Black;
            this.btnBack.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.btnBack.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnBack.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnBack.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.btnBack.Image = ((System.Drawing.Image)(resources.GetObject("btnBack.Image")));
            this.btnBack.Location = new System.Drawing.Point(0, 0);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(60, 50);
            this.btnBack.TabIndex = 9;
            this.btnBack.TransparentImage = false;
            // 
            // lblTitle
            // 
            this.lblTitle.BackColor = System.Drawing.Color.FromArgb(128, 192, 255);
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lblTitle.Location = new System.Drawing.Point(0, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(638, 20);
            this.lblTitle.Text = "PICK ORDER";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // FormSelect2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.Controls.Add(this.listViewLines1);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.panel1);
            this.KeyPreview = true;
            this.Name = "FormSelect2";
            this.Text = "frmSelect";
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.lblTitle, 0);
            this.Controls.SetChildIndex(this.listViewLines1, 0);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
