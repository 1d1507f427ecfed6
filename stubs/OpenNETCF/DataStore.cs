// Stand-in for OpenNETCF.ORM.DataStore<TEntityInfo>: the Select overloads DrateVex calls through a cast to DataStore<SqlEntityInfo>.
using System.Collections.Generic;

namespace OpenNETCF.ORM
{
    public abstract class DataStore<TEntityInfo>
    {
        /// <summary>Rows of T matching every condition (all rows when none), in insertion order.</summary>
        public abstract IEnumerable<T> Select<T>(IEnumerable<FilterCondition> filters, bool fillReferences);

        public IEnumerable<T> Select<T>()
        {
            return Select<T>(true);
        }

        public IEnumerable<T> Select<T>(bool fillReferences)
        {
            return Select<T>(new FilterCondition[0], fillReferences);
        }

        public IEnumerable<T> Select<T>(string fieldName, object value)
        {
            return Select<T>(fieldName, value, true);
        }

        public IEnumerable<T> Select<T>(string fieldName, object value, bool fillReferences)
        {
            return Select<T>(new[] { new FilterCondition(fieldName, value) }, fillReferences);
        }

        public IEnumerable<T> Select<T>(params FilterCondition[] filters)
        {
            return Select<T>(filters, true);
        }
    }
}
