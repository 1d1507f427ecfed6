/*
 * Models a replenishment line for one item, where picks are created but never stored by the line:
 * it loads no picks, ignores AddPick and always reports itself complete. Stock, pick locations and
 * the summary are limited to the replenish location, which is the decoded Replenish_Location
 * setting when one is set and otherwise the item's default issue warehouse and location.
 * CreatePick with barcode info returns a TransferPickLine already given an id and placed at the
 * first stock row there.
 */
using System;
using System.Linq;
using DrateVex.DataComms;
using DrateVex.Device;
using DrateVex.Config;

namespace DrateVex.Model
{

    public class ReplenishMoveLine : BasePickableLine<TransferPickLine>
    {
        public override string GetLineCode()
        {
            return ItemCode;
        }

        public override LineType GetLineType()
        {
            return LineType.Item;
        }

        public override string GetLineDescription()
        {
            return GetItemMaster().ItemDescription;
        }

        public override double GetQtyRequired() // this is used for indicating progress etc.
        {
            // The very large requirement keeps the picked total well below it, so the over-pick
            // rule in the base validation does not trigger.
            return 9999999999.0;
        }

        public string ItemCode { get; set; }

        public override IPick CreatePick(IBarcodeInfo bi)
        {
            var im = GetItemMaster();
            var p = base.CreatePick(bi) as TransferPickLine ;
            p.Id = Counter.GenerateId();

            // Reads stock only at the replenish location, so a pick cannot be created when that
            // location holds nothing.
            var exps = GetInventory().Select(t => t.ExpiryDate).Distinct().ToArray();

            if (!exps.Any())
            {
                throw new Exception("No stock found in replenishment.");
            }


            if (exps.Any() && exps.Count() == 1 ) // we don't match up last bin to get a correct expiry date here..
                p.ExpiryDate = exps.First();

            // Location and warehouse come from the first stock row, which lies at the replenish
            // location because GetInventory filters to it.
            p.Location = GetInventory().First().LocationCode;
            p.Warehouse = GetInventory().First().WarehouseCode;
            return p;
        }

        #region Cheat like crazy
        protected override System.Collections.Generic.IEnumerable<IPick> _loadPicks()
        {
            return new ReceivalPickLines[] { };
        }

        /// <summary>
        /// No pick is made from a barcode here, so this and the parameterless CreatePick both
        /// return null.
        /// </summary>
        public override IPick CreatePickByBarcode(string barcode)
        {
            return null;
        }

        public override IPick CreatePick()
        {
            return CreatePickByBarcode(GetLineCode());
        }

        public override void AddPick(IPick pick)
        {
        }

        public override bool IsCompleted()
        {
            return true;
        }

        public override void Complete()
        {
        }

        public override void ResetPickings()
        {
            // nothing pick, nothing todo
        }

        /// <summary>
        /// Yields the known location entries that match the replenish location, so there is at most
        /// one unless the location list repeats it.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<LocationMaster> GetPickLocations()
        {
            var im = GetItemMaster();
            var loc =
                string.IsNullOrEmpty(ProgramSettings.Instance.Replenish_Location)
                ? new LocationMaster() { WarehouseCode = im.DefaultIssueWhouse,  LocationCode =  im.DefaultIssueLocation}
                : LocationMaster.Decode(ProgramSettings.Instance.Replenish_Location);
            return LocationHelper.Locations.Where(t => t.WarehouseCode == loc.WarehouseCode && t.LocationCode == loc.LocationCode);
        }

       public override System.Collections.Generic.IEnumerable<Inventory> GetInventory()
        {
            var im = GetItemMaster();
   
            var loc =
                string.IsNullOrEmpty(ProgramSettings.Instance.Replenish_Location)
                ? new LocationMaster() { WarehouseCode = im.DefaultIssueWhouse,  LocationCode =  im.DefaultIssueLocation}
                : LocationMaster.Decode(ProgramSettings.Instance.Replenish_Location) ;

            return im
                .ItemInventory.Where(t => t.WarehouseCode == loc.WarehouseCode && t.LocationCode == loc.LocationCode);
        }

        public override string GetSummaryMsg()
        {
            var im = GetItemMaster();

            var loc = string.IsNullOrEmpty(ProgramSettings.Instance.Replenish_Location)
                          ? new LocationMaster() { WarehouseCode = im.DefaultIssueWhouse, LocationCode = im.DefaultIssueLocation }
                          : LocationMaster.Decode(ProgramSettings.Instance.Replenish_Location);

            // Sums the raw InventoryQty of the rows at the replenish location, in stock units with
            // no base-unit conversion. For example, rows of 4 and 6 give "QoH:10 ".
            var qty = GetInventory().Where(i => i.LocationCode == loc.LocationCode && i.WarehouseCode == loc.WarehouseCode).Sum(i => i.InventoryQty);

            return string.Format("QoH:{0:0.##} ", qty);
        }
        #endregion

    }
}
