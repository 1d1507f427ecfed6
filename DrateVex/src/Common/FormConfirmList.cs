/*
 * Shows a titled list of row objects in a full-screen dialog and reports whether the user pressed
 * Confirm. Back and the L key close it without setting the flag, so Execute returns false for
 * them.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DrateVex.Common
{
    /// <summary>
    /// Lists rows for the user to check; Confirm accepts them, Back or the L key declines.
    /// </summary>
    internal class FormConfirmList : FormBase
    {
        private Label lblTitle;
        private CustomListView lvRows;
        private Panel pnlButtons;
        private Button btnConfirm;
        private Button btnBack;
        private bool _confirmed;

        void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.lvRows = new CustomListView();
            this.pnlButtons = new Panel();
            this.btnConfirm = new Button();
            this.btnBack = new Button();
            this.SuspendLayout();
            this.lblTitle.BackColor = Color.FromArgb(128, 192, 255);
            this.lblTitle.Dock = DockStyle.Top;
            this.lblTitle.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            this.lblTitle.Size = new Size(240, 20);
            this.lvRows.Dock = DockStyle.Fill;
            this.btnBack.Dock = DockStyle.Left;
            this.btnBack.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.btnBack.Size = new Size(120, 36);
            this.btnBack.Text = "Back";
            this.btnBack.Click += (s, e) => Close();
            this.btnConfirm.Dock = DockStyle.Fill;
            this.btnConfirm.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.btnConfirm.Text = "Confirm";
            this.btnConfirm.Click += (s, e) => { _confirmed = true; Close(); };
            this.pnlButtons.Dock = DockStyle.Bottom;
            this.pnlButtons.Size = new Size(240, 36);
            this.pnlButtons.Controls.Add(this.btnConfirm);
            this.pnlButtons.Controls.Add(this.btnBack);
            this.ClientSize = new Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.lvRows);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.pnlButtons);
            this.FormBorderStyle = FormBorderStyle.None;
            this.WindowState = FormWindowState.Maximized;
            this.ResumeLayout(false);
        }

        internal FormConfirmList()
        {
            InitializeComponent();
        }

        protected override void OnLKey()
        {
            base.OnLKey();
            Close();
        }

        /// <summary>
        /// Shows the rows, each drawn by its own renderer; true when the user confirms.
        /// </summary>
        internal bool Execute(string title, IEnumerable<object> rows)
        {
            lblTitle.Text = title;
            lvRows.BeginUpdate();
            // Each row is shown by its ToString text and kept whole in the item's Tag. BeginUpdate
            // and EndUpdate around the loop stop the list from redrawing once per row.
            foreach (var row in rows)
                lvRows.Items.Add(new ListViewItem(row.ToString()) { Tag = row });
            lvRows.EndUpdate();
            ShowDialog();
            return _confirmed;
        }
    }
}
