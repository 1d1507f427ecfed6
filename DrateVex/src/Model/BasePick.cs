/*
 * Defines the pick record that the OpenNETCF ORM stores through its Field attributes: an item, a
 * quantity, a location and lot attributes such as serial, batch, expiry, colour, grade, size and
 * revision. BasePick turns a pick into two text lines for list drawing and compares picks field by
 * field. It also copies picks, fills them from an Inventory row, and sets quantity and location
 * from user input. TransferPickLine adds a header id and a destination; its comparison checks
 * those first and then defers to the base. ConsolidationPickLine inherits TransferPickLine
 * unchanged.
 */
namespace DrateVex.Model
{
	using System;
	using System.Linq;
	using System.Text;
	using DrateVex.Common;
	using DrateVex.Config;
	using System.Windows.Forms;
	using System.Drawing;

	using OpenNETCF.ORM;

	public class BasePick : IListViewDrawItem, IPick
	{
		#region IListViewDrawItem Members

		/// <summary>
		/// Builds two lines of text. Line one shows the quantity, with at most two decimals (3
		/// becomes "3", 1.256 becomes "1.26"), followed by warehouse:location, for example "Qty:
		/// 2.5 W1:A1". When a serial number exists it replaces the quantity. Line two joins each
		/// attribute that is present, each one with a trailing space, and is empty when no
		/// attribute is set.
		/// </summary>
		internal static string[] GetData(IPick pick)
		{
			var l1 = string.Format("Qty: {0:0.##} {1}:{2}", pick.Qty, pick.Warehouse, pick.Location);
			if (!string.IsNullOrEmpty(pick.SerialNo))
				l1 = string.Format("S/N: {0} {1}:{2}", pick.SerialNo, pick.Warehouse, pick.Location);

			var l2 = "";
			if (pick.ExpiryDate != null)
				l2 += "Exp: " + pick.ExpiryDate.GetValueOrDefault().ToString("ddMMMyy") + " ";

			if (!String.IsNullOrEmpty(pick.BatchNo))
				l2 += "BN: " + pick.BatchNo + " ";

			if (!String.IsNullOrEmpty(pick.ItemColour))
				l2 += "CL: " + pick.ItemColour + " ";

			if (!String.IsNullOrEmpty(pick.ItemGrade))
				l2 += "GD: " + pick.ItemGrade + " ";

			if (!String.IsNullOrEmpty(pick.ItemSize))
				l2 += "SZ: " + pick.ItemSize + " ";

			if (!String.IsNullOrEmpty(pick.RevisionNo))
				l2 += "RV: " + pick.RevisionNo + " ";

			return new[] {l1, l2};
		}

		public virtual void OnCustomDrawItem(ListViewItem i, Graphics graphics, RectangleF rectItem,
											 CustomListView.ListViewItemStates states)
		{
			BaseRenderer<TwoLinesItemRenderer>.Instance.Draw(GetData(this), i, graphics, rectItem, states);
		}

		#endregion

		// ReSharper disable MemberCanBeMadeStatic.Global
		public virtual bool IsTheSame(IPick n)
		{
			// Delegates to the static field comparison; TransferPickLine overrides this to check
			// its own fields first.
			return IsTheSame(this, n);
		}
		// ReSharper restore MemberCanBeMadeStatic.Global

		private bool _scanPick;

		/// <summary>
		/// The flag carries no Field attribute, unlike the record's properties.
		/// </summary>
		public bool IsScanPick()
		{
			return _scanPick;
		}

		public void SetScanPick(bool yesno)
		{
			_scanPick = yesno;
		}

