using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using DrateVex.Barcode;
using DrateVex.Config;
using DrateVex.Device;
using DrateVex.Model;

namespace DrateVex.Common
{
    /// <summary>
    /// Base form: borderless full-screen, hardware scan keys, and a shared notification control for
    /// progress and dialogs.
    /// </summary>
    internal class FormBase : Form
    {
        #region Framework
        // having a static control prevents exceptions if a form throws an exception
        // from its constructor.  If we then create a control to listen for dialog
        // commands and there's a failure in the form constructor, the app will
        // terminate because a second form will attempt to gain focus. By making the
        // control static, we only allocate it once.  Could have been done in a static
        // constructor, but I did it lazily to ease future expansion.
        private static NotificationControl _control;

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Clearing the parent touches the shared control, so it is skipped when called from
            // another thread.
            if (!InvokeRequired)
            {
                _control.ClearParent(this);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // force borderless full-screenness
            WindowState = FormWindowState.Normal;
            FormBorderStyle = FormBorderStyle.None;
            Top = 0;
            Left = 0;
            Width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Size.Width;
            Height = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Size.Height;
            KeyPreview = true;

            // Posted so the subclass setup runs after loading has finished and the form is shown.
            this.BeginInvoke(new InitialiseScreenAfterLoadingDelegate(InitialiseScreenAfterLoading));
        } // end function

        delegate void InitialiseScreenAfterLoadingDelegate();
        protected virtual void InitialiseScreenAfterLoading()
        {
        } // end function
        #endregion

        #region Barcode handling
        /// <summary>
        /// Gets / sets whether or not this form will respond to hardware barcode scanner keys
        /// </summary>
        internal bool BarcodeEnabled { get; set; }

        #endregion

        protected delegate void ClickHandler();

        /// <summary>
        /// Disables the clicked control during the handler so repeated taps are ignored; the pause
        /// and DoEvents let the disabled state paint first. Exceptions are reported, and the
        /// control is always re-enabled.
        /// </summary>
        protected void HandleClick(object o, ClickHandler handler)
        {
            // A form is not disabled: Mono ignores Close on a disabled form, so a handler that
            // closes its own form would leave it open.
            var c = o is Form ? null : o as Control;

            try
            {
                if (c != null)
                {
                    c.Enabled = false;
                }

                Thread.Sleep(200);
                Application.DoEvents();

                handler();            
            }
            catch (Exception e)
            {
                HandleException(e);
            }
            finally
            {
                ProgressMessage = "";
                
                if (c != null)
                {
                    c.Enabled = true;
                }
            } // end block
        } // end block


        /// <summary>
        /// Scanner callbacks may arrive off the UI thread; they are re-posted to it before any form
        /// code runs.
        /// </summary>
        private void __OnBarcode(string barcode, string symbology)
        {
            if (InvokeRequired)
            {
                object[] args = new object[] { barcode, symbology };

                BeginInvoke(new OnBarcodeScannedEvent(__OnBarcode), args);
                return;
            }

            // Null characters from the scanner are stripped before translation.
            barcode = barcode.Replace("\0", "");
            barcode = BarcodeTranslation.Translate(barcode, symbology);

            OnBarcode(barcode, symbology);

        } // end function

        protected virtual void OnBarcode(string barcode, string symbology)
        {
        }


        internal FormBase()
        {
            // Created once and shared by every form.
            if (_control == null)
            {
                _control = new NotificationControl();
                GC.KeepAlive(_control); // assure lifetime
            }
        }

        /// <summary>
        /// Handles the exception.
        /// <remarks> To add logging if required.</remarks>
        /// </summary>
        /// <param name="e">The e.</param>
        public void HandleException(Exception e)
        {
            ProgressMessage = "";

            FormMessage.Error(e.Message);

            Log.Exception(e);
        }

        internal string ProgressMessage
        {
            set { _control.ProgressMessage = value; }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Key values 64 and 94 are the device's left and right keys.
            if (e.KeyValue == 64)
            {
                OnLKey();
            }

            if (e.KeyValue == 94)
            {
                OnRKey();
            }

            if (e.KeyValue == (int)Keys.F4)
            {
                // F4 is re-sent as the minus key.
                Utility.KeyPress.Press(Keys.Subtract, false);
            }

            // A scan starts only when the form has barcode input enabled, but releasing the scan
            // key always cancels.
            if (BarcodeScanner.IsScanKey(e.KeyCode) && BarcodeEnabled)
            {
                BarcodeScanner.Scan(new OnBarcodeScannedEvent(__OnBarcode));
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            if (BarcodeScanner.IsScanKey(e.KeyCode))
            {
                BarcodeScanner.CancelScan();
            }
        }

        protected virtual void OnLKey()
        {
        } // end function

        protected virtual void OnRKey()
        {
        } // end function



        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            _control.CheckStatus();
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            // The active form owns the shared notification control until deactivated.
            _control.SetParent(this);
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            _control.ClearParent(this);
        }
    }
} // end namespace declaration
