namespace DrateVex.Common
{
  partial class FormSelect
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSelect));
      this.listViewLines1 = new System.Windows.Forms.ListViewLines();
      this.panel1 = new System.Windows.Forms.Panel();
      this.btnSync = new OpenNETCF.Windows.Forms.ButtonEx();
      this.btnSelect = new OpenNETCF.Windows.Forms.ButtonEx();
      this.button3 = new OpenNETCF.Windows.Forms.ButtonEx();
      this.btnBack = new OpenNETCF.Windows.Forms.ButtonEx();
      this.lblTitle = new System.Windows.Forms.Label();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // listViewLines1
      // 
      this.listViewLines1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.listViewLines1.Location = new System.Drawing.Point(0, 20);
      this.listViewLines1.Name = "listViewLines1";
      this.listViewLines1.Size = new System.Drawing.Size(638, 385);
      this.listViewLines1.TabIndex = 0;
      this.listViewLines1.ItemActivate += new System.EventHandler(this.miSelect_Click);
      this.listViewLines1.SelectedIndexChanged += new System.EventHandler(this.listViewLines1_SelectedIndexChanged);
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.btnSync);
      this.panel1.Controls.Add(this.btnSelect);
      this.panel1.Controls.Add(this.button3);
      this.panel1.Controls.Add(this.btnBack);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panel1.Location = new System.Drawing.Point(0, 405);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(638, 50);
      // 
      // btnSync
      // 
      this.btnSync.AutoSize = true;
      this.btnSync.BackColor = System.Drawing.Color.White;
      this.btnSync.BorderColor = System.Drawing.Color.Black;
      this.btnSync.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.btnSync.Dock = System.Windows.Forms.DockStyle.Right;
      this.btnSync.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
      this.btnSync.Image = ((System.Drawing.Image)(resources.GetObject("btnSync.Image")));
      this.btnSync.Location = new System.Drawing.Point(518, 0);
      this.btnSync.Name = "btnSync";
      this.btnSync.Size = new System.Drawing.Size(60, 50);
      this.btnSync.TabIndex = 8;
      this.btnSync.TransparentImage = false;
      this.btnSync.Click += new System.EventHandler(this.btnSync_Click);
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
      this.btnSelect.Size = new System.Drawing.Size(60, 50);
      this.btnSelect.TabIndex = 11;
      this.btnSelect.TransparentImage = false;
      this.btnSelect.Click += new System.EventHandler(this.miSelect_Click);
      // 
      // button3
      // 
      this.button3.AutoSize = false;
      this.button3.BackColor = System.Drawing.Color.White;
      this.button3.BorderColor = System.Drawing.Color.Black;
      this.button3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.button3.Dock = System.Windows.Forms.DockStyle.Left;
      this.button3.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
      this.button3.Image = ((System.Drawing.Image)(resources.GetObject("button3.Image")));
      this.button3.Location = new System.Drawing.Point(60, 0);
      this.button3.Name = "button3";
      this.button3.Size = new System.Drawing.Size(60, 50);
      this.button3.TabIndex = 10;
      this.button3.TransparentImage = false;
      this.button3.Visible = false;
      // 
      // btnBack
      // 
      this.btnBack.AutoSize = false;
      this.btnBack.BackColor = System.Drawing.Color.White;
      this.btnBack.BorderColor = System.Drawing.Color.Black;
      this.btnBack.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.btnBack.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnBack.Dock = System.Windows.Forms.DockStyle.Left;
      this.btnBack.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
      this.btnBack.Image = ((System.Drawing.Image)(resources.GetObject("btnBack.Image")));
      this.btnBack.Location = new System.Drawing.Point(0, 0);
      this.btnBack.Name = "btnBack";
      this.btnBack.Size = new System.Drawing.Size(60, 50);
      this.btnBack.TabIndex = 9;
      this.btnBack.TransparentImage = false;
      // 
      // lblTitle
      // 
      this.lblTitle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
      this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
      this.lblTitle.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.lblTitle.Location = new System.Drawing.Point(0, 0);
      this.lblTitle.Name = "lblTitle";
      this.lblTitle.Size = new System.Drawing.Size(638, 20);
      this.lblTitle.Text = "PICK ORDER";
      this.lblTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
      // 
      // FormSelect
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.AutoScroll = true;
      this.ClientSize = new System.Drawing.Size(638, 455);
      this.Controls.Add(this.listViewLines1);
      this.Controls.Add(this.lblTitle);
      this.Controls.Add(this.panel1);
      this.KeyPreview = true;
      this.Name = "FormSelect";
      this.Text = "frmSelect";
      this.Load += new System.EventHandler(this.FormSelect_Load);
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    private System.Windows.Forms.ListViewLines listViewLines1;
    private System.Windows.Forms.Panel panel1;
    private OpenNETCF.Windows.Forms.ButtonEx btnSelect;
    private OpenNETCF.Windows.Forms.ButtonEx btnSync;
    private OpenNETCF.Windows.Forms.ButtonEx button3;
    private OpenNETCF.Windows.Forms.ButtonEx btnBack;
    private System.Windows.Forms.Label lblTitle;
  }
}