		/// <summary>
		/// Eleven fields must all match; Id, OrderNumber, ItemUnit and Qty are not compared, so
		/// picks with different quantities still count as the same. String comparison is by value,
		/// and two null expiry dates are equal, while null against a date is not.
		/// </summary>
		internal static bool IsTheSame(IPick m, IPick n)
		{
			if (m.ItemCode != n.ItemCode) return false;
			if (m.ItemColour != n.ItemColour) return false;
			if (m.ItemGrade != n.ItemGrade) return false;
			if (m.ItemSize != n.ItemSize) return false;
			if (m.BatchNo != n.BatchNo) return false;
			if (m.ExpiryDate != n.ExpiryDate) return false;
			if (m.Location != n.Location) return false;
			if (m.Warehouse != n.Warehouse) return false;
			if (m.SerialNo != n.SerialNo) return false;
			if (m.RevisionNo != n.RevisionNo) return false;
			if (m.LineNumber != n.LineNumber) return false;

			return true;
		}

		// ReSharper disable UnusedMember.Global

		internal static bool IsTheSameIgnoreLocation(IPick m, IPick n)
		{
			if (m.ItemCode != n.ItemCode) return false;
			if (m.ItemColour != n.ItemColour) return false;
			if (m.ItemGrade != n.ItemGrade) return false;
			if (m.ItemSize != n.ItemSize) return false;
			if (m.BatchNo != n.BatchNo) return false;
			if (m.ExpiryDate != n.ExpiryDate) return false;
			if (m.SerialNo != n.SerialNo) return false;
			if (m.RevisionNo != n.RevisionNo) return false;
			if (m.LineNumber != n.LineNumber) return false;

			return true;
		}

		// ReSharper restore UnusedMember.Global


		// ReSharper disable InconsistentNaming
		internal static bool PopulateFromInventory(IPick m, Inventory n)
		// ReSharper restore InconsistentNaming
		{
			// Item and lot fields are copied across, and LineNumber is reset to 0. Qty is left
			// unchanged when the inventory quantity is null. The method returns true in every
			// case.
			m.ItemCode = n.ItemCode;
			m.ItemColour = n.ItemColour;
			m.ItemGrade = n.ItemGrade;
			m.ItemSize = n.ItemSize;
			m.BatchNo = n.BatchNo;
			m.ExpiryDate = n.ExpiryDate;
			m.Location = n.LocationCode;
			m.Warehouse = n.WarehouseCode;
			m.SerialNo = n.SerialNo;
			m.RevisionNo = n.RevisionNo;
			m.ItemUnit = n.InventoryUnit;
			if (n.InventoryQty != null)
				m.Qty = n.InventoryQty??0;
			m.LineNumber = 0;

			return true;
		}

		public IPick Copy()
		{
			// MemberwiseClone makes a shallow copy that includes Id and the scan-pick flag, so the
			// copy has the same Id as the source.
			return (IPick) MemberwiseClone();
		}


		// ReSharper disable InconsistentNaming
		internal T Copy<T>()
		// ReSharper restore InconsistentNaming
		{
			return (T) MemberwiseClone();
		}

		public void AssignQty(IPickableLine line, string defaultqty)
		{

			// Passes 0 to Util.ParseNumber as the fallback value.
			Qty = Util.ParseNumber(defaultqty, 0);
		}

		public void AssignQty(IPickableLine line, string defaultqty, double allQty)
		{
			// The exact text "<ALL>" takes allQty, so allQty 12 gives 12; any other text, such as
			// "5", is parsed.
			Qty = defaultqty == "<ALL>" ? allQty : Util.ParseNumber(defaultqty, 0);
		}



