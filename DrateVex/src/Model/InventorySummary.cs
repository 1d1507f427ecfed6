/*
 * InventorySummary is an ORM entity holding item code, warehouse, location, unit and a quantity.
 * Unlike Inventory, it has no tracking attributes. Its InventoryQty is a non-nullable double that
 * defaults to 0.
 */
using OpenNETCF.ORM;

namespace DrateVex.Model
{
    [Entity]
    public class InventorySummary
    {
        [Field(Length = 50, AllowsNulls = false, SearchOrder = FieldSearchOrder.First)]
        public string ItemCode { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public string WarehouseCode { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public string LocationCode { get; set; }
        [Field(Length = 15, AllowsNulls = true)]
        public string InventoryUnit { get; set; }
        [Field(AllowsNulls = true)]
        public double InventoryQty { get; set; }

    }
}
