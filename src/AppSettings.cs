/*
 * Holds the one settings row that the local database keeps in APPSETTINGS. A new instance carries
 * the defaults from the GlobalStatic*Variables classes, and it is this instance that AppDatabase
 * inserts when it first builds the database and that SettingsHolder hands out. Properties with no
 * initialiser start at their type's default, so the bools not set to true start false.
 */
using SQLite;

namespace LorraRo
{
    /// <summary>
    /// The one row of APPSETTINGS. It is read through connections that store dates as ticks.
    /// </summary>
    [Table("APPSETTINGS")]
    public class AppSettings
    {
        /// <summary>
        /// Both background image names default to "".
        /// </summary>
        public string PageBackGroundPortraitImageFilename { get; set; } = GlobalStaticStringVariables.DEFAULT_PORTRAIT_BACKGROUND_IMAGE_NAME;
        public string PageBackGroundLandscapeImageFilename { get; set; } = GlobalStaticStringVariables.DEFAULT_LANDSCAPE_BACKGROUND_IMAGE_NAME;
        public string AppStoreURL { get; set; } = GlobalStaticStringVariables.DEFAULT_APPSTOREURL;
        public bool SystemSetUpDownloadCompletedStatus { get; set; }
        public bool UserSetUpCompleted { get; set; }
        /// <summary>
        /// Stored as the int value of LorraRoServers.services_lorraro_com unless changed.
        /// </summary>
        public int ServiceServerCode { get; set; } = GlobalStaticIntegerVariables.DEFAULT_SERVICE_SERVER_CODE;
        public int WebSiteCode { get; set; } = GlobalStaticIntegerVariables.DEFAULT_WEBSITE_CODE;
        public string AppPIN { get; set; } = GlobalStaticStringVariables.DEFAULT_PIN;
        public string LorraRoLogoServerFileName { get; set; } = GlobalStaticStringVariables.DefaultLorraRoLogoServerFileName;
        public string ProductlogoFileName { get; set; } = GlobalStaticStringVariables.DefaultProductlogoFileName;
        public string AppPassword { get; set; } = GlobalStaticStringVariables.DEFAULT_APP_PASSWORD;
        /// <summary>
        /// These dates are nullable but start at DateTime.MinValue, not null, so a never-set date
        /// reads as MinValue.
        /// </summary>
        public DateTime? AppPassWordModifiedOnUTC { get; set; } = GlobalStaticDateVariables.DefaultAppPassWordModifiedOnUTC;
        public DateTime? AppPinModifiedOnUTC { get; set; } = GlobalStaticDateVariables.DefaultAppPINModifiedOnUTC;
        public DateTime? LastAppLoggedOnUTC { get; set; } = GlobalStaticDateVariables.DefaultLastAppLoggedOnUTC;
        /// <summary>
        /// The last-used and last-failed times reuse the last-logged-on default, DateTime.MinValue.
        /// </summary>
        public DateTime? LastAppUsedOnUTC { get; set; } = GlobalStaticDateVariables.DefaultLastAppLoggedOnUTC;
        public DateTime? LastAppLoginFailedOnUTC { get; set; } = GlobalStaticDateVariables.DefaultLastAppLoggedOnUTC;
        /// <summary>
        /// The failed-login count starts at 0.
        /// </summary>
        public int TotalLoginFailedCounts { get; set; } = GlobalStaticIntegerVariables.DefaultTotalLoginFailedCounts;
        public bool IsFingerPrintEnabled { get; set; }
        public string UserSelectedAppLanguage { get; set; } = GlobalStaticStringVariables.DefaultAppLanguage;
        /// <summary>
        /// AppStatus and IsMale are the only bools that start true.
        /// </summary>
        public bool AppStatus { get; set; } = true;
        /// <summary>
        /// Both sync dates also start at DateTime.MinValue.
        /// </summary>
        public DateTime? LastDATASyncedUpto { get; set; } = GlobalStaticDateVariables.DefaultLastAppLoggedOnUTC;
        public DateTime? LastDATASyncedOn { get; set; } = GlobalStaticDateVariables.DefaultLastAppLoggedOnUTC;
        public string UserID { get; set; } = GlobalStaticStringVariables.DefaultUserID;
        public bool IsMale { get; set; } = true;
        public string SecurityQuestion1 { get; set; } = GlobalStaticStringVariables.DefaultSecurityQuestion1;
        public string SecurityQuestion2 { get; set; } = GlobalStaticStringVariables.DefaultSecurityQuestion2;
        public string SecurityAnswer1 { get; set; } = GlobalStaticStringVariables.DefaultSecurityAnswer1;
        public string SecurityAnswer2 { get; set; } = GlobalStaticStringVariables.DefaultSecurityAnswer2;
    }
}
