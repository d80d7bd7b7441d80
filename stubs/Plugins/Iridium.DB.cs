// Stand-in for the Iridium.DB package: a small object store over Microsoft.Data.Sqlite with only the
// members the shared app calls (StorageContext, SqliteDataProvider, CreateTable/Insert/Update/Delete/
// DataSet/Read, SqliteException and the column attributes).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Data.Sqlite;

namespace Iridium.DB.Column
{
    /// <summary>
    /// Marks the key column. With AutoIncrement the database hands out the key when it is null or 0.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class PrimaryKeyAttribute : Attribute
    {
        public bool AutoIncrement { get; set; }
    }

    /// <summary>
    /// Keeps a property out of the table.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class IgnoreAttribute : Attribute
    {
    }
}

namespace Iridium.DB.Query
{
    /// <summary>
    /// Only here so the namespace exists for the app's using; the store has no query language.
    /// </summary>
    public enum SortOrder
    {
        Ascending,
        Descending
    }
}

namespace Iridium.DB
{
    /// <summary>
    /// The same attributes, reachable with only "using Iridium.DB;" (Speaker, Survey, ScheduleItem).
    /// </summary>
    public class PrimaryKeyAttribute : Column.PrimaryKeyAttribute
    {
    }

    public class IgnoreAttribute : Column.IgnoreAttribute
    {
    }

    /// <summary>
    /// How DateTime values are written: String is a round-trip ISO 8601 text, Ticks an integer.
    /// </summary>
    public enum SqliteDateFormat
    {
        String,
        Ticks
    }

    /// <summary>
    /// Any failure reported by SQLite, e.g. a primary key that is already taken on Insert.
    /// </summary>
    public class SqliteException : Exception
    {
        public SqliteException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// The SQLite result code (19 is a constraint violation).
        /// </summary>
        public int ErrorCode { get; set; }
    }

    /// <summary>
    /// One SQLite database file, opened once and used under a lock, since the DAOs call from
    /// several threads.
    /// </summary>
    public class SqliteDataProvider : IDisposable
    {
        private readonly SqliteConnection connection;

