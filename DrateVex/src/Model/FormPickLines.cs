/*
 * Runs a modal picking screen in which the user fills order lines by scanning or typing barcodes,
 * or by opening a detail form for a chosen line. Execute stores the order and its UI
 * configuration, and the loading step, every handler and every helper then read these two fields.
 * OnBarcode sorts each scan into carton, pallet, location or item. An item scan becomes a pick on
 * the first matching line that accepts it. After each pick, UpdateScreen rebuilds the list, and
 * once the whole order is complete OnItemCompleted submits it and closes the dialog with an OK
 * result.
 */
using System;
using System.Windows.Forms;
using DrateVex.Common;
using DrateVex.Barcode;
using System.Linq;
using DrateVex.Device;
using DrateVex.DataComms;
using DrateVex.StockAdjust;


namespace DrateVex.Model
{
    internal partial class FormPickLines : FormBase
    {
        /// <summary>
        /// Set only by Execute. The loading step reads it first, so the form is opened through
        /// Execute rather than by calling ShowDialog directly.
        /// </summary>
        private IPickableOrder _order;
        /// <summary>
        /// Comes from the order in Execute. It sets which buttons show and which scan, over-pick,
        /// location and exit paths are allowed. FilterApplied on it is flipped in place by the view
        /// toggle.
        /// </summary>
        private BaseUiConfiguration _uiconfig;

        /// <summary>
        /// One detail form is built with this form and reused for every manual pick, so each manual
        /// pick does not create a new form.
        /// </summary>
        private FormPickItemDetails _detailForm = new FormPickItemDetails();

        /// <summary>
        /// Stored in IPick.PickEntry: "B" when the scan came with a symbology, "M" when it was
        /// empty, as it is for typed entry.
        /// </summary>
        const string USER_ENTRY_BARCODE = "B";
        const string USER_ENTRY_MANUAL = "M";

        internal FormPickLines()
        {
            GC.KeepAlive(_detailForm);      //no need to init yet

            InitializeComponent();

            // The tab order set here replaces the designer's values: text box, list, menu, submit,
            // toggle, select.
            this.listViewOrderLines.SetDataRows(3);
            tbDataEntry.TabIndex = 0;
            listViewOrderLines.TabIndex = 1;
            btnMenu.TabIndex = 2;
            btnSubmit.TabIndex = 3;
            btnViewToggle.TabIndex = 4;
            btnSelect.TabIndex = 5;
        }

        /// <summary>
        /// Returns true only when the dialog ends with DialogResult.OK, which SubmitOrder sets
        /// after a submit. Leaving through the menu or the empty-list exit closes the form without
        /// that result.
        /// </summary>
        internal bool Execute(string title, IPickableOrder order)
        {
            lblTitle.Text = title;
            _order = order;
            _uiconfig = order.GetUiConfiguration();
            return ShowDialog() == DialogResult.OK;
        }

        protected override void InitialiseScreenAfterLoading()
        {
            UpdateScreen();
            // The info icon shows for any non-null notes. The popup below opens only when the
            // notes are non-empty, so empty notes give an icon but no popup.
            pbInfo.Visible = (_order.GetNotes() != null);
            UpdateCarton();
            UpdateLocation();

            btnMenu.Visible = _uiconfig.ShowMenuButton;
            btnSubmit.Visible = _uiconfig.ShowSubmitButton;
            btnSelect.Visible = _uiconfig.ShowTickButton;
            btnViewToggle.Visible = _uiconfig.ShowFilterButton;

            btnViewToggle.Text = _uiconfig.GetFilterText();

            BarcodeEnabled = true;
            tbDataEntry.Focus();
            
            if (string.IsNullOrEmpty(_order.GetNotes()) == false)
                DrateVex.Common.FormInfo.Show(_order.GetNotes());
        }

        private void menu_Click(object sender, EventArgs e)
        {
            HandleClick(sender, ShowMenu);
        }

        private void pbInfo_Click(object sender, EventArgs e)
        {
            base.HandleClick(sender, () => { FormInfo.Show(_order.GetNotes()); });
        }

        private void btnSubmit_Click(object sender, EventArgs e)
        {
            base.HandleClick(sender, SubmitOrder);
        }

        private void listViewLines1_ItemActivate(object sender, EventArgs e)
        {
            base.HandleClick(sender, ActivateItem);
        }

