/*
 * Maps a pick store kind and an id to a SQLite file under the program's base directory and hands
 * out one open store per file. Open stores sit in a static dictionary keyed by file name, so every
 * factory built for the same store and id shares one connection. Store creates that connection on
 * first access, Release disposes it and drops the entry, and Delete releases it before removing
 * the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DrateVex.Config;
using static DrateVex.Model.DbStores;
using OpenNETCF.ORM;

namespace DrateVex.Model
{
    public class PickStoreFactory : IPickStore
    {
        private readonly Type[] _types;
        public string Filename { get; protected set; }

        private static readonly Dictionary<string, SQLiteDataStore> Stores =
            new Dictionary<string, SQLiteDataStore>();

        public PickStoreFactory(Type[] types, DbStores.PickStore store, string id)
        {
            _types = types;
            // The id's backslashes, dollar signs and slashes become "-", so "PO/7$1" becomes
            // "PO-7-1", appended straight after the store name with no separator.
            Filename = ProgramInfo.BaseDirectory + "\\" + store + StripSpecialCharacters(id) + ".db";
        }

        internal static string StripSpecialCharacters(string order)
        {
            return order.Replace('\\', '-').Replace('$', '-').Replace('/', '-');
        }

        public void Release()
        {
            if (Stores.ContainsKey(Filename))
            {
                if (Stores[Filename] != null)
                {
                    Stores[Filename].Dispose();
                    Stores[Filename] = null;
                    Stores.Remove(Filename);
                }
            }
        }

        public void Delete()
        {
            Release();
            if (File.Exists(Filename))
            {
                File.Delete(Filename);
            }
        }

        protected virtual SQLiteDataStore Create()
        {
            var store = new SQLiteDataStore(Filename)
            {
                ConnectionBehavior = ConnectionBehavior.Persistent
            };
            foreach (var t in _types)
            {
                store.AddType(t);
            }
            // Every type is registered before the schema is created or updated, so each one gets
            // its table.
            store.CreateOrUpdateStore();
            return store;
        }

        public SQLiteDataStore Store
        {
            get
            {
                if (!Stores.ContainsKey(Filename))
                {
                    Stores[Filename] = Create();
                }
                return Stores[Filename];
            }
        }

        internal static IPickStore Create(PickStore ps, string id, Type[] types)
        {
            return new PickStoreFactory(types, ps, id);
        }
    }
}
