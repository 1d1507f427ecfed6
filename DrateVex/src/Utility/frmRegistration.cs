/*
 * Blocks use of the program until an 8-digit activation key is entered, where the key is derived
 * from the device serial number. CheckRegistration computes the expected key with
 * GenerateRegistration and compares it with the first non-blank line of reg.info in the program's
 * base directory. If they differ, it shows this form modally through Run. The form shows the
 * serial grouped with dashes and waits for a key. Register, or Enter in the text box, accepts only
 * an exact match, stores it in reg.info and sets _bResult, which Run returns after the dialog
 * closes.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DrateVex.Common;
using DrateVex.Device;

namespace Utility
{
    internal class frmRegistration : FormBase
    {
        private System.ComponentModel.IContainer components;
        internal TextBox textSerial;
        internal Label lblFingerprint;
        private Label transparentLabel1;
        private Label transparentLabel2;
        private Label transparentLabel3;
        internal Label lblProgramName;
        private Label transparentLabel4;
        private Panel panel1;
        private Label transparentLabel5;
        internal Button tcRegister;
        internal Button tcBack;
        /// <summary>
        /// Set by the button handlers and read by Run after ShowDialog returns; it is true only
        /// after a valid key has been stored.
        /// </summary>
        private bool _bResult;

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
            this.textSerial = new System.Windows.Forms.TextBox();
            this.lblFingerprint = new System.Windows.Forms.Label();
            this.transparentLabel1 = new System.Windows.Forms.Label();
            this.transparentLabel2 = new System.Windows.Forms.Label();
            this.transparentLabel3 = new System.Windows.Forms.Label();
            this.lblProgramName = new System.Windows.Forms.Label();
            this.transparentLabel4 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.transparentLabel5 = new System.Windows.Forms.Label();
            this.tcRegister = new System.Windows.Forms.Button();
            this.tcBack = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // textSerial
            // 
            this.textSerial.AcceptsTab = true;
            this.textSerial.Dock = System.Windows.Forms.DockStyle.Top;
            this.textSerial.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.textSerial.Location = new System.Drawing.Point(0, 220);
            this.textSerial.Name = "textSerial";
            this.textSerial.Size = new System.Drawing.Size(638, 26);
            this.textSerial.TabIndex = 24;
            this.textSerial.Text = "TextBox1";
            this.textSerial.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textSerial_KeyDown);
            // 
            // lblFingerprint
            // 
            this.lblFingerprint.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblFingerprint.BackColor = System.Drawing.Color.FromArgb(255, 255, 128);
            this.lblFingerprint.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lblFingerprint.Location = new System.Drawing.Point(0, 173);
            this.lblFingerprint.Name = "lblFingerprint";
            this.lblFingerprint.Size = new System.Drawing.Size(638, 20);
            this.lblFingerprint.Text = "1234-5678-9ABC-DEF00";
            // 
            // transparentLabel1
            // 
            this.transparentLabel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.transparentLabel1.Enabled = false;
            this.transparentLabel1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.transparentLabel1.Location = new System.Drawing.Point(0, 193);
            this.transparentLabel1.Name = "transparentLabel1";
            this.transparentLabel1.Size = new System.Drawing.Size(638, 27);
            this.transparentLabel1.Text = "Activation key:";
            // 
            // transparentLabel2
            // 
            this.transparentLabel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.transparentLabel2.Enabled = false;
            this.transparentLabel2.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.transparentLabel2.Location = new System.Drawing.Point(0, 144);
            this.transparentLabel2.Name = "transparentLabel2";
            this.transparentLabel2.Size = new System.Drawing.Size(638, 29);
            this.transparentLabel2.Text = "Hardware fingerprint code:";
            // 
            // transparentLabel3
            // 
            this.transparentLabel3.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.transparentLabel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.transparentLabel3.Enabled = false;
            this.transparentLabel3.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.transparentLabel3.Location = new System.Drawing.Point(0, 34);
            this.transparentLabel3.Name = "transparentLabel3";
            this.transparentLabel3.Size = new System.Drawing.Size(638, 110);
            this.transparentLabel3.Text = "This program is not registed.  To register, please contact your supplier and provide the hardware fingerprint code.";
            // 
            // lblProgramName
            // 
            this.lblProgramName.BackColor = System.Drawing.Color.FromArgb(255, 255, 128);
            this.lblProgramName.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lblProgramName.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblProgramName.Location = new System.Drawing.Point(0, 0);
            this.lblProgramName.Name = "lblProgramName";
            this.lblProgramName.Size = new System.Drawing.Size(638, 20);
            this.lblProgramName.Text = "1234-5678-9ABC-DEF00";
            // 
            // transparentLabel4
            // 
            this.transparentLabel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.transparentLabel4.Enabled = false;
            this.transparentLabel4.Location = new System.Drawing.Point(0, 20);
            this.transparentLabel4.Name = "transparentLabel4";
            this.transparentLabel4.Size = new System.Drawing.Size(638, 14);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.transparentLabel5);
            this.panel1.Controls.Add(this.tcRegister);
            this.panel1.Controls.Add(this.tcBack);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 420);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(638, 35);
            // 
            // transparentLabel5
            // 
            this.transparentLabel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.transparentLabel5.Enabled = false;
            this.transparentLabel5.Location = new System.Drawing.Point(83, 0);
            this.transparentLabel5.Name = "transparentLabel5";
            this.transparentLabel5.Size = new System.Drawing.Size(470, 35);
            // 
            // tcRegister
            // 
            this.tcRegister.Dock = System.Windows.Forms.DockStyle.Right;
            this.tcRegister.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.tcRegister.Location = new System.Drawing.Point(553, 0);
            this.tcRegister.Name = "tcRegister";
            this.tcRegister.Size = new System.Drawing.Size(85, 35);
            this.tcRegister.TabIndex = 1;
            this.tcRegister.Text = "Register";
            this.tcRegister.Click += new System.EventHandler(this.miRegister_Click);
            // 
            // tcBack
            // 
            this.tcBack.Dock = System.Windows.Forms.DockStyle.Left;
            this.tcBack.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.tcBack.Location = new System.Drawing.Point(0, 0);
            this.tcBack.Name = "tcBack";
            this.tcBack.Size = new System.Drawing.Size(83, 35);
            this.tcBack.TabIndex = 12;
            this.tcBack.Text = "Cancel";
            this.tcBack.Click += new System.EventHandler(this.miCancel_Click);
            // 
            // frmRegistration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.textSerial);
            this.Controls.Add(this.transparentLabel1);
            this.Controls.Add(this.lblFingerprint);
            this.Controls.Add(this.transparentLabel2);
            this.Controls.Add(this.transparentLabel3);
            this.Controls.Add(this.transparentLabel4);
            this.Controls.Add(this.lblProgramName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmRegistration";
            this.Text = "Registration";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        internal frmRegistration()
        {
            InitializeComponent();
        }

        protected override void InitialiseScreenAfterLoading()
        {
            string serial = GetFingerprint();
            // Each insertion shifts the later characters right by one, so positions 4, 9 and 14
            // place a dash after every four original characters: "ABCD1234EFGH5678" becomes
            // "ABCD-1234-EFGH-5678".
            serial = serial.Insert(4, "-");
            serial = serial.Insert(9, "-");
            serial = serial.Insert(14, "-");
            lblFingerprint.Text = serial;

            DrateVex.Config.ProgramInfo i = new DrateVex.Config.ProgramInfo();
            lblProgramName.Text = i.Name + " " + i.Version;

            // ensure the directory exist
            if (!Directory.Exists(DrateVex.Config.ProgramInfo.BaseDirectory))
                Directory.CreateDirectory(DrateVex.Config.ProgramInfo.BaseDirectory);

            textSerial.Text = "";
            textSerial.Focus();

            Beeper.BeepBad();
        }

        static string GetFingerprint()
        {
            return DeviceInfo.SerialNumber;
        }

        internal bool Run()
        {
            // Reset before showing, so a result from an earlier run cannot carry over.
            _bResult = false;

            this.ShowDialog();

            return _bResult;
        }

        #region Static Methods

        /// <summary>
        /// Builds the expected key from the first 16 fingerprint characters and the fixed salt
        /// string, producing 8 characters that are each a digit from '0' to '9'.
        /// </summary>
        internal static string GenerateRegistration()
        {
            // generate another magic code that the customer can use to register this device

            int i;

            // generate a map for the source
            int[] iSN = new int[16];
            string fingerprint = GetFingerprint();
            for (i = 0; i < 16; i++)
            {
                char c = fingerprint[i];
                // Digits map to 0–9 and letters, ignoring case, map to 10 and up ('A' is 10, 'F'
                // is 15); any other character maps to 0.
                if (Char.IsDigit(c))
                    iSN[i] = c - '0';
                else if (char.IsLetter(c))
                {
                    if (Char.IsLower(c))
                        c = Char.ToUpper(c);
                    iSN[i] = (c - 'A') + 10;
                }
                else
                    iSN[i] = 0;

                // Values at odd positions are tripled and reduced mod 10, so a 'B' at index 1
                // becomes 11, then 33, then 3.
                if ((i & 1) == 1)
                {
                    iSN[i] *= 3;
                    iSN[i] %= 10;
                }
            } // for i

            int[] iKey = new int[8];
            for (i = 0; i < 8; i++)
            {
                int c = Char.ToUpper("KEYSALT0"[i]);
                // Each salt character code is multiplied by its 1-based position and reduced to a
                // single digit.
                iKey[i] = c * (i + 1);
                iKey[i] %= 10;
            } // for i

            string strFull = "";
            int[] iLic = new int[8];
            for (i = 0; i < 8; i++)
            {
                // Pairs characters working in from both ends: i=0 combines positions 0 and 15, and
                // i=7 combines positions 14 and 1.
                iLic[i] = iKey[i] + iSN[i * 2] + iSN[16 - ((i * 2) + 1)];
                iLic[i] %= 10;
                // The sum mod 10 is turned into a character, so a sum of 17 gives 7 and then '7'.
                iLic[i] += '0';
                strFull += (char)iLic[i];
            } // for i

            return strFull;
        }

        /// <summary>
        /// Returns the first trimmed non-blank line of reg.info, or "" if the file is missing,
        /// unreadable or blank, because every exception is swallowed.
        /// </summary>
        internal static string ReadActivationKey()
        {
            string key = "";
            try
            {
                FileStream f = new FileStream(DrateVex.Config.ProgramInfo.BaseDirectory + @"\reg.info", FileMode.Open, FileAccess.Read);
                StreamReader t = new StreamReader(f);
                while (!t.EndOfStream)
                {
                    string cusn = t.ReadLine().Trim();
                    if (cusn != "")
                    {
                        t.Close();
                        f.Close();
                        return cusn;
                    }
                }
                t.Close();
                f.Close();
            }
            catch (Exception)
            {
            }

            return key;
        }

        internal static bool WriteActivationKey(string key)
        {
            bool ret;

            try
            {
                // FileMode.Create replaces any existing file, so reg.info holds only this key
                // afterwards.
                FileStream f = new FileStream(DrateVex.Config.ProgramInfo.BaseDirectory + @"\reg.info", FileMode.Create, FileAccess.Write);
                StreamWriter t = new StreamWriter(f);
                t.WriteLine(key);
                t.Close();
                f.Close();
                ret = true;
            }
            catch (Exception)
            {
                ret = false;
            }

            return ret;
        }

        internal static bool CheckRegistration()
        {
            // check if registration has been done
            string strKey = GenerateRegistration();
            string cusn = ReadActivationKey();
            // An empty string read from a missing file can never equal the 8-digit key, so a
            // device with no reg.info is always prompted.
            if (strKey != cusn)
            {
                frmRegistration frm = new frmRegistration();
                return frm.Run();
            }

            return true;
        }


        #endregion

        private void miCancel_Click(object sender, EventArgs e)
        {
            _bResult = false;
            this.Close();
        }

        private void miRegister_Click(object sender, EventArgs e)
        {
            string cusn = textSerial.Text.Trim();
            // Any entry that is not exactly 8 characters is rejected before the key is computed,
            // with the same message a wrong key gets.
            if (cusn.Length != 8)
            {
                FormMessage.Error("Invalid key entered!");
                textSerial.SelectAll();
                textSerial.Focus();
                return;
            }


            // check if customer valid
            string strKey = GenerateRegistration();
            // The comparison is an exact string match, and because the input was trimmed,
            // surrounding spaces are ignored.
            if (strKey == cusn)
            {
                // write the registration
                if (!WriteActivationKey(cusn))
                {
                    // The form stays open with _bResult still false, so the user can retry or
                    // cancel.
                    FormMessage.Error("Key is valid.\nBut program is unable to store the key!");
                    return;
                }

                FormMessage.Success("Key is valid and has been stored.");
                _bResult = true;
                this.Close();
            }
            else
            {
                FormMessage.Error("Invalid key entered!");
                textSerial.SelectAll();
                textSerial.Focus();
            }
        }

        private void textSerial_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the box runs the same check as the Register button.
            if (e.KeyCode == Keys.Enter)
            {
                miRegister_Click(sender, e);
            }
        }
    }
}