        /// <summary>
        /// Acts only on Enter with non-blank text. The trimmed text goes to OnBarcode with an empty
        /// symbology, so it is recorded as a manual entry and SetScanPick gets false.
        /// </summary>
        private void tbDataEntry_KeyDown(object sender, KeyEventArgs e)
        {
            // Blank or whitespace-only text is ignored.
            if(e.KeyValue == (int)Keys.Enter && tbDataEntry.Text.Trim() != "")
            {
                BarcodeTranslation.Reset();
                OnBarcode(this.tbDataEntry.Text.Trim(), "");
            }
        }

        private void onFilter_Click(object sender, EventArgs e)
        {
            // Flips the filter, relabels the button from the new state, then rebuilds the list.
            HandleClick(sender, () => {
                _uiconfig.FilterApplied = !_uiconfig.FilterApplied;
                btnViewToggle.Text = _uiconfig.GetFilterText();
                UpdateScreen();
            });
        }

        private void listViewLines1_SelectedIndexChanged(object sender, EventArgs e)
        {
         // This only turns Select on when a row is selected; SubmitOrder also turns it on without
         // a selection.
         btnSelect.Enabled = listViewOrderLines.SelectedIndices.Count > 0;
        }

        protected override void OnLKey()
        {
            base.OnLKey();
            // The hardware left key behaves like the menu button; the button is passed as sender
            // so HandleClick treats it the same as a tap.
            HandleClick(this.btnMenu, ShowMenu);
        }

        protected override void OnRKey()
        {
            base.OnRKey();
            // The hardware right key behaves like the submit button.
            HandleClick(this.btnSubmit, SubmitOrder);
        }

        /// <summary>
        /// Checks the barcode in a fixed order: carton (only when the order needs packing), then
        /// pallet (only when pallets are allowed), then location, then order lines. The first match
        /// returns. Every error, including the final "not in order" message, goes to
        /// HandleException, so the user sees failures there rather than through the caller.
        /// </summary>
        protected override void OnBarcode(string barcode, string symbology)
        {
            var timer = new PTimer(this, "OnBarcode");
            // Set when a matching line refuses an over-pick. The loop then tries the other lines
            // with the same barcode, and the over-pick error is raised only if none of them takes
            // the pick.
            var overPicked = false;

            try
            {
                timer.Take(1);

                //Check if its a carton
                if (_order.NeedsPacking() && Carton.IsCartonBarcode(barcode))
                {
                    _order.SetCurrentCarton(barcode);
                    Beeper.PlayCartonScanned();
                    UpdateCarton();
                    return;
                }

                //Check if its a pallet
                if (_uiconfig.PalletsAllowed && Pallet.IsPalletBarcode(barcode))
                {
                    if (_uiconfig.AllowToChangeLocation == false)
                        throw new Exception("Location can not be changed!");

                    // A pallet barcode becomes the current location in warehouse "Main", with the
                    // barcode as the location code.
                    _order.SetCurrentLocation(new LocationMaster {WarehouseCode = "Main", LocationCode = barcode});
                    UpdateLocation();
                    Beeper.PlayLocationScanned();
                    return;
                }

                timer.Take(2);
                //check if its a location
                if (LocationHelper.IsLocationBarcode(barcode))
                {
                    if (_uiconfig.AllowToChangeLocation == false)
                        throw new Exception("Location can not be changed!");

                    var location = LocationHelper.FindByBarcode(barcode);
                    _order.SetCurrentLocation(location);
                    UpdateLocation();
                    Beeper.PlayLocationScanned();
                    return;
                }

                timer.Take(3);
                //Check if the number belongs to any of our lines
                foreach (var line in _order.FindLinesByBarcode(barcode))
                {
                    timer.Take(4);
                    IPick tempPick = line.CreatePickByBarcode(barcode);
                    timer.Take(5);
                    if (tempPick == null)       //No match types
                        continue;

                    tempPick.PickEntry = string.IsNullOrEmpty(symbology) ? USER_ENTRY_MANUAL : USER_ENTRY_BARCODE;
                    tempPick.SetScanPick(string.IsNullOrEmpty(symbology) == false);

                    try
                    {
                        // When scan picking is off, the first matching line opens the manual
                        // detail form and the scan adds nothing itself.
                        if (!_uiconfig.AllowScanPick)
                        {
                            ManualyPickItem(line);
                            return;
                        }

                        try
                        {
                            try
                            {
                                timer.Take(6);
                                line.IsValidPick(tempPick);
                                timer.Take(7);
                            }
                            catch (OverPickedException)
                            {
                                // Prompt asks the user, and a No throws CancelException, which
                                // none of the catches below handle, so it goes straight to
                                // HandleException. Allow falls through to AddPick. Any other mode
                                // throws a new OverPickedException, which the outer catch turns
                                // into overPicked before moving to the next line.
                                if(_uiconfig.AllowOverPick == DrateVex.OverPickMode.Prompt)
                                {
                                    if(FormMessage.YesNo(_order.GetMessage(OrderMessage.PromptToAllowOverpick)) == false)
                                        throw new CancelException();
                                }
                                else if(_uiconfig.AllowOverPick  == DrateVex.OverPickMode.Allow)
                                {//Do nothing
                                }
                                else
                                    throw new OverPickedException();
                            }

                            timer.Take(8);
                            //Add pick to the line
                            line.AddPick(tempPick);

                            timer.Take(9);
                            // A completed line goes through OnItemCompleted, which may submit the
                            // whole order. Otherwise the list is only redrawn.
                            if(line.IsCompleted())
                            {
                                timer.Take(9.1);
                                OnItemCompleted();
                            }
                            else
                            {
                                timer.Take(9.2);
                                UpdateScreen();
                            }

                            timer.Take(10);
                            return;
                        }
                        catch (NeedMoreDataException)
                        {
                            // The line needs more than the barcode gives, so its detail form opens
                            // for the user to finish the pick.
                            Beeper.PlayNeedMoreData();
                            ManualyPickItem(line);
                            return;
                        }
                    }
                    catch (OverPickedException)
                    {
                        overPicked = true;        //An item has not been correctly picked
                    }
                    catch (NoEnoughInventoryForThePickException)
                    {
                        // Without permission to update inventory the error goes to
                        // HandleException. Otherwise the stock adjustment runs and the loop moves
                        // on to the next matching line; this line gets no pick from this scan.
                        if (!_uiconfig.AllowToUpdateInventory)
                            throw;
                        AdjustStock(line);
                    }
                }

                if (overPicked)
                {
                    throw (new OverPickedException());
                }

                timer.Take(10);
                //The number does not belongs to any items
                var message = _order.GetMessage(OrderMessage.BarcodeNotInAOrder);

                // With validation on, the server check decides the message. A barcode it rejects
                // reports "invalid barcode" instead of "not in this order".
                if (_uiconfig.DoBarcodeValidation)
                {
                    ProgressMessage = _order.GetMessage(OrderMessage.ValidatingBarcode);
                    if (DataComms.DataComms.Instance.IsValidBarcode(barcode) == false)
                        message = _order.GetMessage(OrderMessage.InvalidBarcode);

                    ProgressMessage = ""; //Remove the message so user can scan the next barcode fast                    
                }

                // For example, a message "Not in order" and barcode 12345 give "Not in order", a
                // new line, then "B/C:12345".
                throw new Exception(message + "\nB/C:" + barcode);
            }
            catch (Exception e)
            {
                HandleException(e);
            }
            finally { timer.Stop(); }
        }

