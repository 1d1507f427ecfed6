/*
 * Runs put-away: downloads the put-away store, whose header's Initialise loads every line in it,
 * and opens that header on the pick screen. Each line carries the location its stock is in and the
 * location scanned on the pick screen is where it goes (PutAwayLine.AddPick), so the header takes
 * no source location, and the download asks for all the work (as the order lists do).
 */
using System;
using System.Linq;
using DrateVex.Common;
using DrateVex.Model;

namespace DrateVex.PutAway
{
    internal class PutAwayProgramFlow
    {
        private const DbStores.DataStore DataStore = DbStores.DataStore.PutAwayDbStore;

        private readonly FormBase _parent;

        internal PutAwayProgramFlow(FormBase parent)
        {
            _parent = parent;
        }

        internal void Execute()
        {
            try
            {
                _parent.ProgressMessage = "Loading data.\n\rPlease wait...";
                DataComms.DataComms.Instance.GetData(DataStore);
                _parent.ProgressMessage = "";

                var order = DbStores.Stores[DataStore].Select<PutAwayHeader>().FirstOrDefault();
                if (order == null)
                {
                    FormMessage.Info("Nothing to put away.");
                    return;
                }
                order.Initialise();
                using (var form = new FormPickLines())
                {
                    form.Execute("Put Away", order);
                }
            }
            catch (Exception e)
            {
                // Clears the progress text, shows the error and logs it.
                _parent.HandleException(e);
            }
        }
    }
}
