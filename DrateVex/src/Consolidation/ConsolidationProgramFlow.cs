/*
 * Runs consolidation: lists the consolidation orders; a scanned or chosen order is downloaded,
 * given the staging location from the Consolidation_Dst_Location setting as its destination (its
 * lines need it before any pick), initialised and picked on the pick screen, whose Submit uploads
 * the picks. After a successful pick the list is refreshed.
 */
using System;
using DrateVex.Common;
using DrateVex.Config;
using DrateVex.Model;

namespace DrateVex.Consolidation
{
    internal class ConsolidationProgramFlow
    {
        private readonly FormBase _parent;
        private OrderSelectionHelper<ConsolidationHeader> _orderHelper;
        private LocationMaster _destination;

        internal ConsolidationProgramFlow(FormBase parent)
        {
            _parent = parent;
        }

        internal void Execute()
        {
            try
            {
                // A coded location ("warehouse:location" or a location barcode) that is not known
                // stops the flow before any order is shown.
                var loc = ProgramSettings.Instance.Consolidation_Dst_Location;
                _destination = LocationHelper.Decode(loc);
                if (_destination == null)
                {
                    FormMessage.Error(string.Format("Incorrect consolidation location has been configured! \nL/C:{0}", loc), 5);
                    return;
                }
                _orderHelper = new OrderSelectionHelper<ConsolidationHeader>();
                _orderHelper.OnOrderScannedOrSelected += OnOrderSelected;
                _orderHelper.Select("SELECT CONSOLIDATION ORDER");
            }
            catch (Exception e)
            {
                _parent.HandleException(e);
            }
        }

        /// <summary>
        /// Errors reach the list form, which reports them; the list stays open for the next order.
        /// </summary>
        private ResultListSelect OnOrderSelected(object sender, ConsolidationHeader order)
        {
            _orderHelper.Download(sender, order);
            order.DestinationLocation = _destination;
            order.Initialise();
            using (var frm = new FormPickLines())
            {
                if (frm.Execute("Consolidate " + order.GetOrderNumber(), order))
                    _orderHelper.Download(sender, null);
            }
            return ResultListSelect.DoNothing;
        }
    }
}