        private void ShowScanBarcode()
        {
            lblScanBarcode.Text = _order.GetMessage(OrderMessage.ScanItem);
        }

        private void ShowScanCarton()
        {
            lblScanBarcode.Text = _order.GetMessage(OrderMessage.ScanCarton);
        }

        /// <summary>
        /// Three cases: no packing needed asks for an item; packing with no current carton asks for
        /// a carton; otherwise the carton label is shown and an item is asked for. Nothing here
        /// hides the carton label again.
        /// </summary>
        private void UpdateCarton()
        {
            if (_order.NeedsPacking() == false)
            {
                ShowScanBarcode();
                return;
            }

            if (string.IsNullOrEmpty(_order.GetCurrentCarton()))
            {
                ShowScanCarton();
                return;
            }

            lblCarton.Visible = true;
            lblCarton.Text = _order.GetMessage(OrderMessage.Carton) + " " + _order.GetCurrentCarton();
            ShowScanBarcode();
        }

        /// <summary>
        /// Does nothing unless the configuration shows the location. It then shows either a prompt
        /// to scan a location or the current location.
        /// </summary>
        private void UpdateLocation()
        {
            if(_uiconfig.ShowCurrentLocation == false)
                return;

            lblLocation.Visible = true;
            if(_order.GetCurrentLocation() == null)
                lblLocation.Text = _order.GetMessage(OrderMessage.Scanlocation);
            else
                lblLocation.Text = _order.GetMessage(OrderMessage.Location) + " " + _order.GetCurrentLocation();
        }

