/*
 * Draws list view items for locations and order lines. A one-line renderer prints a single string,
 * and the BaseRenderer subclasses supply a font, background colour, text colour and rectangle for
 * each stacked text row. LocationMaster is a stored warehouse location that draws its codes and
 * converts to and from a "warehouse:location" string, which is also its ToString.
 */
namespace DrateVex.Model
{
	using System.Drawing;
	using System.Windows.Forms;

	public class OneLineItemRenderer : IListViewDrawItem
	{
		/// <summary>
		/// Draws this renderer's own ToString text across the whole item rectangle.
		/// </summary>
		public void OnCustomDrawItem(ListViewItem i, Graphics graphics, RectangleF rectItem, CustomListView.ListViewItemStates states)
			{ Draw(this.ToString(), i, graphics, rectItem, states); }

		internal static void Draw(string item, ListViewItem i, Graphics graphics, RectangleF rectItem, CustomListView.ListViewItemStates states)
		{
			// Selected items use the highlight text colour so the text stays readable on the
			// selection background; the brush is disposed after each draw.
			Color color = (states & CustomListView.ListViewItemStates.Selected) != 0 ? SystemColors.HighlightText : SystemColors.ControlText;
			using (Brush brush = new SolidBrush(color))
				graphics.DrawString(item, i.ListView.Font, brush, rectItem);
		}
	}

	class TwoLinesItemRenderer : BaseRenderer<TwoLinesItemRenderer>
	{
		protected override ControlInfo[] GetDrawControls() {
			ControlInfo[] controls = new ControlInfo[3];
			// Rows stack down a 240-wide item: a bold 18-high header band on silver at the top,
			// then a regular row starting at y 18 and 30 high.
			controls[0] = new ControlInfo(new Font("Tahoma", 10, FontStyle.Bold), Color.Silver, Color.Black,	new RectangleF(000, 000, 240, 018));
			controls[1] = new ControlInfo(new Font("Tahoma", 10, FontStyle.Regular), SystemColors.Control,SystemColors.ControlText,	new RectangleF(000, 018, 240, 030));
			return controls;
		}
	}

	class LocationMasterRenderer : BaseRenderer<LocationMasterRenderer>
	{
		protected override ControlInfo[] GetDrawControls() {
			// Same header band as the two-line layout, followed by a smaller 8-point second row
			// only 15 high.
			return new ControlInfo[] {
				new ControlInfo(new Font("Tahoma", 10, FontStyle.Bold)   , Color.Silver,													Color.Black,	new RectangleF(000, 000, 240, 018)),
				new ControlInfo(new Font("Tahoma", 08, FontStyle.Regular), SystemColors.Control,										SystemColors.ControlText,	new RectangleF(000, 018, 240, 015)),
			};
		}
	}

	class ThreeLinesItemRenderer : BaseRenderer<ThreeLinesItemRenderer>
	{
		protected override ControlInfo[] GetDrawControls() {
			// Header at y 0, body from y 18 for 30, and a bold third row starting at y 46 and 15
			// high.
			return new ControlInfo[] {
				new ControlInfo(new Font("Tahoma", 10, FontStyle.Bold)   , Color.Silver,													Color.Black,	new RectangleF(000, 000, 240, 018)),
				new ControlInfo(new Font("Tahoma", 10, FontStyle.Regular), SystemColors.Control,										SystemColors.ControlText,	new RectangleF(000, 018, 240, 030)),
				new ControlInfo(new Font("Tahoma", 09, FontStyle.Bold)   , SystemColors.Control,										SystemColors.ControlText,	new RectangleF(000, 046, 240, 015)),
			};
		}
	}
}


namespace DrateVex.Model
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;
	using OpenNETCF.ORM;

	[Entity(KeyScheme.None)]
	public class LocationMaster : IListViewDrawItem
	{
		/// <summary>
		/// Passes the location code before the warehouse code to the shared location renderer.
		/// </summary>
		public void OnCustomDrawItem(ListViewItem i, Graphics graphics, RectangleF rectItem, System.Windows.Forms.CustomListView.ListViewItemStates states)
			{ LocationMasterRenderer.Instance.Draw(new []{LocationCode, WarehouseCode}, i, graphics, rectItem, states); }

		[Field(Length = 20, AllowsNulls = false, SearchOrder = FieldSearchOrder.Ascending)]
		public string WarehouseCode { get; set; }

		[Field(Length = 20, AllowsNulls = false, SearchOrder = FieldSearchOrder.Ascending)]
		public string LocationCode { get; set; }

		[Field(Length = 20, AllowsNulls = true)]
		public string LocationGroup { get; set; }

		[Field(AllowsNulls = true)]
		public int? LocationSequence { get; set; }

		/// <summary>
		/// Locations with no sequence map to int.MaxValue, so they sort after every numbered
		/// location.
		/// </summary>
		public int GetLocationSequence()
			{ return this.LocationSequence ?? int.MaxValue; }

		public string Encode()
			{ return Encode(this.WarehouseCode, this.LocationCode); }

		/// <summary>
		/// For example, warehouse "W1" and location "A-01" encode as "W1:A-01".
		/// </summary>
		public static string Encode(string warehouseCode, string locationCode)
			{ return warehouseCode + ":" + locationCode; }

		/// <summary>
		/// Splits on colons and keeps the first two parts, trimmed; anything after a second colon
		/// is dropped, input with no colon throws, and null input throws on Split.
		/// </summary>
		public static LocationMaster Decode(string location)
		{
			LocationMaster l = new LocationMaster();
			string[] parts = location.Split(':');

			if (parts.Length < 2)
				throw new Exception("Invalid location code specified");

			l.WarehouseCode = parts[0].Trim();
			l.LocationCode = parts[1].Trim();
			return l;
		}
		/// <summary>
		/// ToString returns the encoded form, so its output can be passed back to Decode.
		/// </summary>
		public override string ToString()
			{ return this.Encode(); }
	}
}