		/// <summary>
		/// Sets Warehouse and Location from the location text. A default location takes the item
		/// master's issue defaults, an order location takes the order's current location, and any
		/// other non-empty text is decoded. Both values are cleared first, so empty text, a null
		/// current location or a failed decode leaves both empty.
		/// </summary>
		public void AssignLocation(IPickableLine line, string loc)
		{
			// Reset values
			Warehouse = "";
			Location = "";

			if (LocationHelper.IsDefaultLocation(loc))
			{
				Warehouse = line.GetItemMaster().DefaultIssueWhouse;
				Location = line.GetItemMaster().DefaultIssueLocation;
				


				// On BarcodeTranslation mode 4, a serialised item takes the location / warehouse it has in inventory
				if(ProgramSettings.Instance.BarcodeTranslation == 4)
				{
					if(!String.IsNullOrEmpty(this.SerialNo))
					{
						// Takes the first inventory row with the same serial; if none exists, the
						// item master's defaults remain.
						var inv = line.GetItemMaster().ItemInventory.Where(t => t.SerialNo == SerialNo).FirstOrDefault();
						if(inv != null)
						{
							Location = inv.LocationCode;
							Warehouse = inv.WarehouseCode;
							return;
						}
					}
				}
			}
			else if (LocationHelper.IsOrderLocation(loc))
			{
				// When the order has no current location, both values stay empty.
				if (line.GetLineOrder().GetCurrentLocation() != null)
				{
					Warehouse = line.GetLineOrder().GetCurrentLocation().WarehouseCode;
					Location = line.GetLineOrder().GetCurrentLocation().LocationCode;
				}
			}
			else if (!String.IsNullOrEmpty(loc))
			{
				var locationmaster = LocationHelper.Decode(loc);
				if (locationmaster != null)
				{
					Warehouse = locationmaster.WarehouseCode;
					Location = locationmaster.LocationCode;
				}
			}
		}

		#region Fields

		/// <summary>
		/// Id is the primary key; the Identity key scheme on the entities below has the store
		/// assign it.
		/// </summary>
		[Field(AllowsNulls=false, IsPrimaryKey=true, RequireUniqueValue=true)]
		public int Id { get; set; }

		[Field(Length=15, AllowsNulls = true)]
		public string OrderNumber { get; set; }

		[Field(AllowsNulls = true)]
		public int LineNumber { get; set; }

		//Order/Issue Unit of Measure
		[Field(Length=15, AllowsNulls = true)]
		public string ItemUnit { get; set; }


		/// <summary>
		/// ItemCode is the only field here declared with an ascending SearchOrder, and it must be
		/// non-null.
		/// </summary>
		[Field(Length = 50, AllowsNulls = false, SearchOrder = FieldSearchOrder.Ascending, RequireUniqueValue = false)]
		public string ItemCode { get; set; }

		[Field(AllowsNulls = true)]
		public double Qty { get; set; }

		//Warehouse
		[Field(Length=20, AllowsNulls = true)]
		public string Warehouse { get; set; }

		//Location
		[Field(Length=20, AllowsNulls = true)]
		public string Location { get; set; }

		//Serial No
		[Field(Length=30, AllowsNulls = true)]
		public string SerialNo { get; set; }

		//Expiry Date
		[Field(AllowsNulls = true)]
		public DateTime? ExpiryDate { get; set; }

		//Batch Number
		[Field(Length=20, AllowsNulls = true)]
		public string BatchNo { get; set; }

		//Revision
		[Field(Length=10, AllowsNulls = true)]
		public string RevisionNo { get; set; }

		//Grade
		[Field(Length=20, AllowsNulls = true)]
		public string ItemGrade { get; set; }

		//Colour
		[Field(Length=20, AllowsNulls = true)]
		public string ItemColour { get; set; }

		//Size
		[Field(Length=20, AllowsNulls = true)]
		public string ItemSize { get; set; }

		[Field(Length=20, AllowsNulls = true)]
		public string Employee { get; set; }

		[Field(Length=20, AllowsNulls = true)]
		public string Bcr { get; set; }

		[Field(AllowsNulls = false)]
		public DateTime PickDate { get; set; }

		[Field(Length = 1, AllowsNulls = true)]
		public string PickEntry { get; set; }

