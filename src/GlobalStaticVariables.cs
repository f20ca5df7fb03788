namespace LorraRo
{
    /// <summary>
    /// Defaults the settings getters return when APPSETTINGS holds no row.
    /// </summary>
    public static class GlobalStaticStringVariables
    {
        public const string SystemDatabaseFilename = "SYSDATA.db3";
        public const string DEFAULT_PORTRAIT_BACKGROUND_IMAGE_NAME = "";
        public const string DEFAULT_LANDSCAPE_BACKGROUND_IMAGE_NAME = "";
        public const string DEFAULT_APPSTOREURL = "";
        public const string DEFAULT_PIN = "";
        public const string DEFAULT_APP_PASSWORD = "";
        public const string DefaultProductlogoFileName = "";
        public const string DefaultLorraRoLogoServerFileName = "";
        public const string DefaultAppLanguage = "en";
        public const string DefaultUserID = "";
        public const string DefaultSecurityQuestion1 = "";
        public const string DefaultSecurityQuestion2 = "";
        public const string DefaultSecurityAnswer1 = "";
        public const string DefaultSecurityAnswer2 = "";
    }

    public static class GlobalStaticIntegerVariables
    {
        public const int DEFAULT_SERVICE_SERVER_CODE = (int)LorraRoServers.services_lorraro_com;
        public const int DEFAULT_WEBSITE_CODE = (int)LorraRoWebSite.lorraro_com;
        public const int DefaultTotalLoginFailedCounts = 0;
    }

    /// <summary>
    /// A date never set reads as DateTime.MinValue.
    /// </summary>
    public static class GlobalStaticDateVariables
    {
        public static readonly DateTime DefaultAppPassWordModifiedOnUTC = DateTime.MinValue;
        public static readonly DateTime DefaultAppPINModifiedOnUTC = DateTime.MinValue;
        public static readonly DateTime DefaultLastAppLoggedOnUTC = DateTime.MinValue;
    }

    public static class GlobalFunctions
    {
        /// <summary>
        /// The settings SQL already takes its values as '?' parameters, so it is run as written.
        /// </summary>
        public static string GetParamQueryString(string sql) => sql;
    }
}
