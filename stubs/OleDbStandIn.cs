// Stand-in for the Microsoft Access database engine (ACE OLE DB provider) behind System.Data.OleDb,
// which cannot be had here. Only the members AccessHelper calls, handed on to System.Data.SQLite:
// the "Access file" (Data Source=...) is an SQLite file. These types win over System.Data's (CS0436).
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Data.OleDb
{
    public sealed class OleDbConnection : IDisposable
    {
        internal readonly SQLiteConnection Inner;

        public OleDbConnection(string connectionString)
        {
            // Only the file after "Data Source=" is kept; the Provider part means nothing to SQLite.
            // Backslash paths are Windows paths, as Access takes them.
            var access = new DbConnectionStringBuilder { ConnectionString = connectionString };
            var sqlite = new SQLiteConnectionStringBuilder
            {
                DataSource = access["Data Source"].ToString().Replace('\\', Path.DirectorySeparatorChar),
                FailIfMissing = true, // Access does not create a missing file
                DateTimeFormat = SQLiteDateFormats.CurrentCulture, // date columns hold the callers' own text
                Flags = SQLiteConnectionFlags.Default | SQLiteConnectionFlags.UseConnectionTypes
            };
            Inner = new SQLiteConnection(sqlite.ToString());
            // An auto-numbered key is INTEGER here but a 32-bit COUNTER in Access.
            Inner.AddTypeMapping("INTEGER", DbType.Int32, false);
        }

        public void Open() { OleDbException.Wrap(() => { Inner.Open(); return 0; }); }

        public void Close() { Inner.Close(); }

        public void Dispose() { Inner.Dispose(); }

        public OleDbCommand CreateCommand() { return new OleDbCommand(null, this); }

        // The only schema asked for is OleDbSchemaGuid.Columns; SQLite's Columns table has the same
        // layout (3 = COLUMN_NAME, 13 = CHARACTER_MAXIMUM_LENGTH).
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            return OleDbException.Wrap(() => Inner.GetSchema("Columns", Array.ConvertAll(restrictions, r => r as string)));
        }
    }

    public static class OleDbSchemaGuid
    {
        public static readonly Guid Columns = new Guid("c8b52214-5cf3-11ce-ade5-00aa0044773d");
    }

    public sealed class OleDbParameter
    {
        public OleDbParameter(string name, object value)
        {
            ParameterName = name;
            Value = value;
        }

        public string ParameterName { get; set; }

        public object Value { get; set; }
    }

    public sealed class OleDbParameterCollection : List<OleDbParameter>
    {
    }

    public sealed class OleDbCommand : IDisposable
    {
        private readonly OleDbConnection conn;

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            CommandText = cmdText;
            conn = connection;
        }

        public string CommandText { get; set; }

        // Only Text is used; SQLite has no stored procedures.
        public CommandType CommandType { get; set; }

        public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

        public int ExecuteNonQuery() { return Run(c => c.ExecuteNonQuery()); }

        public object ExecuteScalar() { return Run(c => c.ExecuteScalar()); }

        // The command stays open with its reader; closing the reader closes the connection when
        // the caller asks for CommandBehavior.CloseConnection.
        public OleDbDataReader ExecuteReader(CommandBehavior behavior)
        {
            return new OleDbDataReader(OleDbException.Wrap(() => ToSQLite().ExecuteReader(behavior)));
        }

        public void Dispose() { }

        internal T Run<T>(Func<SQLiteCommand, T> call)
        {
            return OleDbException.Wrap(() => { using (var c = ToSQLite()) return call(c); });
        }

        // Access binds parameters by position and ignores their names: each @name outside a quoted
        // literal becomes "?" and takes the next parameter. Jet's COUNTER(1, 1) becomes an
        // auto-numbered INTEGER key. Jet types an iif() column as text when its branches mix text
        // and numbers (iif(a.Temperature=-1,'--',a.Temperature)); SQLite would type it per row.
        private SQLiteCommand ToSQLite()
        {
            string sql = Regex.Replace(CommandText, @"'(?:[^']|'')*'|@\w+", m => m.Value[0] == '@' ? "?" : m.Value);
            sql = Regex.Replace(sql, @"\bCOUNTER\s*\(\s*\d+\s*,\s*\d+\s*\)", "INTEGER", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\biif\s*\(", "''||iif(", RegexOptions.IgnoreCase);
            var cmd = new SQLiteCommand(sql, conn.Inner);
            foreach (var p in Parameters)
            {
                // A float is Access's Single: keep its 7 digits rather than the float-to-double noise.
                object value = p.Value is float ? (double)(decimal)(float)p.Value : p.Value;
                // Access keeps a date and time given as text as a date: store it in sortable form.
                string text = value as string;
                DateTime date;
                if (text != null && text.Contains(":") && (text.Contains("/") || text.Contains("-")) && DateTime.TryParse(text, out date))
                {
                    value = date.ToString("yyyy-MM-dd HH:mm:ss");
                }
                cmd.Parameters.Add(new SQLiteParameter { Value = value });
            }
            return cmd;
        }
    }

    public sealed class OleDbDataAdapter
    {
        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            SelectCommand = new OleDbCommand(selectCommandText, selectConnection);
        }

        public OleDbCommand SelectCommand { get; }

        public int Fill(DataTable dataTable)
        {
            return SelectCommand.Run(c => new SQLiteDataAdapter(c).Fill(dataTable));
        }

        public int Fill(DataSet dataSet)
        {
            return SelectCommand.Run(c => new SQLiteDataAdapter(c).Fill(dataSet));
        }
    }

    // No caller reads through it yet (AccessHelper.GetReader is unused): only the basics.
    public sealed class OleDbDataReader : IDisposable
    {
        private readonly SQLiteDataReader inner;

        internal OleDbDataReader(SQLiteDataReader reader) { inner = reader; }

        public object this[string name] { get { return inner[name]; } }

        public bool Read() { return OleDbException.Wrap(() => inner.Read()); }

        public void Close() { inner.Close(); }

        public void Dispose() { inner.Dispose(); }
    }

    public sealed class OleDbException : DbException
    {
        private OleDbException(Exception inner) : base(inner.Message, inner) { }

        internal static T Wrap<T>(Func<T> call)
        {
            try
            {
                return call();
            }
            catch (SQLiteException e)
            {
                throw new OleDbException(e);
            }
        }
    }
}
