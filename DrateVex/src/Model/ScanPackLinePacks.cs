/*
 * Maps a keyless ORM table of packed quantities, each row tying an order, delivery, line and pick
 * id to a carton along with the employee and entry details; Qty is the only column marked as
 * rejecting nulls.
 */
using OpenNETCF.ORM;
namespace DrateVex.Model
{
	[Entity(KeyScheme.None)]
	public class ScanPackLinePacks
	{
		[Field(AllowsNulls=true)]
		public double LineSysId { get; set; }
		[Field(AllowsNulls=true)]
		public double PickSysId { get; set; }
		[Field(Length=15, AllowsNulls=true)]
		public string OrderNumber { get; set; }
		[Field(AllowsNulls=true)]
		public int?   DeliveryNo { get; set; }
		[Field(Length=50, AllowsNulls=true)]
		public string LineCode { get; set; }
		[Field(Length=50, AllowsNulls=true)]
		public string Carton { get; set; }
		[Field(AllowsNulls=false)]
		public double Qty { get; set; }
		[Field(Length=25, AllowsNulls=true)]
		public string Employee { get; set; }
		[Field(Length=25, AllowsNulls=true)]
		public string BCR { get; set; }
		[Field(Length=10, AllowsNulls=true)]
		public string EntryType { get; set; }
		[Field(Length=40, AllowsNulls=true)]
		public string PickId { get; set; }
	}
}
