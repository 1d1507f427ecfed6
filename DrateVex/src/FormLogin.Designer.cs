namespace DrateVex
{
	partial class FormLogin
	{
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormLogin));
			this.pnlButtons = new System.Windows.Forms.Panel();
			this.btnSelect = new OpenNETCF.Windows.Forms.ButtonEx();
			this.button3 = new OpenNETCF.Windows.Forms.ButtonEx();
			this.button1 = new OpenNETCF.Windows.Forms.ButtonEx();
			this.button2 = new OpenNETCF.Windows.Forms.ButtonEx();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.pnlButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlButtons
			// 
			this.pnlButtons.Controls.Add(this.btnSelect);
			this.pnlButtons.Controls.Add(this.button3);
			this.pnlButtons.Controls.Add(this.button1);
			this.pnlButtons.Controls.Add(this.button2);
			this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlButtons.Location = new System.Drawing.Point(0, 294);
			this.pnlButtons.Name = "pnlButtons";
			this.pnlButtons.Size = new System.Drawing.Size(253, 50);
			// 
			// btnSelect
			// 
			this.btnSelect.AutoSize = false;
			this.btnSelect.BackColor = System.Drawing.Color.White;
			this.btnSelect.BorderColor = System.Drawing.Color.Black;
			this.btnSelect.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.btnSelect.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
			this.btnSelect.Image = ((System.Drawing.Image)(resources.GetObject("btnSelect.Image")));
			this.btnSelect.Location = new System.Drawing.Point(180, 1);
			this.btnSelect.Name = "btnSelect";
			this.btnSelect.Size = new System.Drawing.Size(60, 48);
			this.btnSelect.TabIndex = 7;
			this.btnSelect.TransparentImage = false;
			this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
			// 
			// button3
			// 
			this.button3.AutoSize = false;
			this.button3.BackColor = System.Drawing.Color.White;
			this.button3.BorderColor = System.Drawing.Color.Black;
			this.button3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.button3.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
			this.button3.Image = ((System.Drawing.Image)(resources.GetObject("button3.Image")));
			this.button3.Location = new System.Drawing.Point(120, 1);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(60, 48);
			this.button3.TabIndex = 6;
			this.button3.TransparentImage = false;
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// button1
			// 
			this.button1.AutoSize = false;
			this.button1.BackColor = System.Drawing.Color.White;
			this.button1.BorderColor = System.Drawing.Color.Black;
			this.button1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.button1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
			this.button1.Image = ((System.Drawing.Image)(resources.GetObject("button1.Image")));
			this.button1.Location = new System.Drawing.Point(0, 1);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(60, 48);
			this.button1.TabIndex = 5;
			this.button1.TransparentImage = false;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.AutoSize = false;
			this.button2.BackColor = System.Drawing.Color.White;
			this.button2.BorderColor = System.Drawing.Color.Black;
			this.button2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.button2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
			this.button2.Image = ((System.Drawing.Image)(resources.GetObject("button2.Image")));
			this.button2.Location = new System.Drawing.Point(60, 1);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(60, 48);
			this.button2.TabIndex = 4;
			this.button2.TransparentImage = false;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// label1
			// 
			this.label1.Dock = System.Windows.Forms.DockStyle.Top;
			this.label1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.label1.Location = new System.Drawing.Point(0, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(253, 20);
			this.label1.Text = "Select User";
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.FromArgb(128, 192, 255);
			this.label2.Dock = System.Windows.Forms.DockStyle.Top;
			this.label2.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.label2.Location = new System.Drawing.Point(0, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(253, 20);
			this.label2.Text = "LOGIN";
			this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// listView1
			// 
			this.listView1.Columns.Add(this.columnHeader1);
			this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView1.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.listView1.FullRowSelect = true;
			this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listView1.Location = new System.Drawing.Point(0, 40);
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(253, 254);
			this.listView1.TabIndex = 3;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.ItemActivate += new System.EventHandler(this.btnSelect_Click);
			this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "ColumnHeader";
			this.columnHeader1.Width = 220;
			// 
			// FormLogin
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(253, 344);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.pnlButtons);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormLogin";
			this.Text = "Form1";
			this.pnlButtons.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Panel pnlButtons;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ListView listView1;
		private OpenNETCF.Windows.Forms.ButtonEx button2;
		private OpenNETCF.Windows.Forms.ButtonEx btnSelect;
		private OpenNETCF.Windows.Forms.ButtonEx button3;
		private OpenNETCF.Windows.Forms.ButtonEx button1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
	}
}
