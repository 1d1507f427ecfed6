using System;
using System.Windows.Forms;

namespace DrateVex.Model
{
	partial class FormPickLines
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label lblTitle;
        private Panel pblCommands;
        private Panel pnlInput;
        private System.Windows.Forms.GTextBox tbDataEntry;
        private System.Windows.Forms.Label lblScanBarcode;
        private OpenNETCF.Windows.Forms.ButtonEx btnMenu;
        private ListViewLines listViewOrderLines;
        private PictureBox pbInfo;
        private OpenNETCF.Windows.Forms.ButtonEx btnSelect;
        private OpenNETCF.Windows.Forms.ButtonEx btnSubmit;
        private OpenNETCF.Windows.Forms.ButtonEx btnViewToggle;
        private Label lblCarton;
        private Label lblLocation;
	
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                if (components != null)
				    components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPickLines));
            this.lblTitle = new System.Windows.Forms.Label();
            this.pblCommands = new System.Windows.Forms.Panel();
            this.btnSubmit = new OpenNETCF.Windows.Forms.ButtonEx();
            this.btnSelect = new OpenNETCF.Windows.Forms.ButtonEx();
            this.btnViewToggle = new OpenNETCF.Windows.Forms.ButtonEx();
            this.btnMenu = new OpenNETCF.Windows.Forms.ButtonEx();
            this.pnlInput = new System.Windows.Forms.Panel();
            this.tbDataEntry = new System.Windows.Forms.GTextBox();
            this.lblScanBarcode = new System.Windows.Forms.Label();
            this.pbInfo = new System.Windows.Forms.PictureBox();
            this.listViewOrderLines = new ListViewLines();
            this.lblCarton = new System.Windows.Forms.Label();
            this.lblLocation = new System.Windows.Forms.Label();
            this.pblCommands.SuspendLayout();
            this.pnlInput.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lblTitle.Location = new System.Drawing.Point(0, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(638, 20);
            this.lblTitle.Text = "PICK ITEMS";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pblCommands
            // 
            this.pblCommands.Controls.Add(this.btnSubmit);
            this.pblCommands.Controls.Add(this.btnSelect);
            this.pblCommands.Controls.Add(this.btnViewToggle);
            this.pblCommands.Controls.Add(this.btnMenu);
            this.pblCommands.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pblCommands.Location = new System.Drawing.Point(0, 407);
            this.pblCommands.Name = "pblCommands";
            this.pblCommands.Size = new System.Drawing.Size(638, 48);
            // 
            // btnSubmit
            // 
            this.btnSubmit.AutoSize = false;
            this.btnSubmit.BackColor = System.Drawing.Color.White;
            this.btnSubmit.BorderColor = System.Drawing.Color.Black;
            this.btnSubmit.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.btnSubmit.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.btnSubmit.Image = ((System.Drawing.Image)(resources.GetObject("btnSubmit.Image")));
            this.btnSubmit.Location = new System.Drawing.Point(60, 0);
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.Size = new System.Drawing.Size(60, 48);
            this.btnSubmit.TabIndex = 1;
            this.btnSubmit.TransparentImage = false;
            this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
            // 
            // btnSelect
            // 
            this.btnSelect.AutoSize = false;
            this.btnSelect.BackColor = System.Drawing.Color.White;
            this.btnSelect.BorderColor = System.Drawing.Color.Black;
            this.btnSelect.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.btnSelect.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnSelect.Enabled = false;
            this.btnSelect.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.btnSelect.Image = ((System.Drawing.Image)(resources.GetObject("btnSelect.Image")));
            this.btnSelect.Location = new System.Drawing.Point(578, 0);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(60, 48);
            this.btnSelect.TabIndex = 3;
            this.btnSelect.TransparentImage = false;
            this.btnSelect.Click += new System.EventHandler(this.listViewLines1_ItemActivate);
            // 
            // btnViewToggle
            // 
            this.btnViewToggle.AutoSize = false;
            this.btnViewToggle.BackColor = System.Drawing.Color.White;
            this.btnViewToggle.BorderColor = System.Drawing.Color.Black;
            this.btnViewToggle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.btnViewToggle.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.btnViewToggle.Image = ((System.Drawing.Image)(resources.GetObject("btnViewToggle.Image")));
            this.btnViewToggle.Location = new System.Drawing.Point(120, 0);
            this.btnViewToggle.Name = "btnViewToggle";
            this.btnViewToggle.Size = new System.Drawing.Size(60, 48);
            this.btnViewToggle.TabIndex = 2;
            this.btnViewToggle.Text = "Show All";
            this.btnViewToggle.TransparentImage = false;
            this.btnViewToggle.Click += new System.EventHandler(this.onFilter_Click);
            // 
            // btnMenu
            // 
            this.btnMenu.AutoSize = false;
            this.btnMenu.BackColor = System.Drawing.Color.White;
            this.btnMenu.BorderColor = System.Drawing.Color.Black;
            this.btnMenu.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.btnMenu.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.btnMenu.Image = ((System.Drawing.Image)(resources.GetObject("btnMenu.Image")));
            this.btnMenu.Location = new System.Drawing.Point(0, 0);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.Size = new System.Drawing.Size(60, 48);
            this.btnMenu.TabIndex = 0;
            this.btnMenu.TransparentImage = false;
            this.btnMenu.Click += new System.EventHandler(this.menu_Click);
            // 
            // pnlInput
            // 
            this.pnlInput.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.pnlInput.Controls.Add(this.tbDataEntry);
            this.pnlInput.Controls.Add(this.lblScanBarcode);
            this.pnlInput.Controls.Add(this.pbInfo);
            this.pnlInput.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlInput.Location = new System.Drawing.Point(0, 52);
            this.pnlInput.Name = "pnlInput";
            this.pnlInput.Size = new System.Drawing.Size(638, 52);
            // 
            // tbDataEntry
            // 
            this.tbDataEntry.Dock = System.Windows.Forms.DockStyle.Top;
            this.tbDataEntry.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.tbDataEntry.Location = new System.Drawing.Point(36, 23);
            this.tbDataEntry.Name = "tbDataEntry";
            this.tbDataEntry.Size = new System.Drawing.Size(602, 26);
            this.tbDataEntry.TabIndex = 0;
            this.tbDataEntry.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbDataEntry_KeyDown);
            // 
            // lblScanBarcode
            // 
            this.lblScanBarcode.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblScanBarcode.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lblScanBarcode.Location = new System.Drawing.Point(36, 0);
            this.lblScanBarcode.Name = "lblScanBarcode";
            this.lblScanBarcode.Size = new System.Drawing.Size(602, 23);
            this.lblScanBarcode.Text = "Enter/Scan Item Barcode";
            // 
            // pbInfo
            // 
            this.pbInfo.Dock = System.Windows.Forms.DockStyle.Left;
            this.pbInfo.Image = ((System.Drawing.Image)(resources.GetObject("pbInfo.Image")));
            this.pbInfo.Location = new System.Drawing.Point(0, 0);
            this.pbInfo.Name = "pbInfo";
            this.pbInfo.Size = new System.Drawing.Size(36, 52);
            this.pbInfo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbInfo.Visible = false;
            this.pbInfo.Click += new System.EventHandler(this.pbInfo_Click);
            // 
            // listViewOrderLines
            // 
            this.listViewOrderLines.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewOrderLines.Location = new System.Drawing.Point(0, 104);
            this.listViewOrderLines.Name = "listViewOrderLines";
            this.listViewOrderLines.Size = new System.Drawing.Size(638, 303);
            this.listViewOrderLines.TabIndex = 0;
            this.listViewOrderLines.SelectedIndexChanged += new System.EventHandler(this.listViewLines1_SelectedIndexChanged);
            this.listViewOrderLines.ItemActivate += new System.EventHandler(this.listViewLines1_ItemActivate);
            // 
            // lblCarton
            // 
            this.lblCarton.BackColor = System.Drawing.Color.Black;
            this.lblCarton.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblCarton.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblCarton.ForeColor = System.Drawing.Color.LightGreen;
            this.lblCarton.Location = new System.Drawing.Point(0, 36);
            this.lblCarton.Name = "lblCarton";
            this.lblCarton.Size = new System.Drawing.Size(638, 16);
            this.lblCarton.Text = "PICK ORDER";
            this.lblCarton.Visible = false;
            // 
            // lblLocation
            // 
            this.lblLocation.BackColor = System.Drawing.Color.Black;
            this.lblLocation.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblLocation.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblLocation.ForeColor = System.Drawing.Color.LightGreen;
            this.lblLocation.Location = new System.Drawing.Point(0, 20);
            this.lblLocation.Name = "lblLocation";
            this.lblLocation.Size = new System.Drawing.Size(638, 16);
            this.lblLocation.Text = "PICK ORDER";
            this.lblLocation.Visible = false;
            // 
            // FormPickLines
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.Controls.Add(this.listViewOrderLines);
            this.Controls.Add(this.pblCommands);
            this.Controls.Add(this.pnlInput);
            this.Controls.Add(this.lblCarton);
            this.Controls.Add(this.lblLocation);
            this.Controls.Add(this.lblTitle);
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular);
            this.KeyPreview = true;
            this.Name = "FormPickLines";
            this.Text = "frmPickOrder";
            this.pblCommands.ResumeLayout(false);
            this.pnlInput.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion


    }
}
