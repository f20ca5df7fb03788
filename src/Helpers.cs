using SQLite;

namespace LorraRo.Helpers
{
    /// <summary>
    /// Where the local database lives: the system database that also holds APPSETTINGS.
    /// </summary>
    public static class Constants
    {
        public const SQLiteOpenFlags Flags = SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.SharedCache;

        public static string DatabasePath => AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename);
    }
}
