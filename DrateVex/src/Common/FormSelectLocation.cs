/*
 * Lets the user choose a location by scanning, typing or picking from lists, and returns it from
 * Execute, optionally limited to a given list of allowed locations. Any entered or scanned text
 * goes through OnBarcode, which first looks the text up as a location barcode, then tries to
 * decode it, and then checks it against the allowed list. The Pick button opens warehouse and
 * location lists built from the allowed list. Choosing a location fills the entry box, so the
 * Select button still has to run the same OnBarcode check. The dialog closes with OK only when a
 * location passes that check.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Linq;
using DrateVex.Common;
using DrateVex.Model;

namespace DrateVex.Common
{
    internal partial class FormSelectLocation : FormBase
    {
        /// <summary>
        /// Set only by OnBarcode, just before it closes the dialog with OK.
        /// </summary>
        private LocationMaster selectedLocation;
        private IEnumerable<LocationMaster> _allowedLocations;

        internal FormSelectLocation()
        {
            InitializeComponent();

            // Turns on barcode input for this form.
            BarcodeEnabled = true;
        }

        protected override void InitialiseScreenAfterLoading()
        {
            // Puts focus in the entry box so that typed text goes there.
            tbEntry.Focus();
        }

        /// <summary>
        /// Returns the chosen location, or null on cancel; allowedLocations limits what may be
        /// chosen, and null means any location is accepted.
        /// </summary>
        internal LocationMaster Execute(string title, IEnumerable<LocationMaster> allowedLocations)
        {          
            lblTitle.Text = title;
            _allowedLocations = allowedLocations;

            // Blocks until the form closes. The result is OK only when OnBarcode accepts a
            // location; the Back button and any other close give Cancel or another result, and so
            // null.
            ShowDialog();
            if (DialogResult == DialogResult.OK)
                return selectedLocation;

            return null;
        }

        #region Event Handlers

        private void miSelect_Click(object sender, EventArgs e)
        {
            // Blank or whitespace-only text is ignored, so pressing Select on an empty box does
            // nothing.
            if (tbEntry.Text.Trim() == "") return;
            OnBarcode(tbEntry.Text, "");
        }

        #endregion

        protected override void OnBarcode(string barcode, string symbology)
        {
            try
            {
                ProgressMessage = "Searching...";

                // A match on the location's own barcode wins. Decoding is only tried when the
                // lookup finds nothing.
                var loc = LocationHelper.FindByBarcode(barcode);

                ProgressMessage = "";

                if (loc == null)
                {
                    loc = LocationMaster.Decode(barcode);
                    if (loc != null && _allowedLocations != null)
                    {
                        // A decoded location is replaced by the matching entry in the allowed
                        // list, and becomes null when it is not listed, which shows the "isn't a
                        // location" error; with no list it is taken as it is.
                        loc = this._allowedLocations.Where(t => t.WarehouseCode == loc.WarehouseCode
                                                                && t.LocationCode == loc.LocationCode)
                                                    .FirstOrDefault();
                    }
                }

                if (loc == null)
                {
                    FormMessage.Error("The scanned barcode isn't a location!");
                    tbEntry.SelectAll();
                    return;
                }

                // A location found by barcode lookup skips the check above, so it is tested
                // against the allowed list here. Both checks compare warehouse code and location
                // code.
                if (_allowedLocations != null && !_allowedLocations.Where(t => t.WarehouseCode == loc.WarehouseCode
                                        && t.LocationCode == loc.LocationCode).Any())
                {
                    FormMessage.Error("Invalid location scanned!");
                    tbEntry.SelectAll();
                    return;
                }

                selectedLocation = loc;

                DialogResult = DialogResult.OK;
                Close();

            }
            catch (Exception ex)
            {
                // Any failure during lookup or decoding is handled here and leaves the dialog
                // open.
                this.HandleException(ex);
            }
        }

        private void cbWarehouse_SelectedValueChanged(object sender, EventArgs e)
        {
            HandleClick(sender, SelectWarehouse);
        }

        private void cbLocation_SelectedValueChanged(object sender, EventArgs e)
        {
            HandleClick(sender, SelectLocation);
        }

        private void btnPick_Click(object sender, EventArgs e)
        {
            HandleClick(sender, PickLocation);
        }

        void PickLocation()
        {
            // The button is hidden after one use, so the warehouse list is filled only once.
            this.btnPick.Visible = false;
            this.pnlLocation.Visible = true;
            ProgressMessage = "Loading...";

            // Each warehouse code appears once, in sorted order. For example, allowed entries in
            // warehouses B, A and A give the list A, B.
            foreach (var item in _allowedLocations.Select(t => t.WarehouseCode).Distinct().OrderBy(t => t))
            {
                this.cbWarehouse.Items.Add(item);
            }

            if (this.cbWarehouse.Items.Count == 1)
            {
                // Selecting the only entry raises SelectedValueChanged, which fills the location
                // list without a further tap.
                this.cbWarehouse.SelectedIndex = 0;
            }


        }

        void SelectWarehouse()
        {

            // The list is cleared first, so changing the warehouse replaces its locations rather
            // than adding to them.
            this.cbLocation.Items.Clear();

            ProgressMessage = "Loading...";

            foreach (var item in _allowedLocations.Where(t => t.WarehouseCode == this.cbWarehouse.Text).Select(t => t.LocationCode).OrderBy(t => t))
            {
                this.cbLocation.Items.Add(item);
            }

            if (this.cbLocation.Items.Count == 1)
            {
                // Selecting the only location fires SelectLocation, which writes the encoded
                // location into the entry box.
                this.cbLocation.SelectedIndex = 0;
            }

        }

        void SelectLocation()
        {
            // Only fills the entry box. The user still presses Select so that the text goes
            // through the OnBarcode checks.
            this.tbEntry.Text = LocationMaster.Encode(this.cbWarehouse.Text, this.cbLocation.Text);
        }
    }
}
