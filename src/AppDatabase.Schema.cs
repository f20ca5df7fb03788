using Fallbacks;
using SQLite;

namespace LorraRo
{
    public partial class AppDatabase
    {
        private static readonly object SchemaLock = new object();

        /// <summary>
        /// Makes the local database, with its one row per table, when its file does not exist yet.
        /// </summary>
        public AppDatabase()
        {
            lock (SchemaLock)
            {
                var path = Helpers.Constants.DatabasePath;
                if (File.Exists(path))
                    return;

                Directory.CreateDirectory(Path.GetDirectoryName(path)!);
                using var conn = new SQLiteConnection(path, true);
                using var schema = new StreamReader(typeof(AppDatabase).Assembly.GetManifestResourceStream("LorraRo.Schema.sql")!);
                conn.CreateTable<AppSettings>();
                conn.Insert(SettingsHolder.Settings);
                SQLitePCL.raw.sqlite3_exec(conn.Handle, schema.ReadToEnd());
                conn.Execute("INSERT INTO UserLocation (droid_id) VALUES (?)", HelpDB.SensorID);
            }
        }

        /// <summary>
        /// Ends a call. Every call shares sqlite-net's one pooled connection for the file, so it stays open for the calls still running.
        /// </summary>
        protected Task CloseDataBaseAsync(SQLiteAsyncConnection db) => Task.CompletedTask;
    }
}
