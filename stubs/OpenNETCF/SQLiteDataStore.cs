// Stand-in for OpenNETCF.ORM.SQLiteDataStore and SqlEntityInfo: stores entities in a SQLite file through Mono.Data.Sqlite.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Mono.Data.Sqlite;

namespace OpenNETCF.ORM
{
    /// <summary>
    /// How one entity class is stored: table = class name, one column per [Field] property
    /// (inherited and non-public ones included), array properties marked [Reference].
    /// </summary>
    public class SqlEntityInfo
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal SqlEntityInfo(Type type)
        {
            EntityType = type;
            Fields = type.GetProperties(Members).Where(p => p.IsDefined(typeof(FieldAttribute), true))
                .ToDictionary(p => p.Name, StringComparer.OrdinalIgnoreCase);
            Key = Fields.Values.FirstOrDefault(p => ((FieldAttribute)p.GetCustomAttributes(typeof(FieldAttribute), true)[0]).IsPrimaryKey);
            var entity = (EntityAttribute)Attribute.GetCustomAttribute(type, typeof(EntityAttribute));
            Identity = Key != null && entity != null && entity.KeyScheme == KeyScheme.Identity;
            References = type.GetProperties(Members).Where(p => p.IsDefined(typeof(ReferenceAttribute), true)).ToArray();
        }

