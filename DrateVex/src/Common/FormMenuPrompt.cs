/*
 * Shows a full-screen, borderless modal menu and reports which entry the user picked. A static
 * Execute call builds the form and fills the list from either plain strings or an IMenuActions
 * source. It then runs the form with ShowDialog and reads Result once the dialog has closed. Each
 * entry's text is split at its first '|' into a first and a third column, with the second column
 * left empty. A single click stores the focused item in Result and closes the form, while the L
 * key clears Result and closes, which Execute reports as -1 or MenuAction.Quit.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using DrateVex.Model;

namespace DrateVex.Common
{
    internal class FormMenuPrompt : FormBase
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListViewMenu listViewMenu1;
        private System.Windows.Forms.Label label2;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            this.listViewMenu1 = new System.Windows.Forms.ListViewMenu();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // listViewMenu1
            // 
            this.listViewMenu1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewMenu1.Location = new System.Drawing.Point(0, 20);
            this.listViewMenu1.Name = "listViewMenu1";
            this.listViewMenu1.Size = new System.Drawing.Size(640, 460);
            this.listViewMenu1.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.FromArgb(128, 192, 255);
            this.label2.Dock = System.Windows.Forms.DockStyle.Top;
            this.label2.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.label2.Location = new System.Drawing.Point(0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(640, 20);
            this.label2.Text = "Menu Title";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // FormMenuPrompt
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.ControlBox = false;
            this.Controls.Add(this.listViewMenu1);
            this.Controls.Add(this.label2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmMenuPrompt";
            this.Text = "MenuTitle";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Null means the menu was cancelled; it is set only by SelectItem and cleared again by
        /// OnLKey.
        /// </summary>
        internal ListViewItem Result { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Execute sets Text through the object initializer before ShowDialog, so the title is
            // already in place when the form loads.
            label2.Text = Text;

            listViewMenu1.ItemActivate += new EventHandler(OnItemSelected);
            // OneClick makes a single tap raise ItemActivate, with no double-click needed.
            listViewMenu1.Activation = ItemActivation.OneClick;
        }

        #region Initializations

        internal FormMenuPrompt()
        {
            InitializeComponent();
        }
        #endregion

        #region Form Event Handlers

        private void SelectItem()
        {
            Result = listViewMenu1.FocusedItem;
            Close();
        }

        private void OnItemSelected(object sender, EventArgs e)
        {
            // SelectItem is passed to the FormBase HandleClick helper rather than being called
            // directly.
            HandleClick(this, SelectItem);
        }

        #endregion

        #region Dialog Handlers
        protected override void OnLKey()
        {
            base.OnLKey();
            Result = null;
            Close();
        }
        #endregion

        #region Dialog Methods

        internal static int Execute(string menutitle, params string[] items)
        {
            using (FormMenuPrompt fr = new FormMenuPrompt() { Text = menutitle })
            {
                fr.UpdateItems(items);
                fr.ShowDialog();

                // Index is the item's position in the items array, so picking the third string
                // returns 2.
                return fr.Result == null ? -1 : fr.Result.Index;
            }
        }

        internal static MenuAction Execute(string menutitle, IMenuActions imenu)
        {
            using (FormMenuPrompt fr = new FormMenuPrompt() { Text = menutitle })
            {
                fr.UpdateItems(imenu);
                fr.ShowDialog();

                // The cast relies on UpdateItems(IMenuActions) having stored each MenuAction in
                // the item's Tag.
                return fr.Result != null ? (MenuAction)fr.Result.Tag : MenuAction.Quit;
            }
        }

        private void UpdateItems(IEnumerable<string> items)
        {
            listViewMenu1.Items.Clear();
            foreach (string s in items)
            {
                int iPos = s.IndexOf("|", StringComparison.Ordinal);
                // For example, "Open|F1" gives "Open" in the first column and "F1" in the third,
                // while "Exit" gives "Exit" and an empty third column.
                ListViewItem lvi = new ListViewItem(s.Substring(0, iPos != -1 ? iPos : s.Length));
                lvi.SubItems.Add("");
                lvi.SubItems.Add(iPos != -1 ? s.Substring(iPos + 1) : "");

                listViewMenu1.Items.Add(lvi);
            }
        }

        private void UpdateItems(IMenuActions ma)
        {
            listViewMenu1.Items.Clear();
            foreach (MenuAction a in ma.GetMenuActions())
            {
                string s = ma.GetMenuActionText(a);
                int iPos = s.IndexOf("|", StringComparison.Ordinal);
                ListViewItem lvi = new ListViewItem(s.Substring(0, iPos != -1 ? iPos : s.Length));
                lvi.SubItems.Add("");
                lvi.SubItems.Add(iPos != -1 ? s.Substring(iPos + 1) : "");
                lvi.Tag = a;
                listViewMenu1.Items.Add(lvi);
            }
        }
        #endregion

    }
}