		/// <summary>
		/// Returns every field on one line with short labels. TransferPickLine hides this
		/// non-virtual method, so a call through a BasePick reference gives only the base fields.
		/// </summary>
		internal string PrintFormated()
		{
			var b = new StringBuilder();
			b.AppendFormat("id:{0} On:{1} Ln:{2} Ic:{3} Iu:{4} Qty:{5} Wh:{6} Lc:{7}", 
                Id, OrderNumber, LineNumber, ItemCode, ItemUnit, Qty, Warehouse, Location);
			b.AppendFormat(" ---- Sn:{0} Ed:{1} Bn:{2} Rn:{3} Gr:{4} Cl:{5} Sz:{6} Em:{7} Br:{8} Pd:{9} Pe:{10}", 
                SerialNo, ExpiryDate, BatchNo, RevisionNo, ItemGrade, ItemColour, 
                ItemSize, Employee, Bcr, PickDate, PickEntry, Bcr, Employee, PickDate, PickEntry);

			return b.ToString();
		}
		#endregion

	}

	[Entity(KeyScheme.Identity)]
	public class TransferPickLine : BasePick, IListViewDrawItem
	{

		#region Virtual Methods

		/// <summary>
		/// Any pick that isn't a TransferPickLine, ConsolidationPickLine included, compares as
		/// different. Header id and destination are checked before the base fields.
		/// </summary>
		public override bool  IsTheSame(IPick n)
		{
			var m = n as TransferPickLine;
			if (m == null)
			{
				return false;
			}

			if (HeaderId != m.HeaderId) return false;
			if (DestinationWarehouse != m.DestinationWarehouse) return false;
			if (DestinationLocation != m.DestinationLocation) return false;


			// then go ahead call the base that will do for the rest
			return base.IsTheSame(n);
		}

		public void Merge(TransferPickLine n)
		{
			// Only the quantities are added; the other fields are not checked here, so callers
			// match lines first.
			Qty = Qty + n.Qty;
		}

		public TransferPickLine Duplicate()
		{
 			// This is a shallow typed copy through Copy<T>, so it keeps the same Id.
 			return Copy<TransferPickLine>();
		}

		internal string PrintFormated()
		{
			var b = new StringBuilder();
			b.Append(base.PrintFormated());
			b.AppendFormat(" DstW:{0} DstL:{1} HdrId:{2}", DestinationWarehouse, DestinationLocation, HeaderId);

			return b.ToString();
		}
		#endregion

		#region IListViewDrawItem Members
		/// <summary>
		/// Produces three lines, for example "Move X Qty:4 EA", "FROM: A1(W1)" and "TO  : B2(W2)",
		/// which TransferItemRenderer draws in place of the two-line base layout.
		/// </summary>
		private string[] GetData()
		{
			var l1 = string.Format("Move {0} Qty:{1:0.##} {2}", ItemCode, Qty, ItemUnit);
			var l2 = string.Format("FROM: {0}({1})", Location, Warehouse);
			var l3 = string.Format("TO  : {0}({1})", DestinationLocation, DestinationWarehouse);

			return new[] {l1, l2, l3};
		}

		public override void OnCustomDrawItem(ListViewItem i, Graphics graphics, RectangleF rectItem,
											  CustomListView.ListViewItemStates states)
		{
			BaseRenderer<TransferItemRenderer>.Instance.Draw(GetData(), i, graphics, rectItem, states);
		}
		#endregion

		#region Fields

		/// <summary>
		/// HeaderId is required and links the line to its transfer header; it is declared as a
		/// double.
		/// </summary>
		[Field(AllowsNulls = false)]
		public double HeaderId { get; set; }


		// Destination warehouse
		[Field(Length=20, AllowsNulls = true)]
		public string DestinationWarehouse { get; set; }


		// Destination Location
		[Field(Length=20, AllowsNulls = true)]
		public string DestinationLocation { get; set; }

		#endregion

	}


    [Entity(KeyScheme.Identity)]
    public class ConsolidationPickLine : TransferPickLine
    {
    }
}
