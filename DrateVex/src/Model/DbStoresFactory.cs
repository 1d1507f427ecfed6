/*
 * Keeps one data store per file name, creating it and its schema on the first request and reusing
 * it afterwards. Clear disposes a store and leaves a null entry behind, which GetOrCreate treats
 * as absent and rebuilds.
 */
using System.Collections.Generic;
using DrateVex.Common;
using OpenNETCF.ORM;

namespace DrateVex.Model
{
    static class DbStoresFactory
    {
        private static readonly Dictionary<string, DrateVex.Model.ModelDataStore> Stores = new Dictionary<string, DrateVex.Model.ModelDataStore>();
        
        private static DrateVex.Model.ModelDataStore Create(string filename)
        {
            var timer = new PTimer(typeof (DbStoresFactory), "Create");
            // Persistent behaviour keeps one connection open for the store rather than opening one
            // per operation.
            var store = new DrateVex.Model.ModelDataStore(filename) { ConnectionBehavior = ConnectionBehavior.Persistent };
            timer.Take(1);
            // Entities are registered before CreateOrUpdateStore so that their tables are included
            // when the store is created or updated; the Take calls bracket each of the three
            // steps.
            store.AddEntities();
            timer.Take(2);
            store.CreateOrUpdateStore();
            timer.Take(3);
            return store;
        }

        internal static DrateVex.Model.ModelDataStore GetOrCreate(string filename)
        {
            // A null entry left behind by Clear counts as missing.
            if (!Stores.ContainsKey(filename) || Stores[filename] == null)
            {
                Stores[filename] = Create(filename);
            }
            return Stores[filename];
        }

        internal static void Clear(string filename)
        {
            if (!Stores.ContainsKey(filename) || Stores[filename] == null)
            {
                return;
            }
            Stores[filename].Dispose();
            // The key stays in the dictionary with a null value instead of being removed.
            Stores[filename] = null;
        }
    }
}