        public SqliteDataProvider(string fileName, SqliteDateFormat dateFormat)
        {
            FileName = fileName;
            DateFormat = dateFormat;
            var folder = Path.GetDirectoryName(Path.GetFullPath(fileName));
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = fileName }.ToString());
            connection.Open();
        }

        public string FileName { get; }

        public SqliteDateFormat DateFormat { get; }

        internal object Lock { get; } = new object();

        internal SqliteConnection Connection => connection;

        public void Dispose()
        {
            lock (Lock)
            {
                connection.Dispose();
            }
        }
    }

    /// <summary>
    /// Stores objects of any class as rows of a table named after the class. Columns are the public
    /// read-write properties of simple types (string, numbers, bool, DateTime, enums and their
    /// nullables) that carry no Ignore attribute. Attributes are matched by class name, so
    /// sqlite-net's PrimaryKey/Ignore/AutoIncrement work as well as this package's. Without a
    /// PrimaryKey attribute a property named Id is the key.
    /// </summary>
    public class StorageContext
    {
        private readonly SqliteDataProvider provider;
        private readonly ConcurrentDictionary<Type, TableSchema> schemas = new ConcurrentDictionary<Type, TableSchema>();

        public StorageContext(SqliteDataProvider dataProvider)
        {
            provider = dataProvider ?? throw new ArgumentNullException(nameof(dataProvider));
        }

        public SqliteDataProvider DataProvider => provider;

        /// <summary>
        /// Creates the table if it is missing and adds any column a newer class has gained.
        /// </summary>
        public void CreateTable<T>()
        {
            var schema = SchemaOf(typeof(T));
            Run(() =>
            {
                var columns = schema.Columns.Select(c => Quote(c.Name) + " " + c.SqlType
                    + (c == schema.Key ? " PRIMARY KEY" + (schema.KeyIsAuto ? " AUTOINCREMENT" : "") : ""));
                Execute("CREATE TABLE IF NOT EXISTS " + Quote(schema.Table) + " (" + string.Join(", ", columns) + ")");

                var existing = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                using (var command = provider.Connection.CreateCommand())
                {
                    command.CommandText = "PRAGMA table_info(" + Quote(schema.Table) + ")";
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            existing.Add(reader.GetString(1));
                        }
                    }
                }
                foreach (var column in schema.Columns.Where(c => !existing.Contains(c.Name)))
                {
                    Execute("ALTER TABLE " + Quote(schema.Table) + " ADD COLUMN " + Quote(column.Name) + " " + column.SqlType);
                }
                return 0;
            });
        }

        /// <summary>
        /// Adds a row; throws SqliteException when the key is taken (or the table is missing).
        /// An auto-increment key left null or 0 is filled in on the object.
        /// </summary>
        public bool Insert<T>(T obj)
        {
            var schema = SchemaOf(typeof(T));
            return Run(() =>
            {
                var columns = schema.Columns.ToList();
                if (schema.KeyIsAuto && IsUnsetKey(schema.Key.Property.GetValue(obj)))
                {
                    columns.Remove(schema.Key);
                }
                using (var command = provider.Connection.CreateCommand())
                {
                    command.CommandText = "INSERT INTO " + Quote(schema.Table) + " ("
                        + string.Join(", ", columns.Select(c => Quote(c.Name))) + ") VALUES ("
                        + string.Join(", ", columns.Select((c, i) => "$p" + i)) + ")";
                    for (int i = 0; i < columns.Count; i++)
                    {
                        command.Parameters.AddWithValue("$p" + i, ToDb(columns[i], columns[i].Property.GetValue(obj)));
                    }
                    var count = command.ExecuteNonQuery();

                    if (schema.Key != null && !columns.Contains(schema.Key))
                    {
                        command.CommandText = "SELECT last_insert_rowid()";
                        command.Parameters.Clear();
                        var id = (long)command.ExecuteScalar();
                        schema.Key.Property.SetValue(obj, FromDb(schema.Key, id));
                    }
                    return count > 0;
                }
            });
        }

        /// <summary>
        /// Rewrites the row with the object's key; false when no row has that key.
        /// </summary>
        public bool Update<T>(T obj)
        {
            var schema = SchemaOf(typeof(T));
            RequireKey(schema);
            return Run(() =>
            {
                var columns = schema.Columns.Where(c => c != schema.Key).ToList();
                if (columns.Count == 0)
                {
                    return false;
                }
                using (var command = provider.Connection.CreateCommand())
                {
                    command.CommandText = "UPDATE " + Quote(schema.Table) + " SET "
                        + string.Join(", ", columns.Select((c, i) => Quote(c.Name) + " = $p" + i))
                        + " WHERE " + Quote(schema.Key.Name) + " = $key";
                    for (int i = 0; i < columns.Count; i++)
                    {
                        command.Parameters.AddWithValue("$p" + i, ToDb(columns[i], columns[i].Property.GetValue(obj)));
                    }
                    command.Parameters.AddWithValue("$key", ToDb(schema.Key, schema.Key.Property.GetValue(obj)));
                    return command.ExecuteNonQuery() > 0;
                }
            });
        }

        /// <summary>
        /// Removes the row with the object's key; false when there was none.
        /// </summary>
        public bool Delete<T>(T obj)
        {
            var schema = SchemaOf(typeof(T));
            RequireKey(schema);
            return Run(() =>
            {
                using (var command = provider.Connection.CreateCommand())
                {
                    command.CommandText = "DELETE FROM " + Quote(schema.Table) + " WHERE " + Quote(schema.Key.Name) + " = $key";
                    command.Parameters.AddWithValue("$key", ToDb(schema.Key, schema.Key.Property.GetValue(obj)));
                    return command.ExecuteNonQuery() > 0;
                }
            });
        }

        /// <summary>
        /// Every row of the table, read at the time of the call.
        /// </summary>
        public IEnumerable<T> DataSet<T>()
        {
            var schema = SchemaOf(typeof(T));
            // Reads every row into a list when called and leaves any filtering or sorting to LINQ
            // in memory, unlike the package, whose data set turns Where and OrderBy into SQL and
            // runs when enumerated.
            return Run(() => Select<T>(schema, null, null));
        }

        /// <summary>
        /// The row with this key; throws when there is none.
        /// </summary>
        public T Read<T>(object key)
        {
            var schema = SchemaOf(typeof(T));
            RequireKey(schema);
            var rows = Run(() => Select<T>(schema, " WHERE " + Quote(schema.Key.Name) + " = $key", ToDb(schema.Key, key)));
            if (rows.Count == 0)
            {
                throw new KeyNotFoundException("No " + schema.Table + " row with key " + key);
            }
            return rows[0];
        }

        private List<T> Select<T>(TableSchema schema, string where, object key)
        {
            var list = new List<T>();
            using (var command = provider.Connection.CreateCommand())
            {
                command.CommandText = "SELECT " + string.Join(", ", schema.Columns.Select(c => Quote(c.Name)))
                    + " FROM " + Quote(schema.Table) + (where ?? "");
                if (where != null)
                {
                    command.Parameters.AddWithValue("$key", key ?? DBNull.Value);
                }
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var item = (T)Activator.CreateInstance(typeof(T), true);
                        for (int i = 0; i < schema.Columns.Count; i++)
                        {
                            var value = reader.IsDBNull(i) ? null : reader.GetValue(i);
                            schema.Columns[i].Property.SetValue(item, FromDb(schema.Columns[i], value));
                        }
                        list.Add(item);
                    }
                }
            }
            return list;
        }

        private TResult Run<TResult>(Func<TResult> action)
        {
            lock (provider.Lock)
            {
                try
                {
                    return action();
                }
                catch (Microsoft.Data.Sqlite.SqliteException e)
                {
                    throw new SqliteException(e.Message, e) { ErrorCode = e.SqliteErrorCode };
                }
            }
        }

        private void Execute(string sql)
        {
            using (var command = provider.Connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        private static void RequireKey(TableSchema schema)
        {
            if (schema.Key == null)
            {
                throw new InvalidOperationException(schema.Table + " has no primary key");
            }
        }

        private static bool IsUnsetKey(object value)
        {
            return value == null || (value is int i && i == 0) || (value is long l && l == 0);
        }

        private static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        private object ToDb(ColumnInfo column, object value)
        {
            if (value == null)
            {
                return DBNull.Value;
            }
            var type = column.ValueType;
            if (type == typeof(DateTime))
            {
                var date = (DateTime)value;
                return provider.DateFormat == SqliteDateFormat.Ticks
                    ? (object)date.Ticks
                    : date.ToString("o", CultureInfo.InvariantCulture);
            }
            if (type == typeof(bool))
            {
                return (bool)value ? 1L : 0L;
            }
            if (type.IsEnum)
            {
                return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            }
            return value;
        }

        private object FromDb(ColumnInfo column, object value)
        {
            if (value == null || value is DBNull)
            {
                return column.Property.PropertyType.IsValueType && Nullable.GetUnderlyingType(column.Property.PropertyType) == null
                    ? Activator.CreateInstance(column.Property.PropertyType)
                    : null;
            }
            var type = column.ValueType;
            if (type == typeof(DateTime))
            {
                if (value is long ticks)
                {
                    return new DateTime(ticks);
                }
                if (provider.DateFormat == SqliteDateFormat.Ticks && value is string text && long.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out var parsed))
                {
                    return new DateTime(parsed);
                }
                return DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            if (type == typeof(bool))
            {
                return Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0;
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private TableSchema SchemaOf(Type type)
        {
            return schemas.GetOrAdd(type, TableSchema.For);
        }

        private sealed class ColumnInfo
        {
            public PropertyInfo Property;
            public string Name;
            public Type ValueType;
            public string SqlType;
        }

        private sealed class TableSchema
        {
            public string Table;
            public List<ColumnInfo> Columns = new List<ColumnInfo>();
            public ColumnInfo Key;
            public bool KeyIsAuto;

            public static TableSchema For(Type type)
            {
                var schema = new TableSchema { Table = type.Name };
                foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (!property.CanRead || property.GetSetMethod() == null || property.GetGetMethod() == null
                        || property.GetIndexParameters().Length > 0 || HasAttribute(property, "IgnoreAttribute"))
                    {
                        continue;
                    }
                    var valueType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    var sqlType = SqlTypeOf(valueType);
                    if (sqlType == null)
                    {
                        continue;
                    }
                    var column = new ColumnInfo { Property = property, Name = property.Name, ValueType = valueType, SqlType = sqlType };
                    schema.Columns.Add(column);

                    var key = FindAttribute(property, "PrimaryKeyAttribute");
                    if (key != null && schema.Key == null)
                    {
                        schema.Key = column;
                        var auto = key.GetType().GetProperty("AutoIncrement");
                        schema.KeyIsAuto = (auto != null && auto.PropertyType == typeof(bool) && (bool)auto.GetValue(key))
                            || HasAttribute(property, "AutoIncrementAttribute");
                    }
                }
                if (schema.Key == null)
                {
                    schema.Key = schema.Columns.FirstOrDefault(c => c.Name == "Id");
                }
                if (schema.KeyIsAuto && schema.Key.SqlType != "INTEGER")
                {
                    schema.KeyIsAuto = false;
                }
                return schema;
            }

            private static string SqlTypeOf(Type type)
            {
                if (type == typeof(string) || type == typeof(DateTime))
                {
                    return "TEXT";
                }
                if (type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte)
                    || type == typeof(bool) || type.IsEnum)
                {
                    return "INTEGER";
                }
                if (type == typeof(double) || type == typeof(float) || type == typeof(decimal))
                {
                    return "REAL";
                }
                return null;
            }

            private static Attribute FindAttribute(PropertyInfo property, string name)
            {
                return property.GetCustomAttributes(true).OfType<Attribute>().FirstOrDefault(a => IsNamed(a.GetType(), name));
            }

            private static bool HasAttribute(PropertyInfo property, string name)
            {
                return FindAttribute(property, name) != null;
            }

            private static bool IsNamed(Type type, string name)
            {
                for (var t = type; t != null && t != typeof(Attribute); t = t.BaseType)
                {
                    if (t.Name == name)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
