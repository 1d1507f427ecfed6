namespace DrateVex.Common {
    internal partial class FormMessage {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.lblMessage2 = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer();
            this.btn1 = new OpenNETCF.Windows.Forms.ButtonEx();
            this.btn2 = new OpenNETCF.Windows.Forms.ButtonEx();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblMessage2
            // 
            this.lblMessage2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMessage2.Font = new System.Drawing.Font("Arial", 15F, System.Drawing.FontStyle.Bold);
            this.lblMessage2.Location = new System.Drawing.Point(0, 25);
            this.lblMessage2.Name = "lblMessage2";
            this.lblMessage2.Size = new System.Drawing.Size(638, 430);
            this.lblMessage2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblTitle
            // 
            this.lblTitle.BackColor = System.Drawing.SystemColors.Desktop;
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lblTitle.ForeColor = System.Drawing.Color.White;
            this.lblTitle.Location = new System.Drawing.Point(0, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(638, 25);
            this.lblTitle.Text = "ERROR";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // btn1
            // 
            this.btn1.AutoSize = false;
            this.btn1.BackColor = System.Drawing.Color.White;
            this.btn1.BorderColor = System.Drawing.Color.Black;
            this.btn1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.btn1.Dock = System.Windows.Forms.DockStyle.Right;
            this.btn1.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.btn1.Location = new System.Drawing.Point(566, 0);
            this.btn1.Name = "btn1";
            this.btn1.Size = new System.Drawing.Size(72, 54);
            this.btn1.TabIndex = 13;
            this.btn1.Text = "Yes";
            this.btn1.Click += new System.EventHandler(this.btn1_Click);
            // 
            // btn2
            // 
            this.btn2.AutoSize = false;
            this.btn2.BackColor = System.Drawing.Color.White;
            this.btn2.BorderColor = System.Drawing.Color.Black;
            this.btn2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.btn2.Dock = System.Windows.Forms.DockStyle.Left;
            this.btn2.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.btn2.Location = new System.Drawing.Point(0, 0);
            this.btn2.Name = "btn2";
            this.btn2.Size = new System.Drawing.Size(72, 54);
            this.btn2.TabIndex = 14;
            this.btn2.Text = "No";
            this.btn2.Click += new System.EventHandler(this.btn2_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btn1);
            this.panel2.Controls.Add(this.btn2);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 401);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(638, 54);
            // 
            // FormMessage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.lblMessage2);
            this.Controls.Add(this.lblTitle);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormMessage";
            this.Text = "frmMessage";
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        internal System.Windows.Forms.Label lblMessage2;
        internal System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Timer timer1;
        private OpenNETCF.Windows.Forms.ButtonEx btn1;
        private OpenNETCF.Windows.Forms.ButtonEx btn2;
        private System.Windows.Forms.Panel panel2;
    }
}
