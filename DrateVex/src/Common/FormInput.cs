/*
 * One dialog serves two prompts, chosen by the static helper that builds it. SelectOrEnter fills a
 * tappable list and a text box; GetDateTime hides both and shows only a date picker. Ok tells the
 * modes apart by whether the picker is visible. A list tap, Enter in the text box and OK all end
 * in Choose, which sets Result and closes the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DrateVex.Common
{
    /// <summary>
    /// Asks for one value: chosen from a list (or typed, where the list does not restrict it), or
    /// a date. Back or the L key cancels.
    /// </summary>
    internal class FormInput : FormBase
    {
        private Label lblTitle;
        private ListViewMenu lvValues;
        private TextBox tbValue;
        private DateTimePicker dtpValue;
        private Panel pnlButtons;
        private Button btnOk;
        private Button btnBack;
        private bool _restricted;
        /// <summary>
        /// Stays DateTime.MinValue unless OK is pressed in date mode, so GetDateTime returns
        /// MinValue when the user goes back.
        /// </summary>
        private DateTime _date = DateTime.MinValue;

        void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.lvValues = new ListViewMenu();
            this.tbValue = new TextBox();
            this.dtpValue = new DateTimePicker();
            this.pnlButtons = new Panel();
            this.btnOk = new Button();
            this.btnBack = new Button();
            this.SuspendLayout();
            this.lblTitle.BackColor = Color.FromArgb(128, 192, 255);
            this.lblTitle.Dock = DockStyle.Top;
            this.lblTitle.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            this.lblTitle.Size = new Size(240, 20);
            this.lvValues.Dock = DockStyle.Fill;
            this.lvValues.Activation = ItemActivation.OneClick;
            this.lvValues.ItemActivate += (s, e) => HandleClick(s, () => Choose(lvValues.FocusedItem.Text));
            this.tbValue.Dock = DockStyle.Top;
            this.tbValue.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            this.tbValue.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) HandleClick(s, Ok); };
            this.dtpValue.Dock = DockStyle.Top;
            this.dtpValue.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            this.dtpValue.Format = DateTimePickerFormat.Custom;
            this.dtpValue.CustomFormat = "dd/MM/yyyy";
            this.dtpValue.Visible = false;
            this.btnBack.Dock = DockStyle.Left;
            this.btnBack.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.btnBack.Size = new Size(120, 36);
            this.btnBack.Text = "Back";
            this.btnBack.Click += (s, e) => Close();
            this.btnOk.Dock = DockStyle.Fill;
            this.btnOk.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.btnOk.Text = "OK";
            this.btnOk.Click += (s, e) => HandleClick(s, Ok);
            this.pnlButtons.Dock = DockStyle.Bottom;
            this.pnlButtons.Size = new Size(240, 36);
            this.pnlButtons.Controls.Add(this.btnOk);
            this.pnlButtons.Controls.Add(this.btnBack);
            this.ClientSize = new Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.lvValues);
            this.Controls.Add(this.dtpValue);
            this.Controls.Add(this.tbValue);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.pnlButtons);
            this.FormBorderStyle = FormBorderStyle.None;
            this.WindowState = FormWindowState.Maximized;
            this.ResumeLayout(false);
        }

        internal FormInput()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The value chosen, or "" when cancelled.
        /// </summary>
        internal string Result { get; private set; } = "";

        private void Choose(string value)
        {
            Result = value;
            Close();
        }

        private void Ok()
        {
            if (dtpValue.Visible)
            {
                _date = dtpValue.Value.Date;
                Close();
                return;
            }
            string value = tbValue.Text.Trim();
            if (value == "")
                return;
            // Typed text is matched to the list ignoring case, and the listed spelling is
            // returned: typing "abc" against a row "ABC" yields "ABC". Blank input is ignored and
            // leaves the form open. Unmatched text is refused only in restricted mode.
            var listed = lvValues.Items.Cast<ListViewItem>().FirstOrDefault(i => string.Equals(i.Text, value, StringComparison.OrdinalIgnoreCase));
            if (listed != null)
                Choose(listed.Text);
            else if (_restricted)
                FormMessage.Error("'" + value + "' is not in the list.");
            else
                Choose(value);
        }

        protected override void OnLKey()
        {
            base.OnLKey();
            Close();
        }

        internal static string SelectOrEnter(bool restrictToList, string title, IEnumerable<string> values)
        {
            using (var f = new FormInput { Text = title, _restricted = restrictToList })
            {
                f.lblTitle.Text = title;
                // Null and empty values are dropped and repeats removed. Each row gets two empty
                // subitems, so it has three columns like the rows FormMenu builds from three
                // strings.
                foreach (var v in values.Where(v => !string.IsNullOrEmpty(v)).Distinct())
                {
                    var lvi = new ListViewItem(v);
                    lvi.SubItems.Add("");
                    lvi.SubItems.Add("");
                    f.lvValues.Items.Add(lvi);
                }
                f.ShowDialog();
                return f.Result;
            }
        }

        internal static DateTime GetDateTime(string title)
        {
            using (var f = new FormInput { Text = title })
            {
                f.lblTitle.Text = title;
                f.tbValue.Visible = false;
                f.lvValues.Visible = false;
                f.dtpValue.Visible = true;
                f.ShowDialog();
                return f._date;
            }
        }
    }
}
