/*
 * Runs a replenishment delivery. A header object gets two callbacks: one downloads the delivery
 * stock for the configured replenish location, and one makes the user scan each destination
 * location. The header's lines are then shown in a pick-lines form. Progress text goes to
 * whichever form _parent holds at the time, which starts as the calling menu and becomes the pick
 * form.
 */
using System;
using System.Linq;

using DrateVex.Device;
using DrateVex.DataComms;
using DrateVex.Common;
using DrateVex.Model;

namespace DrateVex.Replenish
{
    class ReplenishDeliveryFlow
    {
        const DrateVex.Model.DbStores.DataStore DataStore = DrateVex.Model.DbStores.DataStore.ReplenishDbDeliveryStore;

        FormBase _parent;
        internal ReplenishDeliveryFlow(FormBase parent)
        {
            _parent = parent;
        }

        internal void Execute()
        {
            try
            {
                var order = new ReplenishDeliveryHeader();
                order.OnLoadInventoryData += OnLoadData;
                order.OnConfirmLocation += OnSelectDestinationLocation;
                order.Initialise();

                // An empty line list ends the flow with a three-second notice instead of opening
                // the pick form.
                if (!order.GetLines().Any())
                {
                    FormMessage.Info("Nothing to deliver!", 3);
                    return;
                }

                using (FormPickLines f = new FormPickLines())
                {
                    // From here on, the callbacks write their progress text on the pick form
                    // rather than on the menu.
                    _parent = f;
                    f.Execute("Deliver Replenishment", order);
                }
            }
            catch (Exception ex)
            {
                _parent.ProgressMessage = "";
                FormMessage.Error(ex.Message);
                Log.Exception(ex);
            }
        }

        private void OnLoadData(ReplenishDeliveryHeader order)
        {
            // Copied once so that the whole callback, including its error path, clears the same
            // form's progress text.
            FormBase parent = _parent;
            try
            {
                if (parent != null)
                    parent.ProgressMessage = "Downloading data...";

                DataComms.DataComms.Instance.GetData(DataStore, DrateVex.Config.ProgramSettings.Instance.Replenish_Location);

                if (parent != null)
                    parent.ProgressMessage = "";
            }
            catch (Exception ex)
            {
                if (parent != null)
                    parent.ProgressMessage = "";

                // Failures are shown and logged but not rethrown, so the header that raised the
                // callback never sees them.
                FormMessage.Error(ex.Message);
                Log.Exception(ex);
            }
        }

        private bool OnSelectDestinationLocation(string location)
        {
            FormBase parent = _parent;

            parent.ProgressMessage = "";
            Beeper.BeepAttention();

            // Only locations whose code equals the expected one are offered, so only that location
            // can be confirmed. A null result means none was chosen.
            var dest = LocationHelper.SelectLocation("Scan " + location, LocationHelper.Locations.Where(t => t.LocationCode == location));

            // This text is set whether or not a location was chosen.
            parent.ProgressMessage = "Creating Transfer...";

            // True confirms the destination. False means the selection returned null.
            return dest != null;
        }
    }
}
