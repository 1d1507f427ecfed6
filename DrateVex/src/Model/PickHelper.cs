/*
 * Compares picks field by field, either against another pick or against an inventory record, and
 * converts a pick into an inventory record. Callers can skip location, unit, batch or expiry
 * through the Compare flags. Item code, colour, grade, size, revision and serial number are always
 * compared. Both Equals overloads run the same checks in the same order and differ only in which
 * Inventory property stands for each pick field. ToInventory uses that same field mapping and also
 * copies the quantity.
 */
using System;
using System.Collections.Generic;

namespace DrateVex.Model
{
    class PickHelper
    {
        /// <summary>
        /// The values are bits and can be combined; for example, IgnoreUnit | IgnoreBatch is 0x0A
        /// and skips both the unit and the batch checks.
        /// </summary>
        [Flags]
        internal enum Compare
        {
            IgnoreNone = 0,
            IgnoreLocation = 0x01,
            IgnoreUnit = 0x02,
            IgnoreExpiry = 0x04,
            IgnoreBatch = 0x08,
        }

        /// <summary>
        /// Returns false at the first field that differs, so IgnoreNone requires every field to
        /// match. Both picks are dereferenced without null checks.
        /// </summary>
        internal static bool Equals(IPick m, IPick n, Compare comparison)
        {
            // Warehouse and location are skipped together; no flag ignores just one of them.
            if ((comparison & Compare.IgnoreLocation) == 0)
            {
                if (m.Warehouse != n.Warehouse)
                {
                    return false;
                }

                if (m.Location != n.Location)
                {
                    return false;
                }
            }

            if ((comparison & Compare.IgnoreUnit) == 0)
            {
                if (m.ItemUnit != n.ItemUnit)
                {
                    return false;
                }
            }

            if (m.ItemCode != n.ItemCode)
            {
                return false;
            }

            if (m.ItemColour != n.ItemColour)
            {
                return false;
            }

            if (m.ItemGrade != n.ItemGrade)
            {
                return false;
            }

            if (m.ItemSize != n.ItemSize)
            {
                return false;
            }

            if (m.RevisionNo != n.RevisionNo)
            {
                return false;
            }

            if ((comparison & Compare.IgnoreBatch) == 0)
            {
                if (m.BatchNo != n.BatchNo)
                {
                    return false;
                }
            }

            if ((comparison & Compare.IgnoreExpiry) == 0)
            {
                // Two missing expiry dates count as equal, and a present date never equals a
                // missing one. When both are present, the values are compared.
                if ((m.ExpiryDate != null) != (n.ExpiryDate != null) || (m.ExpiryDate != null && m.ExpiryDate.GetValueOrDefault() != n.ExpiryDate.GetValueOrDefault()))
                {
                    return false;
                }
            }

            // The serial number is compared under every flag combination.
            if (m.SerialNo != n.SerialNo)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies the same rules as the pick-to-pick overload, with WarehouseCode, LocationCode
        /// and InventoryUnit standing for Warehouse, Location and ItemUnit.
        /// </summary>
        internal static bool Equals(IPick m, Inventory n, Compare comparison)
        {
            if ((comparison & Compare.IgnoreLocation) == 0)
            {
                if (m.Warehouse != n.WarehouseCode)
                {
                    return false;
                }

                if (m.Location != n.LocationCode)
                {
                    return false;
                }
            }

            if ((comparison & Compare.IgnoreUnit) == 0)
            {
                if (m.ItemUnit != n.InventoryUnit)
                {
                    return false;
                }
            }

            if (m.ItemCode != n.ItemCode)
            {
                return false;
            }

            if (m.ItemColour != n.ItemColour)
            {
                return false;
            }

            if (m.ItemGrade != n.ItemGrade)
            {
                return false;
            }

            if (m.ItemSize != n.ItemSize)
            {
                return false;
            }

            if (m.RevisionNo != n.RevisionNo)
            {
                return false;
            }

            if ((comparison & Compare.IgnoreBatch) == 0)
            {
                if (m.BatchNo != n.BatchNo)
                {
                    return false;
                }
            }

            if ((comparison & Compare.IgnoreExpiry) == 0)
            {
                if ((m.ExpiryDate != null) != (n.ExpiryDate != null) || (m.ExpiryDate != null && m.ExpiryDate.GetValueOrDefault() != n.ExpiryDate.GetValueOrDefault()))
                {
                    return false;
                }
            }

            if (m.SerialNo != n.SerialNo)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a new record from the pick, copying each field the Equals overloads compare and
        /// mapping Qty to InventoryQty.
        /// </summary>
        internal static Inventory ToInventory(IPick p)
        {
            Inventory ii = new Inventory();

            ii.ItemCode = p.ItemCode;
            ii.ItemColour = p.ItemColour;
            ii.ItemGrade = p.ItemGrade;
            ii.ItemSize = p.ItemSize;
            ii.BatchNo = p.BatchNo;
            ii.ExpiryDate = p.ExpiryDate;
            ii.WarehouseCode = p.Warehouse;
            ii.LocationCode = p.Location;
            ii.SerialNo = p.SerialNo;
            ii.RevisionNo = p.RevisionNo;

            ii.InventoryUnit = p.ItemUnit;
            ii.InventoryQty = p.Qty;

            return ii;
        }
    }

}
