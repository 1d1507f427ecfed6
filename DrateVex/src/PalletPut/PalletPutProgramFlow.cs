/*
 * Runs the pallet put flow by showing the pallet entry form and disposing it afterwards. Any
 * exception clears the parent form's progress message, is shown to the user and is logged.
 */
using System;
using DrateVex.Common;

namespace DrateVex.PalletPut
{
    class PalletPutProgramFlow
    {
        private readonly FormBase _parent;
        internal PalletPutProgramFlow(FormBase parent)
        {
            _parent = parent;
        }

        internal void Execute()
        {
            try
            {
                using (var f = new FormEnterPallet())
                {
                    f.Execute();
                }
            }
            catch (Exception ex)
            {
                // Cleared first so that no stale progress text stays visible behind the error.
                _parent.ProgressMessage = "";
                FormMessage.Error(ex.Message);
                Log.Exception(ex);
            }
        }
    }
}
