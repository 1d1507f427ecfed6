/*
 * Looks up, caches and picks warehouse locations from the general data store. Location rows are
 * read once into an array sorted by warehouse code and then location code, and that array backs
 * the Locations property. Setting the property to null, as the reset and reload methods do, makes
 * the next read query the store again. Barcode and code lookups query the store directly rather
 * than using the cache. The scan and reload handlers serve a selection list form, and
 * SelectLocation shows a picker over either the cached set or a supplied one.
 */
using System;
using System.Linq;
using DrateVex.Common;
using System.Collections.Generic;

namespace DrateVex.Model
{
	internal class LocationHelper
	{
		static LocationMaster[] _locations;
		internal static IEnumerable<LocationMaster> Locations
		{
			get {
				// On the first read, or after a null assignment, every LocationMaster row is
				// loaded, sorted and kept as an array; later reads return that array without
				// touching the store.
				return _locations ?? (_locations = DbStores.Stores[DbStores.DataStore.GeneralDbStore].Select<LocationMaster>(false).OrderBy(t => t.WarehouseCode).ThenBy(t => t.LocationCode).ToArray());
			}
			set {
				// Storing an array means later reads never re-enumerate a caller's lazy sequence.
				_locations = value == null ? null : value.ToArray();
			}
		}
		
		internal static void ResetLocationCache()
		{
			Locations = null;
		}

		internal static LocationMaster FindByBarcode(string barcode)
		{
			// Pallet barcodes skip the store lookup; the location returned is built fresh on each
			// call and is not read from the store.
			if(Pallet.IsPalletBarcode(barcode)){
				return new LocationMaster(){ LocationCode=barcode, WarehouseCode="main" };
			}
			return DbStores.Stores[DbStores.DataStore.GeneralDbStore].Select<LocationMaster>("LocationCode", barcode).FirstOrDefault();
		}
		internal static LocationMaster Find(string wh, string lc)
		{
			var locations = DbStores.Stores[DbStores.DataStore.GeneralDbStore].Select<LocationMaster>("LocationCode", lc);
			// The store query filters only by location code, so the warehouse is matched here; the
			// result is null when no row has that warehouse.
			return locations.FirstOrDefault((v) => v.WarehouseCode == wh);
		}
		internal static bool IsLocationBarcode(string barcode)
		{
			// With an empty pattern, a barcode counts only if FindByBarcode resolves it, and
			// pallet barcodes resolve too; otherwise the regex alone decides, so a matching code
			// need not exist in the store.
			if(DrateVex.Config.ProgramSettings.Instance.LocationMatchPattern == "")
				return FindByBarcode(barcode) != null;
			else
				return System.Text.RegularExpressions.Regex.IsMatch(barcode, DrateVex.Config.ProgramSettings.Instance.LocationMatchPattern);
		}
		internal static ResultListSelect OnBarcodeScanned(object o, System.Windows.Forms.ListView list, string barcode, string symbology)
		{
			var loc = FindByBarcode(barcode);
			if(loc == null)
			{
				FormMessage.Error("The scanned barcode isn't a location!");
				return ResultListSelect.DoNothing;
			}
			else
			{
				foreach(System.Windows.Forms.ListViewItem item in list.Items)
				{
					// The lookup returns a new object, so rows are matched by warehouse and location
					// code.
					var row = item.Tag as LocationMaster;
					if(row != null && row.WarehouseCode == loc.WarehouseCode && row.LocationCode == loc.LocationCode)
					{
						item.Selected = true;
						return ResultListSelect.SelectAndReturn;
					}
				}
				return ResultListSelect.DoNothing;
			}
		}
		internal static void ReloadLocations(object sender, EventArgs ea)
		{
			FormSelect2 f = sender as FormSelect2;
			try
			{
				if(f != null){
					f.ProgressMessage = "Loading locations...";
				}
				DataComms.DataComms.Instance.GetData(DbStores.DataStore.GeneralDbStore, null);
				// The cache is cleared after the fetch, so the Locations read passed to the form
				// reloads from the refreshed store.
				Locations = null;
				if(f != null){
					f.ProgressMessage = "";
					f.Update<LocationMaster>(Locations);
				}
			}
			catch(Exception e)
			{
				if(f != null){
					f.ProgressMessage = "";
				}
				FormMessage.Error(e.Message);
			}
		}
		
		internal static LocationMaster SelectLocation()
		{
			return SelectLocation("Select Location");
		}
		
		internal static LocationMaster SelectLocation(string title)
		{
			var form = new FormSelectLocation();
			var retValue = form.Execute(title, Locations);
			form.Dispose();
			return retValue;
		}
		internal static LocationMaster SelectLocation(string title, IEnumerable<LocationMaster> locations)
		{
			var form = new FormSelectLocation();
			var retValue = form.Execute(title, locations);
			form.Dispose();
			return retValue;
		}
		
		public static bool IsDefaultLocation(string loc)
		{
			// Trim and ToUpper let a value like " <default> " match; a null argument throws.
			return loc.Trim().ToUpper() == "<DEFAULT>";
		}
		public static bool IsOrderLocation(string loc)
		{
			return loc.Trim().ToUpper() == "<ORDER>";
		}
		public static bool IsPromptLocation(string loc)
		{
			return loc.Trim().ToUpper() == "<PROMPT>";
		}
		
		public static LocationMaster Decode(string loc)
		{
			// Values without a colon go through the barcode lookup; otherwise
			// LocationMaster.Decode supplies the warehouse and location codes passed to Find.
			if(loc.Contains(":") == false)
				return FindByBarcode(loc);
			else
			{
				var l = LocationMaster.Decode(loc);
				return Find(l.WarehouseCode, l.LocationCode);
			}
		}
	}
}
