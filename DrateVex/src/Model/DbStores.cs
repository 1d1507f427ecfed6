/*
 * Maps each DataStore value to a ".db" file in the program's base directory and hands out,
 * releases or deletes the ModelDataStore that DbStoresFactory keeps for that file path. Callers
 * reach it through the single shared instance in Stores.
 */
using System.IO;
using DrateVex.Common;
using DrateVex.Config;
using DrateVex.Model;

namespace DrateVex.Model
{
    public class DbStores
    {
        private static readonly DbStores Singleton = new DbStores();

        public enum DataStore
        {
            ReceiveDbStore,
            DispatchDbStore,
            PutAwayDbStore,
            ConsolidationDbStore,
            TransferDbStore,
            GeneralDbStore,
            StocktakeDbStore,
            StockAdjustDbStore,
            ScanPackDbStore,
            JobDbStore,
            ReplenishDbStore,
            ReplenishReturnDbStore,
            ReplenishDbDeliveryStore
        }

        public enum PickStore
        {
            None,
            PurchasePickStore,
            DispatchPickStore,
            ConsolidationPickStore,
            TransferPickStore,
            StockAdjustStore,
            PutAwayPickStore,
            StocktakePickStore,
            ScanPackPickStore,
            JobPickStore,
            ReplenishPickStore,
            ReplenishReturnPickStore,
            ReplenishDeliveryStore
        }

        public string GetStoreFileName(DataStore store)
        {
            // The enum name becomes the file name, e.g. StocktakeDbStore gives BaseDirectory +
            // "\StocktakeDbStore.db"; renaming a value changes which file is used.
            return ProgramInfo.BaseDirectory + @"\" + store + ".db";
        }
        internal global::DrateVex.Model.ModelDataStore this[DataStore store]
        {
            get
            {
                // Keyed by full file path, so each DataStore value has its own entry.
                return DbStoresFactory.GetOrCreate(GetStoreFileName(store));
            }
        }

        internal void Release(DataStore store)
        {
            DbStoresFactory.Clear(GetStoreFileName(store));
        }

        /// <summary>
        /// The factory entry is released before the file is deleted, so no entry is left for a file
        /// that is gone; a missing file leaves the factory untouched.
        /// </summary>
        internal void Delete(DataStore store)
        {
            // nothing to delete if the file does not exist
            if (!File.Exists(GetStoreFileName(store)))
                return;

            // release it from our database collection
            Release(store);
            // delete local data file
            File.Delete(GetStoreFileName(store));
        }

        internal void DeleteAll()
        {
            // Which stores are deleted is decided by Util.GetValues, called here with
            // ConsolidationDbStore.
            foreach (DbStores.DataStore store in Util.GetValues<DbStores.DataStore>(DataStore.ConsolidationDbStore))
            {
                Delete(store);
            }
        }

        internal static DbStores Stores
        {
            get
            {
                return Singleton;
            }
        }
    }
}
