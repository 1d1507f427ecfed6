/*
 * Barcode test form: the constructor turns barcode input on, and each scan, after the base handler
 * runs, shows the raw data, its character count in invariant-culture digits and the symbology
 * name; the button only closes the form.
 */
using System;
using System.Globalization;

namespace DrateVex.Common
{
    partial class FormBarcode : FormBase
    {
        internal FormBarcode()
        {
            InitializeComponent();
            this.BarcodeEnabled = true;
        }

        protected override void OnBarcode(string barcode, string symbology)
        {
            base.OnBarcode(barcode, symbology);
            
            lblBarcode.Text = barcode;
            lblBarcodeLen.Text = barcode.Length.ToString(CultureInfo.InvariantCulture);
            lblSymbology.Text = symbology;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
