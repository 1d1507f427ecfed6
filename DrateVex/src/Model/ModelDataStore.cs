using System;
using System.Collections.Generic;
using System.Linq;
using OpenNETCF.ORM;

namespace DrateVex.Model
{
    /// <summary>
    /// A local store file holding every entity of the model.
    /// </summary>
    public class ModelDataStore : SQLiteDataStore
    {
        private readonly Dictionary<string, object> _cache = new Dictionary<string, object>();

        public ModelDataStore(string fileName)
            : base(fileName)
        {
        }

        /// <summary>
        /// Registers each entity class of the model.
        /// </summary>
        public void AddEntities()
        {
            foreach (var t in typeof(ModelDataStore).Assembly.GetTypes())
            {
                if (t.IsClass && !t.IsAbstract && Attribute.IsDefined(t, typeof(EntityAttribute), true))
                    AddType(t);
            }
        }

        /// <summary>
        /// The entity with that primary key, or null; each one is read from the file once.
        /// </summary>
        public T LoadCached<T>(string key) where T : class
        {
            var k = typeof(T).Name + "\0" + key;
            object o;
            if (!_cache.TryGetValue(k, out o))
            {
                var pk = typeof(T).GetProperties().First(p =>
                    p.GetCustomAttributes(typeof(FieldAttribute), true).Cast<FieldAttribute>().Any(f => f.IsPrimaryKey));
                o = Select<T>(pk.Name, key).FirstOrDefault();
                _cache[k] = o;
            }
            return (T)o;
        }
    }
}
