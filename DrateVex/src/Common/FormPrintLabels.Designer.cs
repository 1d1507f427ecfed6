namespace DrateVex.Common
{
    partial class FormPrintLabels
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPrintLabels));
            this.pnlBottom = new System.Windows.Forms.GPanel();
            this.btnSelectUoM = new OpenNETCF.Windows.Forms.ButtonEx();
            this.btnSelect = new OpenNETCF.Windows.Forms.ButtonEx();
            this.button1 = new OpenNETCF.Windows.Forms.ButtonEx();
            this.pnlQty = new System.Windows.Forms.GPanel();
            this.tbQty = new System.Windows.Forms.GTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblInfo = new System.Windows.Forms.Label();
            this.pnlBottom.SuspendLayout();
            this.pnlQty.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.btnSelectUoM);
            this.pnlBottom.Controls.Add(this.btnSelect);
            this.pnlBottom.Controls.Add(this.button1);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 270);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(240, 50);
            // 
            // btnSelectUoM
            // 
            this.btnSelectUoM.AutoSize = false;
            this.btnSelectUoM.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
            this.btnSelectUoM.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.btnSelectUoM.Location = new System.Drawing.Point(62, 0);
            this.btnSelectUoM.Name = "btnSelectUoM";
            this.btnSelectUoM.Size = new System.Drawing.Size(116, 50);
            this.btnSelectUoM.TabIndex = 1;
            this.btnSelectUoM.Text = "Print Labels...";
            this.btnSelectUoM.Click += new System.EventHandler(this.btnSelectUoM_Click);
            // 
            // btnSelect
            // 
            this.btnSelect.AutoSize = false;
            this.btnSelect.BackColor = System.Drawing.Color.White;
            this.btnSelect.BorderColor = System.Drawing.Color.Black;
            this.btnSelect.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.btnSelect.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSelect.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnSelect.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.btnSelect.Image = ((System.Drawing.Image)(resources.GetObject("btnSelect.Image")));
            this.btnSelect.Location = new System.Drawing.Point(180, 0);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(60, 50);
            this.btnSelect.TabIndex = 2;
            this.btnSelect.TransparentImage = false;
            // 
            // button1
            // 
            this.button1.AutoSize = false;
            this.button1.BackColor = System.Drawing.Color.White;
            this.button1.BorderColor = System.Drawing.Color.Black;
            this.button1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.button1.Image = ((System.Drawing.Image)(resources.GetObject("button1.Image")));
            this.button1.Location = new System.Drawing.Point(0, 0);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(60, 50);
            this.button1.TabIndex = 0;
            this.button1.TransparentImage = false;
            // 
            // pnlQty
            // 
            this.pnlQty.BackColor = System.Drawing.Color.FromArgb(255, 255, 192);
            this.pnlQty.Controls.Add(this.tbQty);
            this.pnlQty.Controls.Add(this.label1);
            this.pnlQty.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlQty.Location = new System.Drawing.Point(0, 143);
            this.pnlQty.Name = "pnlQty";
            this.pnlQty.Size = new System.Drawing.Size(240, 122);
            // 
            // tbQty
            // 
            this.tbQty.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.tbQty.Location = new System.Drawing.Point(62, 38);
            this.tbQty.Name = "tbQty";
            this.tbQty.Size = new System.Drawing.Size(116, 30);
            this.tbQty.TabIndex = 0;
            this.tbQty.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbQty_KeyDown);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(62, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(81, 20);
            this.label1.Text = "Enter Qty:";
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.FromArgb(128, 192, 255);
            this.label2.Dock = System.Windows.Forms.DockStyle.Top;
            this.label2.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.label2.Location = new System.Drawing.Point(0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(240, 20);
            this.label2.Text = "Print Carton Labels";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblInfo
            // 
            this.lblInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblInfo.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.lblInfo.Location = new System.Drawing.Point(0, 20);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(240, 123);
            this.lblInfo.Text = "lblInfo";
            // 
            // FormPrintLabels
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.pnlQty);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.label2);
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "frmPrintLabels";
            this.pnlBottom.ResumeLayout(false);
            this.pnlQty.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GPanel pnlBottom;
        private System.Windows.Forms.GPanel pnlQty;
        private OpenNETCF.Windows.Forms.ButtonEx btnSelectUoM;
        private System.Windows.Forms.GTextBox tbQty;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private OpenNETCF.Windows.Forms.ButtonEx button1;
        private OpenNETCF.Windows.Forms.ButtonEx btnSelect;
        private System.Windows.Forms.Label lblInfo;
    }
}
