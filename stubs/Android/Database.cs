// Stand-in for Android.Database and Android.Database.Sqlite: hands on to Microsoft.Data.Sqlite, with
// a real database file under the device's data folder and OnCreate/OnUpgrade run by user_version.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using AndroidStandIn;
using Microsoft.Data.Sqlite;

namespace Android.Database
{
    public interface ICursor : Android.Runtime.IJavaObject
    {
        int Count { get; }
        bool MoveToFirst();
        bool MoveToNext();
        int GetColumnIndex(string columnName);
        string GetString(int columnIndex);
        byte[] GetBlob(int columnIndex);
        void Close();
    }
}

namespace Android.Database.Sqlite
{
    public class SQLiteException : Exception
    {
        public SQLiteException(string message, Exception inner) : base(message, inner) { }
    }

    public abstract class SQLiteOpenHelper : Java.Lang.Object
    {
        private readonly string path;
        private readonly int version;
        private SQLiteDatabase database;

        /// <summary>
        /// The context and the cursor factory are ignored here, whereas Android's helper passes a
        /// non-null factory on to create query cursors.
        /// </summary>
        protected SQLiteOpenHelper(Context context, string name, SQLiteDatabase.ICursorFactory factory, int version)
        {
            path = Path.Combine(Phone.Current.DataDir, "databases", name);
            this.version = version;
        }

        /// <summary>The open database; opens it, and creates or upgrades its schema by user_version, when needed.</summary>
        public SQLiteDatabase WritableDatabase
        {
            get
            {
                lock (this)
                {
                    if (database != null && database.IsOpen) return database;
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    var db = new SQLiteDatabase(path);
                    int current = db.Version;
                    if (current != version)
                    {
                        db.ExecSQL("BEGIN");
                        // A stored version above the requested one also goes to OnUpgrade here,
                        // whereas Android calls onDowngrade, which throws by default.
                        if (current == 0) OnCreate(db);
                        else OnUpgrade(db, current, version);
                        db.Version = version;
                        db.ExecSQL("COMMIT");
                    }
                    return database = db;
                }
            }
        }

        public void Close()
        {
            lock (this) database?.Close();
        }

        public abstract void OnCreate(SQLiteDatabase db);

        public abstract void OnUpgrade(SQLiteDatabase db, int oldVersion, int newVersion);
    }

    public sealed class SQLiteDatabase : Java.Lang.Object
    {
        private readonly SqliteConnection connection;

        public interface ICursorFactory : Android.Runtime.IJavaObject { }

        internal SQLiteDatabase(string path)
        {
            connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
            connection.Open();
        }

        public bool IsOpen => connection.State == System.Data.ConnectionState.Open;

        internal int Version
        {
            get => Convert.ToInt32(Command("PRAGMA user_version", null).ExecuteScalar());
            set => ExecSQL("PRAGMA user_version = " + value);
        }

        private SqliteCommand Command(string sql, IList<object> args)
        {
            if (!IsOpen) throw new InvalidOperationException("attempt to re-open an already-closed object: SQLiteDatabase");
            var command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; args != null && i < args.Count; i++)
                command.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
            return command;
        }

        /// <summary>Numbers the ? placeholders as @p0, @p1... for Microsoft.Data.Sqlite.</summary>
        private static string Number(string sql)
        {
            int n = 0;
            return string.Concat(sql.Select(c => c == '?' ? "@p" + n++ : c.ToString()));
        }

        public void ExecSQL(string sql)
        {
            try { using var command = Command(sql, null); command.ExecuteNonQuery(); }
            catch (SqliteException ex) { throw new SQLiteException(ex.Message, ex); }
        }

        /// <summary>Inserts a row; -1 when it fails, as Android's insert does.</summary>
        public long Insert(string table, string nullColumnHack, ContentValues values)
        {
            var columns = values.Values.Keys.ToList();
            var sql = "INSERT INTO " + table + " (" + string.Join(",", columns) + ") VALUES (" + string.Join(",", columns.Select((c, i) => "@p" + i)) + ")";
            try
            {
                using var command = Command(sql, columns.Select(c => values.Values[c]).ToList());
                command.ExecuteNonQuery();
                using var last = Command("SELECT last_insert_rowid()", null);
                return Convert.ToInt64(last.ExecuteScalar());
            }
            catch (SqliteException) { return -1; }
        }

        public ICursor RawQuery(string sql, string[] selectionArgs)
        {
            // SQL errors leave here as Microsoft.Data.Sqlite's SqliteException, not wrapped in
            // SQLiteException as Android's rawQuery throws them.
            using var command = Command(Number(sql), selectionArgs);
            using var reader = command.ExecuteReader();
            var names = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray();
            var rows = new List<object[]>();
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
            return new Cursor(names, rows);
        }

        public void Close() => connection.Close();

        private sealed class Cursor : Java.Lang.Object, ICursor
        {
            private readonly string[] names;
            private readonly List<object[]> rows;
            private int position = -1;

            public Cursor(string[] names, List<object[]> rows)
            {
                this.names = names;
                this.rows = rows;
            }

            public int Count => rows.Count;

            public bool MoveToFirst() { position = 0; return rows.Count > 0; }

            public bool MoveToNext() { position++; return position < rows.Count; }

            public int GetColumnIndex(string columnName) => Array.IndexOf(names, columnName);

            private object Value(int columnIndex)
            {
                // Android throws CursorIndexOutOfBoundsException in this case, not
                // InvalidOperationException.
                if (position < 0 || position >= rows.Count) throw new InvalidOperationException("Index " + position + " requested, with a size of " + rows.Count);
                var value = rows[position][columnIndex];
                return value is DBNull ? null : value;
            }

            public string GetString(int columnIndex)
            {
                var value = Value(columnIndex);
                // A blob is decoded as UTF-8 text here, whereas Android's getString throws on a
                // blob column.
                return value is byte[] bytes ? System.Text.Encoding.UTF8.GetString(bytes) : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }

            public byte[] GetBlob(int columnIndex)
            {
                var value = Value(columnIndex);
                return value == null ? null : value as byte[] ?? System.Text.Encoding.UTF8.GetBytes(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
            }

            /// <summary>
            /// Does nothing here, so rows stay readable after closing, whereas Android's cursor
            /// frees its data on close.
            /// </summary>
            public void Close() { }
        }
    }
}