        internal Type EntityType { get; }
        internal string Table => "\"" + EntityType.Name + "\"";
        internal Dictionary<string, PropertyInfo> Fields { get; }
        internal PropertyInfo Key { get; }
        internal bool Identity { get; }
        internal PropertyInfo[] References { get; }
    }

    public class SQLiteDataStore : DataStore<SqlEntityInfo>, IDisposable
    {
        readonly string _connectionString;
        readonly Dictionary<Type, SqlEntityInfo> _entities = new Dictionary<Type, SqlEntityInfo>();
        SqliteConnection _connection;

        /// <summary>A device path such as \FlashDisk\x.db is opened as /FlashDisk/x.db off Windows.</summary>
        public SQLiteDataStore(string fileName)
        {
            _connectionString = "Data Source=" + fileName.Replace('\\', Path.DirectorySeparatorChar) + ";Version=3";
        }

        /// <summary>Persistent keeps one connection open until Dispose; otherwise each call opens its own.</summary>
        public ConnectionBehavior ConnectionBehavior { get; set; }

        public void AddType(Type entityType)
        {
            if (!_entities.ContainsKey(entityType))
                _entities[entityType] = new SqlEntityInfo(entityType);
        }

        /// <summary>Creates the table of each added type, or adds the columns it lacks.</summary>
        public void CreateOrUpdateStore()
        {
            foreach (var e in _entities.Values)
                CreateTable(e);
        }

        public override IEnumerable<T> Select<T>(IEnumerable<FilterCondition> filters, bool fillReferences)
        {
            var f = filters.ToArray();
            // Each condition is matched with "=" here, while the library's FilterCondition also
            // carries an operator (such as Like or LessThan) that the real store applies.
            var where = f.Length == 0 ? "" : " WHERE " + string.Join(" AND ", f.Select((c, i) => Quote(c.FieldName) + " = @p" + i));
            var items = Query(Info(typeof(T)), where + " ORDER BY rowid", f.Select(c => c.Value).ToArray()).Cast<T>().ToArray();
            if (fillReferences)
            {
                foreach (var item in items)
                    FillReferences(item);
            }
            return items;
        }

        public IEnumerable<T> Fetch<T>(int count, int offset)
        {
            return Query(Info(typeof(T)), " ORDER BY rowid LIMIT @p0 OFFSET @p1", new object[] { count, offset }).Cast<T>().ToArray();
        }

        public int Count<T>()
        {
            return Run(c =>
            {
                using (var cmd = Command(c, "SELECT COUNT(*) FROM " + Info(typeof(T)).Table))
                    return Convert.ToInt32(cmd.ExecuteScalar());
            });
        }

        /// <summary>Fills each [Reference] array of item with the matching rows.</summary>
        public void FillReferences(object item)
        {
            var e = Info(item.GetType());
            foreach (var property in e.References)
            {
                var r = (ReferenceAttribute)property.GetCustomAttributes(typeof(ReferenceAttribute), true)[0];
                var rows = Query(Info(r.ReferenceEntityType), " WHERE " + Quote(r.ReferenceField) + " = @p0 ORDER BY rowid",
                    new[] { e.Fields[r.ReferenceField].GetValue(item, null) });
                var array = Array.CreateInstance(r.ReferenceEntityType, rows.Count);
                rows.CopyTo(array, 0);
                property.SetValue(item, array, null);
            }
        }

        /// <summary>Inserts item; with KeyScheme.Identity the key is generated and set on item.</summary>
        public void Insert(object item)
        {
            var e = Info(item.GetType());
            var fields = e.Fields.Values.Where(p => !(e.Identity && p == e.Key)).ToArray();
            var sql = "INSERT INTO " + e.Table + " (" + string.Join(", ", fields.Select(p => Quote(p.Name))) + ") VALUES ("
                + string.Join(", ", fields.Select((p, i) => "@p" + i)) + ")";
            Run(c =>
            {
                using (var cmd = Command(c, sql, fields.Select(p => p.GetValue(item, null)).ToArray()))
                    cmd.ExecuteNonQuery();
                if (e.Identity)
                {
                    using (var cmd = Command(c, "SELECT last_insert_rowid()"))
                        e.Key.SetValue(item, Convert.ChangeType(cmd.ExecuteScalar(), e.Key.PropertyType), null);
                }
                return 0;
            });
        }

        /// <summary>Writes every field of item to the row with its primary key.</summary>
        public void Update(object item)
        {
            var e = Info(item.GetType());
            var fields = e.Fields.Values.Where(p => p != e.Key).ToArray();
            var sql = "UPDATE " + e.Table + " SET " + string.Join(", ", fields.Select((p, i) => Quote(p.Name) + " = @p" + i))
                + " WHERE " + Quote(e.Key.Name) + " = @p" + fields.Length;
            Execute(sql, fields.Select(p => p.GetValue(item, null)).Concat(new[] { e.Key.GetValue(item, null) }).ToArray());
        }

        public void Delete(object item)
        {
            var e = Info(item.GetType());
            Execute("DELETE FROM " + e.Table + " WHERE " + Quote(e.Key.Name) + " = @p0", e.Key.GetValue(item, null));
        }

        public void Delete<T>()
        {
            Execute("DELETE FROM " + Info(typeof(T)).Table);
        }

        public void Delete<T>(object primaryKey)
        {
            Delete<T>(Info(typeof(T)).Key.Name, primaryKey);
        }

        public void Delete<T>(string fieldName, object value)
        {
            Execute("DELETE FROM " + Info(typeof(T)).Table + " WHERE " + Quote(fieldName) + " = @p0", value);
        }

        public void Dispose()
        {
            if (_connection != null)
                _connection.Dispose();
            _connection = null;
        }

        /// <summary>A type used before it was added is added, and its table made, on first use.</summary>
        SqlEntityInfo Info(Type type)
        {
            if (!_entities.TryGetValue(type, out var e))
            {
                AddType(type);
                e = _entities[type];
                CreateTable(e);
            }
            return e;
        }

        void CreateTable(SqlEntityInfo e)
        {
            Run(c =>
            {
                var columns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                using (var cmd = Command(c, "PRAGMA table_info(" + e.Table + ")"))
                using (var r = cmd.ExecuteReader())
                {
                    while (r.Read())
                        columns.Add(r.GetString(1));
                }
                var sql = columns.Count == 0
                    ? "CREATE TABLE " + e.Table + " (" + string.Join(", ", e.Fields.Values.Select(p => Column(e, p))) + ")"
                    : string.Concat(e.Fields.Values.Where(p => !columns.Contains(p.Name)).Select(p => "ALTER TABLE " + e.Table + " ADD COLUMN " + Column(e, p) + ";"));
                if (sql.Length > 0)
                {
                    using (var cmd = Command(c, sql))
                        cmd.ExecuteNonQuery();
                }
                return 0;
            });
        }

        // A double is declared DOUBLE: Mono.Data.Sqlite reads a REAL column back as a float.
        static string Column(SqlEntityInfo e, PropertyInfo p)
        {
            var t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
            var type = t == typeof(string) ? "TEXT" : t == typeof(DateTime) ? "DATETIME" : t == typeof(double) ? "DOUBLE" : "INTEGER";
            var key = p != e.Key ? "" : e.Identity ? " PRIMARY KEY AUTOINCREMENT" : " PRIMARY KEY";
            return Quote(p.Name) + " " + type + key;
        }

        IList Query(SqlEntityInfo e, string tail, object[] args)
        {
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e.EntityType));
            Run(c =>
            {
                using (var cmd = Command(c, "SELECT * FROM " + e.Table + tail, args))
                using (var r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        var item = Activator.CreateInstance(e.EntityType, true);
                        for (var i = 0; i < r.FieldCount; i++)
                        {
                            if (e.Fields.TryGetValue(r.GetName(i), out var p) && !r.IsDBNull(i))
                            {
                                var t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                                p.SetValue(item, Convert.ChangeType(r.GetValue(i), t, CultureInfo.InvariantCulture), null);
                            }
                        }
                        list.Add(item);
                    }
                }
                return 0;
            });
            return list;
        }

        void Execute(string sql, params object[] args)
        {
            Run(c =>
            {
                using (var cmd = Command(c, sql, args))
                    return cmd.ExecuteNonQuery();
            });
        }

        T Run<T>(Func<SqliteConnection, T> action)
        {
            var c = _connection ?? new SqliteConnection(_connectionString);
            if (c.State != ConnectionState.Open)
                c.Open();
            try
            {
                return action(c);
            }
            finally
            {
                if (ConnectionBehavior == ConnectionBehavior.Persistent)
                {
                    _connection = c;
                }
                else
                {
                    c.Dispose();
                    _connection = null;
                }
            }
        }

        /// <summary>Values become parameters @p0, @p1...; a DateTime is stored as invariant ISO text.</summary>
        static SqliteCommand Command(SqliteConnection c, string sql, params object[] args)
        {
            var cmd = new SqliteCommand(sql, c);
            for (var i = 0; i < args.Length; i++)
            {
                var v = args[i] is DateTime d ? d.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture) : args[i] ?? DBNull.Value;
                cmd.Parameters.AddWithValue("@p" + i, v);
            }
            return cmd;
        }

        static string Quote(string name)
        {
            return "\"" + name + "\"";
        }
    }
}
