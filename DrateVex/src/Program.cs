namespace DrateVex
{
	using System;
	using System.Windows.Forms;


    using DrateVex.Common;
	using DrateVex.Device;
	using Screen = DrateVex.Device.Screen;



	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[MTAThread]
		static void Main()
		{
			// Runs the cleanup in the finally block even when startup fails, so the scanner is
			// shut down and the screen is restored.
			try
			{

				// Initialise Screen config
				Screen.Initialise();
				Screen.Set();

				// Stop the Decoder
				BarcodeScanner.CancelScan();

				// Initialise device info
				DeviceInfo.Initialise();

				// Enable custom pan gesture
				if (DeviceInfo.Model == "DTX200-CE")
				{
					CustomListView.EnableCustomPanGesture = true;
				}

				var splashform = new FormSplash();
				splashform.OnStartApplication += StartApplication;
				Application.Run(splashform);
				
			}
			finally
			{

				// Shut down barcode scanner
				BarcodeScanner.ShutDown();

				// set screen to original state
				Screen.UnSet();
			}
		}

		static void StartApplication(object sender, EventArgs ea)
		{
			try
			{
				// Initialise the Device/Scanner classes.
				DeviceLoader.Initialise();

				// Settings kept from the last login, e.g. whether badges may be scanned to log in.
				var ini = new DrateVex.Config.ProgramInfo().IniFile;
				if (System.IO.File.Exists(ini))
					DrateVex.Config.ProgramSettings.Instance.LoadFromString(System.IO.File.ReadAllText(ini));

				// Exceptions from the login flow are only logged, so the splash screen stays in
				// control afterwards.
				var login = new FormLogin();
				// A failed activation closes the form in its constructor; under Mono, showing it
				// then would leave the splash screen unable to end the program.
				if (!login.IsDisposed)
					login.ShowDialog();
				login.Dispose();
			}
			catch (Exception ex)
			{
				Log.Exception(ex);
			}
		}
	}
}
