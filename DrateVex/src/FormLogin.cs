/*
 * Shows a login screen that lists the users read from the general data store, keeping each user's
 * ResourceMaster in its list item's Tag. A user logs in by tapping a row, by pressing Select, or
 * by scanning a barcode equal to a user's ResourceNumber. Logging in records the employee through
 * DataComms and then opens the main menu modally. The other buttons run through HandleClick with
 * the button panel: one exits after confirmation, one downloads the users again, and one opens
 * setup.
 */
namespace DrateVex
{
	using System;
	using System.Windows.Forms;
	using DrateVex.Common;
	using DrateVex.DataComms;
	using DrateVex.Model;

	internal partial class FormLogin : FormBase
	{
		/// <summary>
		/// Stops building the form when the registration check fails, closing it; the caller then
		/// disposes it without showing it.
		/// </summary>
		internal FormLogin()
		{
			InitializeComponent();
			// Select stays disabled until SelectedIndexChanged sees exactly one selected row.
			btnSelect.Enabled = false;
			BarcodeEnabled = DrateVex.Config.ProgramSettings.Instance.AllowScanningEmployeeId;
			
			//check for registration file
			if (Utility.frmRegistration.CheckRegistration() == false)
			{
				Close();
				return;
			}
			
			// With OneClick activation a single tap raises ItemActivate, which is wired to
			// btnSelect_Click, so tapping a user logs in straight away.
			listView1.Activation = ItemActivation.OneClick;
			Populate();
		}

		protected override void OnBarcode(string barcode, string symbology)
		{
			foreach (ListViewItem l in listView1.Items)
			{
				var user = l.Tag as ResourceMaster;
				// The match is an exact string comparison, and only the first matching user is
				// taken.
				if (user != null && user.ResourceNumber == barcode)
				{
					// The row must be selected first, because Login reads the selection and does
					// nothing unless exactly one row is selected.
					l.Selected = true;
					Login();

					return;
				}
			}
		}

		private void button1_Click(object sender, EventArgs e)
		{
			HandleClick(pnlButtons, Exit);
		}

		private void button2_Click(object sender, EventArgs ea)
		{
			HandleClick(pnlButtons, ReloadUsers);
		}

		private void button3_Click(object sender, EventArgs e)
		{
			HandleClick(pnlButtons, Setup);
		}

		private void btnSelect_Click(object sender, EventArgs e)
		{
			HandleClick(pnlButtons, Login);
		}

		private void Exit()
		{
			if (FormMessage.YesNo("Exit the application?"))
			{
				Close();
			}
		}

		private void Populate()
		{
			// The list is cleared before it is filled, so calling this again after a reload or
			// after setup doesn't duplicate rows.
			listView1.Items.Clear();
			foreach (var user in DbStores.Stores[DbStores.DataStore.GeneralDbStore].Select<ResourceMaster>(false))
			{
				var l = new ListViewItem
							{
								Text = user.ResourceName, 
								Tag = user
							};

				listView1.Items.Add(l);
			}
		}

		private void ReloadUsers()
		{
			ProgressMessage = "Loading users.\nPlease wait...";
			
			// The store is refreshed before Populate reads it, so the list shows the downloaded
			// users.
			DataComms.DataComms.Instance.GetData(DbStores.DataStore.GeneralDbStore);

			Populate();
			LocationHelper.ResetLocationCache();

			ProgressMessage = "";
		}

		private void listView1_SelectedIndexChanged(object sender, EventArgs e)
		{
			btnSelect.Enabled = listView1.SelectedIndices.Count == 1;
		}

		private void Login()
		{
			if (listView1.SelectedIndices.Count != 1)
			{
				return;
			}

			ProgressMessage = "Login...";
			// The Tag holds the ResourceMaster that Populate attached, and its ResourceName
			// becomes the current employee.
			DataComms.DataComms.Instance.SetEmployee(((ResourceMaster) listView1.Items[listView1.SelectedIndices[0]].Tag).ResourceName);

			ProgressMessage = "";

			var f = new FormMenu();
			// ShowDialog blocks until the menu closes, and control then returns to this login
			// list.
			f.ShowDialog();
			f.Dispose();
			ProgressMessage = ""; 
		}

		private void Setup()
		{
			var f = new DrateVex.Config.FormSetup();
			f.ShowDialog();
			f.Dispose();

			// The user list is read again once setup has closed, so it shows the store as it is
			// then.
			Populate();
		}

	}
}
