/*
 * Models one order line that can be picked: it loads and caches the line's item master and its
 * existing picks, and it tracks how much has been picked. New picks are built from scanned barcode
 * data and checked against the UI configuration, stock, serial numbers and the over-pick rule
 * before they are stored through the order's pick store. The line reaches the item and the store
 * through its order, so SetLineOrder must be called before any other member is used. The cached
 * picks, item master and picked quantity are dropped together by ReloadPicks and rebuilt on their
 * next use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrateVex.Device;
using DrateVex.DataComms;
using DrateVex.Barcode;
using DrateVex.Config;
using OpenNETCF.ORM;
 

namespace DrateVex.Model
{
    public abstract class BasePickableLine<T> : IPickableLine where T : IPick, new()
    {

        /// <summary>
        /// Cached item master, filled on first use of __ItemMaster or set beforehand by
        /// SetItemMaster.
        /// </summary>
        private ItemMaster _itemMaster;
        /// <summary>
        /// Cached array of picks, rebuilt from _loadPicks when it is null.
        /// </summary>
        private IPick[] _picks;
        /// <summary>
        /// Sticky completion flag set by Complete; ReloadPicks does not clear it.
        /// </summary>
        private bool _bCompleted;

        /// <summary>
        /// Shared placeholder item master handed to every line whose type is not Item.
        /// </summary>
        public static ItemMaster fakeItemMaster = new FakeItemMaster();

        public abstract string GetLineCode();

        public abstract LineType GetLineType();

        public abstract string GetLineDescription();

        public abstract double GetQtyRequired();

        #region Default Implementation

        public virtual string GetLineUnit()
        {
            return GetItemMaster().ItemUnit;
        }

        public virtual ItemMaster GetItemMaster()
        {
            return __ItemMaster;
        }

        IPickableOrder __Order { get; set; }
        public virtual IPickableOrder GetLineOrder()
        {
            return __Order;
        }

        public virtual void SetLineOrder(IPickableOrder o)
        {
            __Order = o;
        }

        public virtual IEnumerable<IPick> GetPicks()
        {
            return __Picks;
        }

        public virtual double GetQtyOnHand()
        {
            return GetItemMaster().OnHandQty ?? 0;
        }

        /// <summary>
        /// For lines that are not of type Item, the field is overwritten with fakeItemMaster on
        /// every read. Item lines load their master once through the order's LoadItem, using the
        /// line code, and keep it afterwards.
        /// </summary>
        internal ItemMaster __ItemMaster
        {
            get
            {
                if (GetLineType() != LineType.Item)
                    _itemMaster = fakeItemMaster;
                return _itemMaster ?? (_itemMaster = GetLineOrder().LoadItem(GetLineCode()));
            }
        }
        internal void SetItemMaster(ItemMaster im)
        {
            _itemMaster = im;
        }

        protected abstract IEnumerable<IPick> _loadPicks();
        /// <summary>
        /// Picks are loaded once into an array, so later reads see the same snapshot until
        /// ReloadPicks clears it.
        /// </summary>
        internal IEnumerable<IPick> __Picks { get { return _picks ?? (_picks = _loadPicks().ToArray()); } }

        public void UpdatePickedQty()
        {
            _qtyPicked = CalculatePickedQty();
        }

        protected virtual double CalculatePickedQty()
        {
            return GetItemMaster().GetAdjustedBaseQty(GetPicks());
        }

        /// <summary>
        /// -9999 marks the total as not yet computed, so GetQtyPicked computes it on first use.
        /// ReloadPicks sets the marker again.
        /// </summary>
        private double _qtyPicked = -9999;
        public virtual double GetQtyPicked()
        {
            if (_qtyPicked == -9999)
                UpdatePickedQty();
            return _qtyPicked;
        }

        /// <summary>
        /// Deletes every cached pick from the store and then drops the caches, so the next read
        /// reloads the picks from _loadPicks.
        /// </summary>
        public virtual void ResetPickings()
        {
            foreach (var i in GetPicks())
                GetPickStore().Store.Delete(i);
            ReloadPicks();
        }

        protected virtual void ReloadPicks()
        {
            _qtyPicked = -9999;
            _picks = null;
            // Location sequence depends on what has been picked, so it is refreshed whenever the
            // picks change.
            GetItemMaster().UpdateLocationSequence();
        }

        /// <summary>
        /// Barcode attributes fill the pick only when the item master recognises the barcode;
        /// otherwise a plain manual pick for this line is returned.
        /// </summary>
        public virtual IPick CreatePickByBarcode(string barcode)
        {
            IBarcodeInfo i;
            if (GetItemMaster().ContainsBarcode(barcode, out i))
                return CreatePick(i);
            return CreatePick();
        }

        public virtual IPick CreatePick()
        {
            return CreatePick(null);
        }

        /// <summary>
        /// Signals an invalid pick by throwing, in this order: the item master's own validation,
        /// then the stock or serial check for physical items, then the over-pick check, then a
        /// zero-quantity check. The server-handled expiry and batch settings relax the item
        /// validation.
        /// </summary>
        public virtual void IsValidPick(IPick pick)
        {
            var im = GetItemMaster(); // load first in order to bypass direct change of pick qty
            var o = GetLineOrder();

            var opt = ItemMaster.ValidationOption.None;

            if (o.GetUiConfiguration().ItemExpiryHandledByServer)
                opt |= ItemMaster.ValidationOption.IgnoreItemExpiry;

            if (o.GetUiConfiguration().ItemBatchHandledByServer)
                opt |= ItemMaster.ValidationOption.IgnoreItemBatch;

            im.ValidatePick(pick, opt);

            if (im.IsPhysicalItem())
            {
                // When picks are validated against inventory, the stock check also covers serials
                // within this line; otherwise only the order-wide serial check runs.
                if (GetLineOrder().ValidatePicksAgainstInventory())
                {
                    IsThePickInInventory(pick);
                }
                else
                {
                    CheckIfSerialPicked(pick);
                }
            }

            // Unless AllowOverPick lets an over-pick through silently (OverPickMode.Allow), a pick
            // that takes the total above the required quantity raises OverPickedException, which
            // the screens answer by asking (Prompt) or refusing. For example, required 10 with 8
            // picked raises on a pick of base quantity 3. It is raised after the stock and serial
            // checks, so an over-pick that the screens accept has passed them.
            if (o.GetUiConfiguration().AllowOverPick != OverPickMode.Allow // not tolerate over pick
                &&
                ItemMaster.IsMore(im.GetBaseQty(pick) + GetQtyPicked(), GetQtyRequired())) // and over picking!
            {
                throw new OverPickedException();
            }

            // A pick whose quantity adjusts to zero asks the screen for the Quantity field rather
            // than failing outright.
            if (im.AdjustNumber(pick.Qty) == 0)
                throw new NeedMoreDataException() { NeededFields = { "Quantity" } };
        }

        /// <summary>
        /// Matches the pick against inventory rows, always ignoring the unit and also ignoring
        /// expiry, batch or location when the configuration says so. For example, with 5 matching
        /// in stock (base units) and 3 already picked on this line, a new pick of 3 gives 6 and
        /// throws.
        /// </summary>
        internal void IsThePickInInventory(IPick pick)
        {
            var im = GetItemMaster();

            PickHelper.Compare comp = PickHelper.Compare.IgnoreUnit;

            if (GetLineOrder().GetUiConfiguration().ItemExpiryHandledByServer)
                comp |= PickHelper.Compare.IgnoreExpiry;

            if (GetLineOrder().GetUiConfiguration().ItemBatchHandledByServer)
                comp |= PickHelper.Compare.IgnoreBatch;

            if (GetLineOrder().GetUiConfiguration().ItemIgnoreLocation)
                comp |= PickHelper.Compare.IgnoreLocation;

            Inventory[] inv = GetInventory().Where(i => PickHelper.Equals(pick, i, comp)).ToArray();

            if (!inv.Any())
                throw new NoEnoughInventoryForThePickException(im.SerialTracked > 0);

            // Serial-tracked items only need some matching stock and a serial not yet used on this
            // line; their quantity is not compared with stock.
            if (im.SerialTracked > 0)
            {
                var matched = GetPicks().Where(p => p.SerialNo == pick.SerialNo);

                // Serial Tracked has total priority
                if (matched.Any())
                    throw new SerialNumberAlreadyPickedException();

                return;
            }

            var itemAlreadyPicked = im.GetAdjustedBaseQty(GetPicks().Where(p => PickHelper.Equals(pick, p, comp)));

            var invTotalQty = im.GetAdjustedBaseQty(inv);
            var qtyToPick = im.AdjustNumber(im.GetBaseQty(pick) + itemAlreadyPicked);

            if (ItemMaster.IsMore(qtyToPick, invTotalQty))
                throw new NoEnoughInventoryForThePickException(im.SerialTracked > 0);
        }

        /// <summary>
        /// Checks the serial against the whole order through BasePickableOrder.HasSerial, not just
        /// this line.
        /// </summary>
        internal void CheckIfSerialPicked(IPick pick)
        {
            if (GetItemMaster().SerialTracked > 0
                &&
                (GetLineOrder() as BasePickableOrder).HasSerial(GetLineCode(), pick.SerialNo))
            {
                throw new SerialNumberAlreadyPickedException();
            }
        }
        /// <summary>
        /// Holds the most recent pick returned by CreatePick, whether or not it was later added.
        /// </summary>
        protected IPick LastPick { get; private set; }
        /// <summary>
        /// Builds an unsaved manual pick (Id 0, entry "M") stamped with the current user, device
        /// serial, order and line unit. Non-empty barcode fields override the defaults. Without a
        /// barcode, UseSmallestUoM switches the unit to the item's smallest unit of measure.
        /// </summary>
        public virtual IPick CreatePick(IBarcodeInfo b)
        {
            var p = new T()
            {
                Id = 0,
                PickDate = DateTime.Now,
                Employee = DataComms.DataComms.Instance.CurrentUser,
                Bcr = DeviceInfo.SerialNumber,
                ItemCode = GetLineCode(),
                PickEntry = "M",
                OrderNumber = GetLineOrder().GetOrderNumber(),
                LineNumber = 0,
                ItemUnit = GetLineUnit(),
                SerialNo = null,
            };

            if (b != null)
            {
                if (!string.IsNullOrEmpty(b.ItemUnit))
                    p.ItemUnit = b.ItemUnit;
                if (!string.IsNullOrEmpty(b.ItemColour))
                    p.ItemColour = b.ItemColour;
                if (!string.IsNullOrEmpty(b.BatchNo))
                    p.BatchNo = b.BatchNo;
                if (b.ExpiryDate != null)
                    p.ExpiryDate = b.ExpiryDate;
                if (!string.IsNullOrEmpty(b.ItemGrade))
                    p.ItemGrade = b.ItemGrade;
                if (!string.IsNullOrEmpty(b.ItemSize))
                    p.ItemSize = b.ItemSize;
                if (!string.IsNullOrEmpty(b.RevisionNo))
                    p.RevisionNo = b.RevisionNo;
            }
            else if (GetLineOrder().GetUiConfiguration().UseSmallestUoM)
            {
                p.ItemUnit = GetItemMaster().GetSmallestUom();
            }

            if (ProgramSettings.Instance.BarcodeTranslation == 4) // mode 4 (ZalvoTor) decodes serial numbers
            {
                p.SerialNo = BarcodeTranslation.Serial;
            }
            LastPick = p;
            return p;
        }

        internal virtual IPickStore GetPickStore()
        {
            return (GetLineOrder() as BasePickableOrder).GetPickStore();
        }

        /// <summary>
        /// A negative quantity removes stock from existing picks that match when the unit is
        /// ignored. Each one is reduced in base units, walking the picks in order. For example,
        /// removing 5 from picks of 3 and 4 leaves 0 and 2 and then stops. Reduced picks are
        /// updated in the store, keeping a quantity of zero rather than being deleted, and the
        /// caches are then reloaded. Nothing is saved if the matching picks hold less than the
        /// amount asked for.
        /// </summary>
        public virtual void AddPick(IPick pick)
        {
            if (pick.Qty < 0)
            {
                var im = GetItemMaster();
                var removedPicks = new List<IPick>();
                var qtyToBeRemove = im.GetBaseQty(pick.ItemUnit, Math.Abs(pick.Qty));

                if (qtyToBeRemove > 0)
                {
                    foreach (var i in __Picks)
                    {
                        if (PickHelper.Equals(pick, i, PickHelper.Compare.IgnoreUnit))
                        {
                            var p = i.Copy();
                            var currQty = im.GetBaseQty(i);
                            var toBeRemove = Math.Min(currQty, qtyToBeRemove);

                            p.Qty = im.GetUnitQty(p.ItemUnit, currQty - toBeRemove);
                            removedPicks.Add(p);
                            qtyToBeRemove -= toBeRemove;
                        }
                        if (qtyToBeRemove == 0)
                            break;
                    }
                }

                if (qtyToBeRemove > 0)
                    throw new Exception("Unable to remove more items than it is already there");

                foreach (var i in removedPicks)
                {
                    UpdatePick(i);
                }

                ReloadPicks();
            }
            else
            {
                // Positive and zero quantities are inserted with a fresh id. A copy is then
                // appended to the cached array, so later changes to the caller's object do not
                // alter the cache.
                pick.Id = Counter.GenerateId();
                GetPickStore().Store.Insert(pick);
                _picks = __Picks.Concat(new[] { pick.Copy() }).ToArray();
            }

            UpdatePickedQty();
            GetItemMaster().UpdateLocationSequence();
        }

        public virtual void UpdatePick(IPick pick)
        {
            GetPickStore().Store.Update(pick);
            UpdatePickedQty();
        }

        /// <summary>
        /// Once Complete has been called, the line stays complete; otherwise it is complete when
        /// the picked and required quantities count as the same.
        /// </summary>
        public virtual bool IsCompleted()
        {
            if (_bCompleted)
                return true;

            return ItemMaster.IsSame(GetQtyPicked(), GetQtyRequired());
        }

        public virtual void Complete()
        {
            _bCompleted = true;
        }

        public virtual IEnumerable<string> GetExpiryDates()
        {
            // Rows without an expiry are skipped.
            return GetInventory().Where(n => n.ExpiryDate.HasValue).OrderBy(n => n.ExpiryDate ?? DateTime.MinValue).Select(n => n.ExpiryDate.Value.ToString("dd.MM.yyyy")).Distinct();
        }

        public virtual IEnumerable<string> GetColours()
        {
            return GetItemMaster().ItemColours.Select(n => n.ColourCode);
        }

        public virtual IEnumerable<string> GetSizes()
        {
            return GetItemMaster().ItemSizes.Select(n => n.SizeCode);
        }

        public virtual IEnumerable<string> GetGrades()
        {
            return GetItemMaster().ItemGrades.Select(n => n.GradeNo);
        }

        public virtual IEnumerable<string> GetRevisions()
        {
            return GetItemMaster().ItemRevisions.Select(n => n.RevisionNo);
        }

        public virtual IEnumerable<string> GetBatches()
        {
            return GetItemMaster().ItemBatches.Select(n => n.BatchNo);
        }

        public virtual IEnumerable<string> GetUnits()
        {
            return GetItemMaster().ItemUnits.Select(n => n.ToUnit);
        }

        public virtual IEnumerable<Inventory> GetInventory()
        {
            return GetItemMaster().ItemInventory;
        }

        public virtual IEnumerable<LocationMaster> GetPickLocations()
        {
            // When validating against inventory, returns one location per inventory row, so a
            // location can repeat; otherwise returns every known location.
            return GetLineOrder().ValidatePicksAgainstInventory() ? GetInventory().Select(n => n.GetLocation()) : LocationHelper.Locations;
        }

        /// <summary>
        /// For an Item line with 2 picked, 5 required, 10 on hand and unit EA, this gives "2/5
        /// QoH:8 EA". The on-hand figure is reduced by what has been picked. Other line types show
        /// only "2 EA".
        /// </summary>
        public virtual string GetSummaryMsg()
        {
            if (GetLineType() == LineType.Item)
                return string.Format("{0:0.##}/{1:0.##} QoH:{2:0.##} {3}",
                    GetQtyPicked(),
                    GetQtyRequired(),
                    GetQtyOnHand() - GetQtyPicked(),
                    GetLineUnit());
            return string.Format("{0:0.##} {1}", GetQtyPicked(), GetLineUnit());
        }
        #endregion
    }
}