        /// <summary>
        /// Makes the list row count equal the filtered line count by adding blank rows or removing
        /// rows from the end. It then stores each line in its row's Tag in order. For example, 5
        /// rows and 3 lines drop rows 5 and 4, then tag rows 1 to 3. Any exception here is
        /// discarded.
        /// </summary>
        private void UpdateScreen()
        {
            var timer = new PTimer(this, "UpdateScreen");
            try
            {
                listViewOrderLines.BeginUpdate();

                //Adjust list size to match the order line size
                var lines = _order.GetFilteredLines().ToArray();

                while (lines.Count() != listViewOrderLines.Items.Count)
                {
                    if (lines.Count() > listViewOrderLines.Items.Count)
                        listViewOrderLines.Items.Add(new ListViewItem());
                    else
                        listViewOrderLines.Items.RemoveAt(listViewOrderLines.Items.Count - 1);
                }

                //Populate data into the list
                int idx = 0;
                foreach (var line in lines)
                {
                    listViewOrderLines.Items[idx].Tag = line;
                    idx++;
                }

                listViewOrderLines.EndUpdate();

                this.tbDataEntry.Focus();
            }
            catch (Exception)
            {
            }
            finally { timer.Stop(); }
        }

        private void ShowMenu()
        {
            var result = FormMenuPrompt.Execute("Menu", _uiconfig);

            switch (result)
            {
                case MenuAction.ExitPicking:
                    // With picks present and early exit not allowed, the user is only offered a
                    // submit; a No leaves the form open.
                    if (_order.HasPicks() && _uiconfig.AllowToExitNonCompletedOrder == false)
                    {
                        if (FormMessage.YesNo(_order.GetMessage(OrderMessage.PromptBeforeExitOrderWithPicks)))
                            SubmitOrder();
                    }
                    else
                    {
                        this.Close();
                    }
                    break;
                case MenuAction.ResetOrderPickings:
                    var msg = _order.GetMessage(OrderMessage.PromptBeforeResetOrderPickings);
                    if (FormMessage.YesNo(msg))
                    {
                        _order.ResetPickings();
                        UpdateScreen();
                    }
                    break;

                case MenuAction.ResetLinePickings:
                    var msg2 = _order.GetMessage(OrderMessage.PromptBeforeResetLinePickings);
                    // GetSelectedLine has already shown an error when nothing is selected, so this
                    // just returns.
                    var line = GetSelectedLine();
                    if (line == null)
                        return;

                    if (FormMessage.YesNo(msg2))
                    {
                        line.ResetPickings();
                        UpdateScreen();
                    }
                    break;

                case MenuAction.RefreshOrder:
                    var msg3 = _order.GetMessage(OrderMessage.RefreshOrderPrompt);
                    if (FormMessage.YesNo(msg3))
                    {
                        RefereshOrder();
                        UpdateScreen();
                    }
                    break;

                case MenuAction.CompleteLine:
                    var selectedLine = GetSelectedLine();
                    if (selectedLine == null)
                        return;
                    if (selectedLine.IsCompleted())
                        { FormMessage.Error(_order.GetMessage(OrderMessage.LineAlreadyCompleted), 3); }
                    else
                    {
                        // Formats the prompt with the line code, quantity required, quantity
                        // picked and quantity left. For example, 10 required and 7 picked give 3
                        // left.
                        var msg4 = string.Format(_order.GetMessage(OrderMessage.CompleteLinePrompt), selectedLine.GetLineCode(), selectedLine.GetQtyRequired(), selectedLine.GetQtyPicked(), (selectedLine.GetQtyRequired() - selectedLine.GetQtyPicked()));
                        if (FormMessage.YesNo(msg4))
                        {
                            // A forced completion goes through OnItemCompleted like a scanned one,
                            // so it can also trigger the auto-submit.
                            selectedLine.Complete();
                            OnItemCompleted();
                        }
                    }
                    break;

                case MenuAction.Submit:
                    SubmitOrder();
                    break;

                case MenuAction.ChangeLocation:
                    if(_uiconfig.AllowToChangeLocation)
                    {
                        // Offered only when location changes are allowed. A cancelled selection
                        // (null) leaves the current location unchanged.
                        LocationMaster location = LocationHelper.SelectLocation("Change Location");
                        if (location == null)
                            return;
                        _order.SetCurrentLocation(location);
                        UpdateLocation();
                    }
                    break;

                default:
                    break;
            }
        }

