/*
 * Maps a keyless ORM table of picked quantities for scan-pack lines, recording the order,
 * delivery, line code and pick unit together with the serial, expiry, batch, revision, grade,
 * colour and size of what was picked. CodeType is the only column marked as rejecting nulls, and
 * HeaderSysUniqueId and SysUniqueId are numeric ids stored alongside.
 */
using System;
using OpenNETCF.ORM;
namespace DrateVex.Model
{
	[Entity(KeyScheme.None)]
	public class ScanPackLinePickings
	{
		[Field(Length=15, AllowsNulls=true)]
		public string OrderNumber { get; set; }
		[Field(AllowsNulls=true)]
		public int?   DeliveryNo { get; set; }
		[Field(Length=20, AllowsNulls=false)]
		public string CodeType { get; set; }
		[Field(Length=50, AllowsNulls=true)]
		public string LineCode { get; set; }
		[Field(Length=15, AllowsNulls=true)]
		public string PickUnit { get; set; }
		[Field(AllowsNulls=true)]
		public double PickedQty { get; set; }
		[Field(Length=30, AllowsNulls=true)]
		public string SerialNo { get; set; }
		[Field(AllowsNulls=true)]
		public DateTime? ExpiryDate { get; set; }
		[Field(Length=20, AllowsNulls=true)]
		public string BatchNo { get; set; }
		[Field(Length=10, AllowsNulls=true)]
		public string RevisionNo { get; set; }
		[Field(Length=20, AllowsNulls=true)]
		public string ItemGrade { get; set; }
		[Field(Length=20, AllowsNulls=true)]
		public string ItemColour { get; set; }

		[Field(Length=20, AllowsNulls=true)]
		public string ItemSize { get; set; }

		[Field(AllowsNulls=true)]
		public double HeaderSysUniqueId { get; set; }
		[Field(AllowsNulls=true)]
		public double SysUniqueId { get; set; }
	}
}
