/*
 * Maps a keyless ORM table pairing an item code with a batch number and an optional expiry date,
 * all three columns nullable.
 */
using System;
using OpenNETCF.ORM;
namespace DrateVex.Model
{
	[Entity(KeyScheme.None)]
	public class LastBatchExpiryValues
	{
		[Field(Length=50, AllowsNulls=true)]
		public string ItemCode { get; set; }

		[Field(Length=20, AllowsNulls=true)]
		public string BatchNo { get; set; }
 
		[Field(AllowsNulls=true)]
		public DateTime? ExpiryDate  { get; set; }
    }
}
