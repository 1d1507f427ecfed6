/*
 * Keeps a battery icon, a keyboard-mode icon and a message label overlaid on whichever FormBase is
 * current, moving the same controls between forms through SetParent. Two one-second timers both
 * run the same status check. That check maps PowerInfo and Keypad state to image indexes and
 * redraws an icon only when its index changes. While charging, a third timer toggles the battery
 * icon's visibility each second so it flashes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DrateVex.Device;
using DrateVex.Common;

namespace DrateVex.Common
{
    //放置在界面的右上角
    //包含一个电源指示图片
    //以及一个输入方式指示图片
    class NotificationControl
    {
        private System.Windows.Forms.Label _lblMessage;
        private System.Windows.Forms.Timer _tmrCheckStatus;
        private System.Windows.Forms.Timer _tmrFlash;
        private System.Windows.Forms.Timer _tmrCheckKbd;
        private System.Windows.Forms.ImageList _imgKeySatus;

        private System.Windows.Forms.ImageList _imgListBatterieStatus;
        private System.Windows.Forms.PictureBox _pbBat;
        private System.Windows.Forms.PictureBox _pbKbd;

        /// <summary>
        /// Tracks the current host form and the last shown icon indexes; -1 forces the first check
        /// to set both images.
        /// </summary>
        private FormBase _oldform = null;
        private int _oldIconIndex = -1;
        private int _oldKbdIconIndex = -1;

        internal NotificationControl()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBase));
            this._lblMessage = new System.Windows.Forms.Label();
            this._tmrCheckStatus = new System.Windows.Forms.Timer();
            this._tmrFlash = new System.Windows.Forms.Timer();
            this._tmrCheckKbd = new System.Windows.Forms.Timer();
            this._imgKeySatus = new System.Windows.Forms.ImageList();
            this._imgListBatterieStatus = new System.Windows.Forms.ImageList();
            this._pbBat = new System.Windows.Forms.PictureBox();
            this._pbKbd = new System.Windows.Forms.PictureBox();

            //_tmrCheckStatus
            this._tmrCheckStatus.Interval = 1000;
            this._tmrCheckStatus.Tick += new System.EventHandler(this.tmrCheckStatus_Tick);
            //
            //_tmrFlash
            // 
            this._tmrFlash.Interval = 1000;
            this._tmrFlash.Tick += new System.EventHandler(this.tmrFlash_Tick);
            //
            //_tmrCheckKbd
            this._tmrCheckKbd.Interval = 1000;
            this._tmrCheckKbd.Tick += new System.EventHandler(this.tmrCheckKbd_Tick);

            //_imgKeySatus
            // 
            this._imgKeySatus.ImageSize = new System.Drawing.Size(15, 11);
            this._imgKeySatus.Images.Clear();
            this._imgKeySatus.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this._imgKeySatus.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            this._imgKeySatus.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));

            //_imgListBatterieStatus
            // 
            this._imgListBatterieStatus.ImageSize = new System.Drawing.Size(22, 11);
            this._imgListBatterieStatus.Images.Clear();
            this._imgListBatterieStatus.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
            this._imgListBatterieStatus.Images.Add(((System.Drawing.Image)(resources.GetObject("resource4"))));
            this._imgListBatterieStatus.Images.Add(((System.Drawing.Image)(resources.GetObject("resource5"))));
            this._imgListBatterieStatus.Images.Add(((System.Drawing.Image)(resources.GetObject("resource6"))));
            this._imgListBatterieStatus.Images.Add(((System.Drawing.Image)(resources.GetObject("resource7"))));
            this._imgListBatterieStatus.Images.Add(((System.Drawing.Image)(resources.GetObject("resource8"))));
            //
            this._pbBat.Location = new System.Drawing.Point(217, 2);
            this._pbBat.Name = "_pbBat";
            this._pbBat.Size = new System.Drawing.Size(22, 11);
            //


            // _pbKbd
            //
            this._pbKbd.Location = new System.Drawing.Point(224, 14);
            this._pbKbd.Name = "_pbKbd";
            this._pbKbd.Size = new System.Drawing.Size(15, 11);

            //_lblMessage
            //
            this._lblMessage.BackColor = System.Drawing.Color.Black;
            this._lblMessage.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this._lblMessage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this._lblMessage.Location = new System.Drawing.Point(0, 130);
            this._lblMessage.Name = "_lblMessage";
            this._lblMessage.Size = new System.Drawing.Size(240, 51);
            this._lblMessage.Visible = false;
        }

        public void SetParent(FormBase form)
        {
            // For the same form it returns early, so timers and icon state are left untouched.
            if (_oldform == form)
                return;
            _pbKbd.Parent = form;
            _pbBat.Parent = form;
            _lblMessage.Parent = form;
            _oldform = form;
            _tmrCheckKbd.Enabled = true;
            _tmrCheckStatus.Enabled = true;
            _tmrFlash.Enabled = false;
            // Checks at once so the icons are correct before the first tick.
            tmrCheckStatus_Tick(this, EventArgs.Empty);
            _pbKbd.BringToFront();
            _pbBat.BringToFront();
        }
        internal void ClearParent(FormBase formBase)
        {
            if (_oldform == formBase)
                SetParent(null);
        }
        internal string ProgressMessage
        {
            set
            {
                // An empty string hides the label instead of showing blank text.
                if (value == "")
                {
                    _lblMessage.Visible = false;
                    return;
                }
                _lblMessage.Text = value;
                _lblMessage.BringToFront();
                _lblMessage.Visible = true;
                // Update repaints right away, so the text appears even if the UI thread stays busy
                // afterward.
                _lblMessage.Update();
            }
        }

        private int GetKbdStatusIcon()
        {
            int index = 0;
            switch (Keypad.Input)
            {
                case KeypadInput.ALKeypad:
                    index = 1;
                    break;
                case KeypadInput.Qwerty:
                    index = 2;
                    break;
            }
            return index;
        }
        /// <summary>
        /// Order matters: mains power wins over charging, which wins over charge level. E.g. on
        /// battery, not charging, 45% gives 3 and 10% gives 1.
        /// </summary>
        private int GetPowerStatusIconIndex()
        {
            if (PowerInfo.LineStatus == AcLineStatus.Online)
            {
                return 5;
            }
            if (PowerInfo.BatteryStatus == BatteryStatus.Charging)
            {
                return 0;
            }
            if (PowerInfo.BatteryLifePercent > 60)
            {
                return 4;
            }
            if (PowerInfo.BatteryLifePercent > 30)
            {
                return 3;
            }
            if (PowerInfo.BatteryLifePercent > 10)
            {
                return 2;
            }
            return 1;

        }

        private void tmrCheckStatus_Tick(object sender, EventArgs e)
        {
            //检查电源
            int index = GetPowerStatusIconIndex();
            if (index != _oldIconIndex)
            {
                _pbBat.Image = _imgListBatterieStatus.Images[index];
                _pbBat.Invalidate();
                // Flashing runs only for the charging icon; Visible is reset so a flash that left
                // the icon hidden is undone.
                _tmrFlash.Enabled = (index == 0);
                _pbBat.Visible = true;
                _oldIconIndex = index;
            }
            //检查输入
            index = GetKbdStatusIcon();
            if (index != _oldKbdIconIndex)
            {
                _pbKbd.Image = _imgKeySatus.Images[index];
                _pbKbd.Invalidate();
                _oldKbdIconIndex = index;
            }
        }

        private void tmrFlash_Tick(object sender, EventArgs e)
        {
            _pbBat.Visible = !_pbBat.Visible;
        }

        private void tmrCheckKbd_Tick(object sender, EventArgs e)
        {
            tmrCheckStatus_Tick(sender, e);
        }

        internal void CheckStatus()
        {
            tmrCheckStatus_Tick(this, EventArgs.Empty);
        }
    }
}
