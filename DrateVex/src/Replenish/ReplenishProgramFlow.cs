/*
 * Runs the replenish workflow as a two-state loop: it downloads all outstanding data into the
 * replenish store, then loads the single header, initialises it and hands it to the pick-lines
 * form, returning that form's result.
 */
using System;
using System.Linq;
using DrateVex.Common;
using System.Windows.Forms;
using DrateVex.DataComms;
using DrateVex.Model;

namespace DrateVex.Replenish
{
    class ReplenishProgramFlow
    {
        enum State { Download, ProcessOrder, }
        private State _state;

        private const DbStores.DataStore DataStore = DbStores.DataStore.ReplenishDbStore;

        private readonly FormBase _parent;

        internal ReplenishProgramFlow(FormBase parent)
        {
            _parent = parent;
        }

        internal bool Execute()
        {
            try
            {
                // The loop only moves from Download to ProcessOrder; every way out is a return.
                while (true)
                {
                    switch (_state)
                    {
                        case State.Download: // download all outstanding orders
                            {
                                // A download failure clears the progress text, shows an error, is
                                // logged and ends the flow with false, leaving the state at
                                // Download.
                                try
                                {
                                    _parent.ProgressMessage = "Loading data.\n\rPlease wait...";
                                    DataComms.DataComms.Instance.GetData(DataStore, "");
                                    _parent.ProgressMessage = "";
                                    _state = State.ProcessOrder;
                                }
                                catch (Exception e)
                                {
                                    _parent.ProgressMessage = "";
                                    FormMessage.Error(e.Message);
                                    Common.Log.Exception(e);
                                    return false;
                                }
                            }
                            break;
                        case State.ProcessOrder:
                            return ProcessOrder();
                    }
                }
            }
            catch (Exception e)
            {
                // Any other exception, including one from ProcessOrder, goes to the parent's
                // handler and gives false.
                _parent.HandleException(e);
                return false;
            }
        }
        /// <summary>
        /// Assumes the download left at least one header; First throws on an empty store.
        /// </summary>
        private ReplenishHeader Load()
        {
            // will always be one
            return DbStores.Stores[DataStore].Select<ReplenishHeader>().First();
        }
        private bool ProcessOrder()
        {
            using (FormPickLines form = new FormPickLines())
            {
                var order = Load();
                // Initialise runs before the form sees the order; the form is disposed on every
                // path, also when the load or Execute throws.
                order.Initialise();
                return form.Execute("Replenish", order);
            }
        }
    }
}
