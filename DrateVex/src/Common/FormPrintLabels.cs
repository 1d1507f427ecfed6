/*
 * Shows an order's item total and a suggested label count, lets the user enter how many carton
 * labels to create, and asks DataComms to create them for the order. Execute fills the screen and
 * blocks in ShowDialog; Enter in the quantity box or the print button runs QtyEntered, which
 * validates the number, creates the labels and closes with OK.
 */
using System;
using System.Windows.Forms;
using DrateVex.Common;
using DrateVex.DataComms;
using DrateVex.Model;
using System.Linq;

namespace DrateVex.Common
{
    internal partial class FormPrintLabels : FormBase
    {
        private IPickableOrder _order;

        internal FormPrintLabels()
        {
            InitializeComponent();
            pnlQty.Visible = true;
            tbQty.Text = "";
        }

        internal bool Execute(IPickableOrder order)
        {
            _order = order;

            // Sums the required quantity over every order line; an order with no lines gives 0.
            double totalQty = (from s in order.GetLines() select s.GetQtyRequired()).Sum();

            // One label per 10 items, rounded up: 23 items gives (23 + 9) / 10 = 3.2, cast to 3.
            lblInfo.Text = string.Format("Order: {0}\r\nItems: {1}\r\nNo. Required Labels: {2}\r\nNo. Printed Labels:{3}", order.GetOrderNumber(), totalQty, (int)((totalQty + 9) / 10), order.GetCartons().Count());
            tbQty.Text = string.Format("{0}", (int)((totalQty + 9) / 10));
            tbQty.SelectAll();
            
            // The bottom-right button also carries DialogResult.OK, so true does not by itself
            // mean labels were created.
            return this.ShowDialog() == DialogResult.OK;
        }

        private void tbQty_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter with a non-empty box triggers printing.
            if (e.KeyValue != (int)Keys.Enter || tbQty.Text == "")
                return;
            QtyEntered();
        }

        void QtyEntered()
        {
            int qtyToPrint;

            try
            {
                // Text that is not a number and values outside 1–100 both reach the catch, which
                // keeps the dialog open with the text selected.
                qtyToPrint = int.Parse(tbQty.Text.Trim());
                if (qtyToPrint <= 0 || qtyToPrint > 100)
                    throw new Exception("");
            }
            catch (Exception e1)
            {
                FormMessage.Error("Invalid number entered! Number can be between 1-100");
                Log.Exception(e1);
                tbQty.SelectAll();
                return;
            }

            ProgressMessage = "Creating Labels\n\rPlease wait...";
            System.Windows.Forms.Application.DoEvents();

            DataComms.DataComms.Instance.CreateLabels(_order.GetOrderNumber(), qtyToPrint);

            ProgressMessage = "";

            FormMessage.Info("Labels created!", 1);
            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void OnLKey()
        {
            base.OnLKey();
            Close();
        }

        private void btnSelectUoM_Click(object sender, EventArgs e)
        {
            HandleClick(this, new FormBase.ClickHandler(QtyEntered));
        }
    }
}