        private void SubmitOrder()
        {
            // Asks for confirmation only when the flag is set and the order is not complete. A No
            // stops before anything is sent.
            if (_uiconfig.PromptBeforeSubmittingNonCompletedOrder != false)
            {
                if (_order.IsCompleted() == false && FormMessage.YesNo(_order.GetMessage(OrderMessage.PromptBeforeSubmitIfNotCompleted)) == false)
                    return;
            }

            BarcodeEnabled = false;

            this.btnSelect.Enabled = true;

            ProgressMessage = _order.GetMessage(OrderMessage.SubmitProgress);
            // If Submit throws, the lines below do not run, so DialogResult stays unset and the
            // dialog stays open.
            _order.Submit();

            var msg = _order.GetMessage(OrderMessage.SubmitSuccess);
            ProgressMessage = "";
            if (string.IsNullOrEmpty(msg) == false)
                FormMessage.Success(msg);
            else
                Beeper.BeepGood();

            // Setting DialogResult on a modal form closes it, so Execute returns true.
            DialogResult = DialogResult.OK;
        }

        private void AdjustStock(IPickableLine line)
        {
            // The error message is shown before the stock adjustment opens. The order is reloaded
            // only when the adjustment returns true.
            FormMessage.Error(_order.GetMessage(OrderMessage.ErrorBeforeAdjustingStock));
            //Adjust stock
            if (StockAdjustHelper.Execute(line.GetItemMaster(), null) == true)
            {
                RefereshOrder();
            }
        }

        private void RefereshOrder()
        {
            // Reloads the order's data, clears the progress text and rebuilds the list. The menu's
            // refresh rebuilds the list once more after this.
            ProgressMessage = _order.GetMessage(OrderMessage.RefreshingOrder);
            (_order as BasePickableOrder).RefreshDataStore();
            ProgressMessage = "";
            UpdateScreen();
        }

        private void OnItemCompleted()
        {
            var timer = new PTimer(this, "OnItemCompleted");
            try
            {
                // Barcode input is switched off during the beep and the list rebuild, and switched
                // back on before the check that may submit the order.
                BarcodeEnabled = false;

                Beeper.PlayCompletedItem();
                UpdateScreen();

                BarcodeEnabled = true;

                // When this line finishes the whole order, it is submitted without asking the
                // user.
                if (_order.IsCompleted())
                    SubmitOrder();
            }
            finally { timer.Stop(); }
        }

        private IPickableLine GetSelectedLine()
        {
            if (listViewOrderLines.SelectedIndices.Count < 1)
            {
                FormMessage.Error(_order.GetMessage(OrderMessage.SelectALine), 3);
                return null;
            }
            // Only the first selected row counts. Its Tag holds the line that UpdateScreen stored
            // there.
            return listViewOrderLines.Items[listViewOrderLines.SelectedIndices[0]].Tag as IPickableLine;
        }

        private void ActivateItem()
        {
            var timer = new PTimer(this, "ItemActivated");
            timer.Take(1);
            // Reached from list item activation and from the Select button. It does nothing when
            // manual activation is off in the configuration.
            if (_uiconfig.AllowToManuallyActiveItem == false)
                return;

            timer.Take(1.1);
            var selected = GetSelectedLine();
            BarcodeTranslation.Reset();
            timer.Take(1.2);
            if (selected == null)
                return;

            ManualyPickItem(selected);
            timer.Take(1.3);
        }


        
        /// <summary>
        /// Builds a new pick for the line, marked as not scanned, and passes it by ref to the
        /// detail form, which may replace it. The completion check, carton label and location label
        /// are all refreshed after the form returns.
        /// </summary>
        private void ManualyPickItem(IPickableLine sl)
        {
            var timer = new PTimer(this, "ManualyPickItem");

            timer.Take(1);
            IPick tempPick = sl.CreatePick();
            timer.Take(2);

            tempPick.SetScanPick(false);
            timer.Take(3);

            timer.Take(4);
            _detailForm.Execute(sl, ref tempPick);
            timer.Take(5);

            timer.Take(6);
            if(sl.IsCompleted())
                OnItemCompleted();
            else
                UpdateScreen();
            timer.Take(7);

            UpdateCarton();
            timer.Take(8);
            UpdateLocation();
            timer.Stop();

            // Closes only when this exit is enabled, the message is non-empty and the order has no
            // lines left. Closing a modal form this way makes Execute return false unless
            // OnItemCompleted already submitted and set OK.
            if(_uiconfig.ExitOnAllEmptyList && string.IsNullOrEmpty(_order.GetMessage(OrderMessage.ListCompletedEmpty)) == false && _order.GetLines().Count() == 0)
            {
                FormMessage.Success(_order.GetMessage(OrderMessage.ListCompletedEmpty), 3);
                this.Close();
            }
        }
    }
}
