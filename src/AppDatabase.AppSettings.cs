/*
 * Reads and writes single columns of the APPSETTINGS table in the system SQLite database, with one
 * getter or setter per setting. Every method opens its own SQLiteConnection on the same file path,
 * runs one statement, and disposes the connection at the end of its using block, so no connection
 * or cached value is shared between calls. Getters take the first row returned and fall back to a
 * per-setting default when the table is empty. Setters run an UPDATE with no WHERE clause and
 * return the affected-row count. No async method here awaits anything, so each one finishes on the
 * calling thread before its task is returned.
 */
using LorraRo.Models;
using Fallbacks;
using Newtonsoft.Json;
using SQLite;


namespace LorraRo
{
    public partial class AppDatabase
    {
        #region -    --------------- 18-09-2023 - Get Server Settings from Server - App GLobals Methods -----------------  

        /// <summary>
        /// For Page Background Image
        /// </summary>
        /// <returns></returns>
        public async Task<string> GetPageBackGroundPortraitImageFilename()
        {
            // The second constructor argument is sqlite-net's storeDateTimeAsTicks flag. Every
            // connection in this class passes true, so DateTime columns written here are stored as
            // ticks and read back in the same form. Keep the flag the same in every method so that
            // reads and writes agree on the format.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                // When this branch is not taken, the method returns the same default as it does
                // for an empty table, so callers get one value for both cases.
                if (conn != null)
                {
                    // Only this one column is selected. sqlite-net maps it by name onto the
                    // matching AppSettings property and leaves every other property at its
                    // default, so nothing else on this object holds real data.
                    List<AppSettings> existingapsettings = conn.Query<AppSettings>("SELECT PageBackGroundPortraitImageFilename FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                    // Count is 0 when APPSETTINGS has no row. LIMIT 1 caps it at 1, so passing
                    // this test means exactly one row was read.
                    if (existingapsettings.Count >= 1)
                    {
                        // The stored value is returned as it is, including null from a NULL
                        // column. The default below is used only when there is no row at all.
                        return existingapsettings[0].PageBackGroundPortraitImageFilename;
                    }
                    else
                    {
                        // Fallback for an empty table. It is the portrait constant, which differs
                        // from the landscape fallback used by the next method.
                        return GlobalStaticStringVariables.DEFAULT_PORTRAIT_BACKGROUND_IMAGE_NAME;
                    }
                }
                else
                {
                    return GlobalStaticStringVariables.DEFAULT_PORTRAIT_BACKGROUND_IMAGE_NAME;
                }
            }
        }


        /// <summary>
        /// For Page Background Image
        /// </summary>
        /// <returns></returns>
        public async Task<string> GetPageBackGroundLandscapeImageFilename()
        {
            // Same flow as the portrait getter: its own connection, a one-column read, and a
            // default when there is no row.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    // Only the landscape column is populated on the returned object, so the
                    // portrait property read from this list would be empty.
                    List<AppSettings> existingapsettings = conn.Query<AppSettings>("SELECT PageBackGroundLandscapeImageFilename FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                    if (existingapsettings.Count >= 1)
                    {
                        return existingapsettings[0].PageBackGroundLandscapeImageFilename;
                    }
                    else
                    {
                        // Landscape default, which is kept separate from the portrait one so the
                        // two orientations can have different fallback images.
                        return GlobalStaticStringVariables.DEFAULT_LANDSCAPE_BACKGROUND_IMAGE_NAME;
                    }
                }
                else
                {
                    return GlobalStaticStringVariables.DEFAULT_LANDSCAPE_BACKGROUND_IMAGE_NAME;
                }
            }
        }


        /// <summary>
        /// App Store URL
        /// </summary>
        /// <returns></returns>
        public async Task<string> GetAppStoreURL()
        {
            // Opens a fresh connection, so a URL saved by SaveAppStoreURL in an earlier call is
            // visible here without any cache to refresh.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    // Selects every column even though only AppStoreURL is used. The row is mapped
                    // onto a full AppSettings object.
                    List<AppSettings> apsettings = conn.Query<AppSettings>("SELECT * FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                    if (apsettings.Count >= 1)
                    {
                        return apsettings[0].AppStoreURL.Trim();
                    }
                    else
                    {
                        // Empty-table fallback. It is returned without trimming, so the constant
                        // is used exactly as it is defined.
                        return GlobalStaticStringVariables.DEFAULT_APPSTOREURL;
                    }
                }
                else
                {
                    return GlobalStaticStringVariables.DEFAULT_APPSTOREURL;
                }
            }
        }

        /// <summary>
        /// App Store URL
        /// </summary>
        /// <param name="AppStoreURL"></param>
        /// <returns></returns>
        public async Task<int> SaveAppStoreURL(string AppStoreURL)
        {
            // Writes the store URL into every APPSETTINGS row. The int result is the number of
            // rows changed.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    // The SQL is passed through GlobalFunctions.GetParamQueryString before it
                    // runs, and the trimmed URL is bound to the ? placeholder. With no WHERE
                    // clause, every row is updated, and the method returns 0 when the table is
                    // empty.
                    return conn.Execute(GlobalFunctions.GetParamQueryString("UPDATE APPSETTINGS SET AppStoreURL = ?"), new object[1] { AppStoreURL.Trim() });
                }
                else
                {
                    // Same 0 as the empty-table case, so a caller checking for a non-zero result
                    // treats both as nothing saved.
                    return 0;
                }
            }
        }




        /// <summary>
        /// upadate SystemSetUpDownloadCompletedStatus 
        /// </summary>
        /// <param name="SystemSetUpDownloadCompletedStatus"></param>
        /// <returns></returns> 
        public async Task<int> Update_SystemSetUpDownloadCompletedStatus(bool SystemSetUpDownloadCompletedStatus)
        {
            // Stores the system setup download flag, which Get_SystemSetUpDownloadCompletedStatus
            // reads back.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    // Unlike most setters in this class, this SQL string goes straight to Execute
                    // without GlobalFunctions.GetParamQueryString. sqlite-net binds the bool as an
                    // integer 1 or 0, and every row is updated.
                    return conn.Execute("UPDATE APPSETTINGS SET SystemSetUpDownloadCompletedStatus = ? ", new object[] { SystemSetUpDownloadCompletedStatus });
                }
                else
                {
                    // Returning 0 here means no row was written, the same as for an empty table.
                    return 0;
                }
            }
        }






        /// <summary>
        /// Reads the flag written by Update_SystemSetUpDownloadCompletedStatus. An empty table
        /// reads as false, that is, setup download not completed.
        /// </summary>
        public async Task<bool> Get_SystemSetUpDownloadCompletedStatus()
        {
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    // There is no LIMIT here, so every row is loaded and only the first is used.
                    // With a single row the result matches the LIMIT 1 getters; with several rows,
                    // the first one SQLite returns is used.
                    List<AppSettings> apsettings = conn.Query<AppSettings>("SELECT * FROM APPSETTINGS;", Array.Empty<object>());
                    if (apsettings.Count >= 1)
                    {
                        return apsettings[0].SystemSetUpDownloadCompletedStatus;
                    }
                    else
                    {
                        // The false default means a missing settings row is treated the same as a
                        // stored false.
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }


        /// <summary>
        /// upadate UserSetUpCompleted 
        /// </summary>
        /// <param name="UserSetUpCompleted"></param>
        /// <returns></returns> 
        public async Task<int> Update_UserSetUpCompletedStatus(bool UserSetUpCompleted)
        {
            // Stores the user setup flag, which Get_UserSetUpCompletedStatus reads back further
            // down in this file.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    // Passed to Execute directly, not through GlobalFunctions.GetParamQueryString.
                    // The bool is bound as a parameter and applies to every row.
                    return conn.Execute("UPDATE APPSETTINGS SET UserSetUpCompleted = ? ", new object[] { UserSetUpCompleted });
                }
                else
                {
                    return 0;
                }
            }
        }







        /// <summary>
        /// App's Service data server code
        /// </summary>
        /// <returns></returns>
        public async Task<int> GetServiceServerCode()
        {
            // Returns the stored service server code as an int.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    // Full-row read. Only ServiceServerCode is taken from the first row.
                    List<AppSettings> apsettings = conn.Query<AppSettings>("SELECT * FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                    if (apsettings.Count >= 1)
                    {
                        // The value is returned directly as an int, so a row that exists always
                        // supplies the stored code. DEFAULT_SERVICE_SERVER_CODE is used only for
                        // an empty table or the missing-connection branch.
                        return apsettings[0].ServiceServerCode;
                    }
                    else
                    {
                        return GlobalStaticIntegerVariables.DEFAULT_SERVICE_SERVER_CODE;
                    }
                }
                else
                {
                    return GlobalStaticIntegerVariables.DEFAULT_SERVICE_SERVER_CODE;
                }
            }
        }



        /// <summary>
        /// Writes the code read by GetServiceServerCode into every row. It returns 1 for a
        /// single-row table and 0 for an empty one.
        /// </summary>
        public async Task<int> SetServiceServerCode(int ServiceServerCode)
        {
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    // The int is bound to the ? placeholder after the SQL passes through
                    // GlobalFunctions.GetParamQueryString, the same route as the other numeric
                    // setters.
                    return conn.Execute(GlobalFunctions.GetParamQueryString("UPDATE APPSETTINGS SET ServiceServerCode = ?"), new object[1] { ServiceServerCode });
                }
                else
                {
                    return 0;
                }
            }
        }
        #endregion


        #region -    --------------- 18-09-2023 - Get Server Settings from Server - SITESETTINGS Methods -----------------  
        /// <summary>
        /// WebSiteCode
        /// </summary>
        /// <returns></returns>
        public async Task<int> GetWebSiteCode()
        {
            // Reads WebSiteCode with the same open, query, first-row and default flow as
            // GetServiceServerCode.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    List<AppSettings> apsettings = conn.Query<AppSettings>("SELECT * FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                    if (apsettings.Count >= 1)
                    {
                        // Returned directly as an int. DEFAULT_WEBSITE_CODE applies only when no
                        // row was read.
                        return apsettings[0].WebSiteCode;
                    }
                    else
                    {
                        return GlobalStaticIntegerVariables.DEFAULT_WEBSITE_CODE;
                    }
                }
                else
                {
                    return GlobalStaticIntegerVariables.DEFAULT_WEBSITE_CODE;
                }
            }
        }



        /// <summary>
        /// Counterpart of GetWebSiteCode. It updates every row and returns the number of rows
        /// changed, or 0 when the table is empty.
        /// </summary>
        public async Task<int> SetWebSiteCode(int WebSiteCode)
        {
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    return conn.Execute(GlobalFunctions.GetParamQueryString("UPDATE APPSETTINGS SET WebSiteCode = ?"), new object[1] { WebSiteCode });
                }
                else
                {
                    return 0;
                }
            }
        }
        #endregion

        #region -    --------------- AppPIN -----------------
        public async Task<string> GetAppPIN()
        {
            // This is one of only two readers in this class wrapped in try/catch. The other is
            // GetAppSettingsTableData. Any exception while opening the file or querying returns
            // DEFAULT_PIN instead of reaching the caller.
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
                {
                    if (conn != null)
                    {
                        // Only the AppPIN column is selected, so no other property on the mapped
                        // object is filled in.
                        List<AppSettings> apsettings = conn.Query<AppSettings>("SELECT AppPIN FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                        if (apsettings.Count >= 1)
                        {
                            // A NULL column comes back as null here. DEFAULT_PIN is not
                            // substituted in that case.
                            return apsettings[0].AppPIN;
                        }
                        else
                        {
                            return GlobalStaticStringVariables.DEFAULT_PIN;
                        }
                    }
                    else
                    {
                        return GlobalStaticStringVariables.DEFAULT_PIN;
                    }
                }
            }
            catch
            {
                // The catch has no exception variable, so the cause is discarded. The caller gets
                // the same value as for an empty table and cannot tell the two apart.
                return GlobalStaticStringVariables.DEFAULT_PIN;
            }
        }


        /// <summary>
        /// There is no try/catch here, unlike GetAppPIN, so a failing open or UPDATE throws to the
        /// caller.
        /// </summary>
        public async Task<int> SetAppPIN(string AppPIN)
        {
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    // The PIN is bound exactly as given, without trimming. This UPDATE changes
                    // only the AppPIN column; the column read by GetAppPinModifiedOnUTC is not set
                    // by this statement.
                    return conn.Execute(GlobalFunctions.GetParamQueryString("UPDATE APPSETTINGS SET AppPIN = ?"), new object[1] { AppPIN });
                }
                else
                {
                    return 0;
                }
            }
        }

        #endregion



        #region -    --------------- Logo File Names -----------------  
        /// <summary>
        /// Stores the logo file name that GetLorraRoLogoServerFileName returns. The value is
        /// written to every row as given, with no trimming or checks.
        /// </summary>
        public async Task<int> SaveLorraRologoFileName(string LorraRoLogoServerFileName)
        {
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    // Goes through GlobalFunctions.GetParamQueryString, and the name is bound to
                    // the single ? placeholder.
                    return conn.Execute(GlobalFunctions.GetParamQueryString("UPDATE APPSETTINGS SET LorraRoLogoServerFileName = ?"), new object[1] { LorraRoLogoServerFileName });
                }
                else
                {
                    return 0;
                }
            }
        }


        /// <summary>
        /// Stores the product logo name that GetProductLogoServerFileName returns. It writes every
        /// row and returns the number of rows changed.
        /// </summary>
        public async Task<int> SaveProductlogoFileName(string ProductlogoFileName)
        {
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    return conn.Execute(GlobalFunctions.GetParamQueryString("UPDATE APPSETTINGS SET ProductlogoFileName = ?"), new object[1] { ProductlogoFileName });
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Returns ProductlogoFileName from the first row, pairing with SaveProductlogoFileName.
        /// </summary>
        public async Task<string> GetProductLogoServerFileName()
        {
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    List<AppSettings> apsettings = conn.Query<AppSettings>("SELECT * FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                    if (apsettings.Count >= 1)
                    {
                        // Returned as stored. DefaultProductlogoFileName is used only when there
                        // is no row.
                        return apsettings[0].ProductlogoFileName;
                    }
                    else
                    {
                        return GlobalStaticStringVariables.DefaultProductlogoFileName;
                    }
                }
                else
                {
                    return GlobalStaticStringVariables.DefaultProductlogoFileName;
                }
            }
        }


        /// <summary>
        /// Returns LorraRoLogoServerFileName from the first row, pairing with
        /// SaveLorraRologoFileName.
        /// </summary>
        public async Task<string> GetLorraRoLogoServerFileName()
        {
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    List<AppSettings> apsettings = conn.Query<AppSettings>("SELECT * FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                    if (apsettings.Count >= 1)
                    {
                        // Returned as stored, with no trimming, mirroring how the name was saved.
                        return apsettings[0].LorraRoLogoServerFileName;
                    }
                    else
                    {
                        return GlobalStaticStringVariables.DefaultLorraRoLogoServerFileName;
                    }
                }
                else
                {
                    return GlobalStaticStringVariables.DefaultLorraRoLogoServerFileName;
                }
            }
        }
        #endregion




        #region -    --------------- AppPassword -----------------  
        /// <summary>
        /// AppPassword
        /// </summary>
        /// <returns></returns>
        public async Task<string> GetAppPassword()
        {
            // Reads the password column through a full-row query and returns it untouched.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    List<AppSettings> apsettings = conn.Query<AppSettings>("SELECT * FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                    if (apsettings.Count >= 1)
                    {
                        return apsettings[0].AppPassword;
                    }
                    else
                    {
                        // Empty-table fallback. It is also the value returned from the
                        // missing-connection branch below.
                        return GlobalStaticStringVariables.DEFAULT_APP_PASSWORD;
                    }
                }
                else
                {
                    return GlobalStaticStringVariables.DEFAULT_APP_PASSWORD;
                }
            }
        }


        /// <summary>
        /// Pairs with GetAppPassword and writes every row. Unlike GetAppPIN and SetAppPIN, neither
        /// this setter nor its getter has a try/catch, so failures propagate.
        /// </summary>
        public async Task<int> SetAppPassword(string AppPassword)
        {
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    // Only AppPassword is changed. The column read by GetAppPassWordModifiedOnUTC
                    // is not set by this statement.
                    return conn.Execute(GlobalFunctions.GetParamQueryString("UPDATE APPSETTINGS SET AppPassword = ?"), new object[1] { AppPassword });
                }
                else
                {
                    return 0;
                }
            }
        }
        #endregion




        #region -    --------------- AppPassWordModifiedOn -----------------  
        /// <summary>
        /// AppPASSWORDModifiedOn
        /// </summary>
        /// <returns></returns>
        public async Task<DateTime?> GetAppPassWordModifiedOnUTC()
        {
            // The timestamp is stored as ticks because of the connection flag, and sqlite-net
            // converts it back into a DateTime on read.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    List<AppSettings> apsettings = conn.Query<AppSettings>("SELECT * FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                    if (apsettings.Count >= 1)
                    {
                        // The mapped property is returned as read. DefaultAppPassWordModifiedOnUTC
                        // is used only for an empty table or the missing-connection branch.
                        return apsettings[0].AppPassWordModifiedOnUTC;
                    }
                    else
                    {
                        return GlobalStaticDateVariables.DefaultAppPassWordModifiedOnUTC;
                    }
                }
                else
                {
                    return GlobalStaticDateVariables.DefaultAppPassWordModifiedOnUTC;
                }
            }
        }
        #endregion


        #region -    --------------- AppPINModifiedOn -----------------  
        /// <summary>
        /// AppPINModifiedOn
        /// </summary>
        /// <returns></returns>
        public async Task<DateTime?> GetAppPinModifiedOnUTC()
        {
            // Same pattern as the password timestamp getter, but for the PIN column. Its fallback
            // is DefaultAppPINModifiedOnUTC.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    List<AppSettings> apsettings = conn.Query<AppSettings>("SELECT * FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                    if (apsettings.Count >= 1)
                    {
                        return apsettings[0].AppPinModifiedOnUTC;
                    }
                    else
                    {
                        return GlobalStaticDateVariables.DefaultAppPINModifiedOnUTC;
                    }
                }
                else
                {
                    return GlobalStaticDateVariables.DefaultAppPINModifiedOnUTC;
                }
            }
        }

        #endregion

        #region ------ LAST APP LOGGED ON UTC -------
        /// <summary>
        /// LAST APP LOGGED ON UTC
        /// </summary>
        /// <returns></returns>
        public async Task<DateTime?> GetLastAppLoggedUTC()
        {
            // Reads the value stamped by UpdateLastAppLogged.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    List<AppSettings> apsettings = conn.Query<AppSettings>("SELECT * FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                    if (apsettings.Count >= 1)
                    {
                        return apsettings[0].LastAppLoggedOnUTC;
                    }
                    else
                    {
                        // Fallback for an empty table. GetLastAppUsedOnUTC,
                        // GetLastApploginFailedOnUTC and both sync-date getters below reuse the
                        // same constant.
                        return GlobalStaticDateVariables.DefaultLastAppLoggedOnUTC;
                    }
                }
                else
                {
                    return GlobalStaticDateVariables.DefaultLastAppLoggedOnUTC;
                }
            }
        }

        /// <summary>
        /// LAST APP LOGGED ON UTC
        /// </summary>
        /// <returns></returns>
        public async Task<int> UpdateLastAppLogged()
        {
            // Records the current time as the last logged-on moment. The result is the number of
            // rows changed.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    // DateTime.UtcNow is taken when Execute is called and bound as a parameter.
                    // With storeDateTimeAsTicks set to true, it is stored as a tick count.
                    return conn.Execute(GlobalFunctions.GetParamQueryString("UPDATE APPSETTINGS SET LastAppLoggedOnUTC = ?"), new object[1] { DateTime.UtcNow });
                }
                else
                {
                    return 0;
                }
            }
        }

        #endregion

        #region ------ LAST ACCESSED ON UTC -------
        /// <summary>
        /// LAST ACCESSED ON UTC
        /// </summary>
        /// <returns></returns>
        public async Task<DateTime?> GetLastAppUsedOnUTC()
        {
            // Reads the value stamped by UpdateLastAppUsed.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    List<AppSettings> apsettings = conn.Query<AppSettings>("SELECT * FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                    if (apsettings.Count >= 1)
                    {
                        return apsettings[0].LastAppUsedOnUTC;
                    }
                    else
                    {
                        // Uses DefaultLastAppLoggedOnUTC rather than a separate last-used default,
                        // so an empty table gives the same date as GetLastAppLoggedUTC.
                        return GlobalStaticDateVariables.DefaultLastAppLoggedOnUTC;
                    }
                }
                else
                {
                    return GlobalStaticDateVariables.DefaultLastAppLoggedOnUTC;
                }
            }
        }

        /// <summary>
        /// LAST ACCESSED ON UTC
        /// </summary>
        /// <returns></returns>
        public async Task<int> UpdateLastAppUsed()
        {
            // Stamps the current UTC time into LastAppUsedOnUTC on every row. It returns 0 if the
            // table is empty.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    // Same parameterised path and tick storage as UpdateLastAppLogged. Only the
                    // target column differs.
                    return conn.Execute(GlobalFunctions.GetParamQueryString("UPDATE APPSETTINGS SET LastAppUsedOnUTC = ?"), new object[1] { DateTime.UtcNow });
                }
                else
                {
                    return 0;
                }
            }
        }
        #endregion

        #region ------ LAST APP Login Failed ON UTC -------
        /// <summary>
        /// LAST APP Login Failed ON UTC
        /// </summary>
        /// <returns></returns>
        public async Task<DateTime?> GetLastApploginFailedOnUTC()
        {
            // Reads the timestamp that UpdateLoginfailed sets together with the failure count.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    List<AppSettings> apsettings = conn.Query<AppSettings>("SELECT * FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                    if (apsettings.Count >= 1)
                    {
                        return apsettings[0].LastAppLoginFailedOnUTC;
                    }
                    else
                    {
                        // Also falls back to DefaultLastAppLoggedOnUTC, shared with the other date
                        // getters here.
                        return GlobalStaticDateVariables.DefaultLastAppLoggedOnUTC;
                    }
                }
                else
                {
                    return GlobalStaticDateVariables.DefaultLastAppLoggedOnUTC;
                }
            }
        }


        /// <summary>
        /// TotalLoginFailedCounts
        /// </summary>
        /// <returns></returns>
        public async Task<int> GetTotalLoginFailedCounts()
        {
            // Reads the failure counter that UpdateLoginfailed increments.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    List<AppSettings> apsettings = conn.Query<AppSettings>("SELECT * FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                    if (apsettings.Count >= 1)
                    {
                        // The counter is returned as an int. This file has no method that resets
                        // it; it only grows through UpdateLoginfailed.
                        return apsettings[0].TotalLoginFailedCounts;
                    }
                    else
                    {
                        // Empty-table fallback. UpdateLoginfailed does not use this default when
                        // computing the next value.
                        return GlobalStaticIntegerVariables.DefaultTotalLoginFailedCounts;
                    }
                }
                else
                {
                    return GlobalStaticIntegerVariables.DefaultTotalLoginFailedCounts;
                }
            }
        }


        /// <summary>
        /// Records a failed login and increments the failed login count
        /// </summary>
        /// <returns></returns>
        public async Task<int> UpdateLoginfailed()
        {
            // The outer connection is opened first and is used only for the final UPDATE.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    // Starts at 0 and stays 0 when no row is found. In that case the UPDATE below
                    // also matches no row, and the method returns 0.
                    int loginfailed = 0;
                    // A second connection to the same file reads the current count while the outer
                    // one is still open. It is disposed before the UPDATE runs on conn.
                    using (SQLiteConnection conn2 = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
                    {
                        if (conn2 != null)
                        {
                            // Only TotalLoginFailedCounts is selected, so the other properties of
                            // the mapped row are not filled in.
                            List<AppSettings> appsettings = conn2.Query<AppSettings>("SELECT TotalLoginFailedCounts FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                            if (appsettings.Count >= 1)
                            {
                                // The next value is one more than the stored count. Example: a
                                // stored count of 2 gives 3, which is then written along with the
                                // current time.
                                loginfailed = appsettings[0].TotalLoginFailedCounts + 1;
                            }
                        }
                    }
                    // A single statement sets both the failure timestamp and the incremented
                    // count, so the two columns change together. The return value is the number of
                    // rows changed.
                    return conn.Execute(GlobalFunctions.GetParamQueryString("UPDATE APPSETTINGS SET LastAppLoginFailedOnUTC = ?, TotalLoginFailedCounts = ?"), new object[] { DateTime.UtcNow, loginfailed });
                }
                else
                {
                    return 0;
                }
            }
        }
        #endregion

        #region ------ Biometric Verification To Enable toggle Next Run Default ------ ----    --------------- IsFingerPrintEnabled -----------------  

        /// <summary>
        /// upadate IsFingerPrintEnabled 
        /// </summary>
        /// <param name="IsFingerPrintEnabled"></param>
        /// <returns></returns>
        public async Task<int> Update_IsFingerPrintEnabled(bool IsFingerPrintEnabled)
        {
            // Stores the fingerprint flag that GetFingerPrintAvailabilityStatus reads back.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    // Like the other two setup and flag writers above, this bypasses
                    // GlobalFunctions.GetParamQueryString. The bool is bound directly and applied
                    // to every row.
                    return conn.Execute("UPDATE APPSETTINGS SET IsFingerPrintEnabled = ? ", new object[] { IsFingerPrintEnabled });
                }
                else
                {
                    return 0;
                }
            }
        }



        /// <summary>
        /// FingerPrintAvailabilityStatus
        /// </summary>
        /// <returns></returns>
        public async Task<bool> GetFingerPrintAvailabilityStatus()
        {
            // Returns the stored IsFingerPrintEnabled column, the value written by
            // Update_IsFingerPrintEnabled.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    List<AppSettings> apsettings = conn.Query<AppSettings>("SELECT * FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                    if (apsettings.Count >= 1)
                    {
                        return apsettings[0].IsFingerPrintEnabled;
                    }
                    else
                    {
                        // With no row the flag reads as false, so fingerprint use is off until a
                        // row stores true.
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// GetUserSetUpCompletedPageNavigationStatus 
        /// </summary>
        /// <returns></returns>
        public async Task<bool> Get_UserSetUpCompletedStatus()
        {
            // Reads the flag written by Update_UserSetUpCompletedStatus.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    List<AppSettings> apsettings = conn.Query<AppSettings>("SELECT * FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                    if (apsettings.Count >= 1)
                    {
                        return apsettings[0].UserSetUpCompleted;
                    }
                    else
                    {
                        // An empty table reads as setup not completed, the same default as
                        // Get_SystemSetUpDownloadCompletedStatus.
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }


        /// <summary>
        /// User Selected App Language
        /// </summary>
        /// <param name="UserSelectedAppLanguage"></param>
        /// <returns></returns> 
        public async Task<int> SetAppUserLanguage(string UserSelectedAppLanguage)
        {
            // Stores the chosen language string as given, in every row. It returns the number of
            // rows changed.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    return conn.Execute(GlobalFunctions.GetParamQueryString("UPDATE APPSETTINGS SET UserSelectedAppLanguage = ?"), new object[1] { UserSelectedAppLanguage });
                }
                else
                {
                    return 0;
                }
            }
        }



        /// <summary>
        /// GetAppUserLanguage
        /// </summary>
        /// <returns></returns>
        public async Task<string> GetAppUserLanguage()
        {
            // Returns UserSelectedAppLanguage from the first row. A NULL column comes back as
            // null, not as DefaultAppLanguage.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    List<AppSettings> apsettings = conn.Query<AppSettings>("SELECT * FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                    if (apsettings.Count >= 1)
                    {
                        return apsettings[0].UserSelectedAppLanguage;
                    }
                    else
                    {
                        return GlobalStaticStringVariables.DefaultAppLanguage;
                    }

                }
                else
                {
                    return GlobalStaticStringVariables.DefaultAppLanguage;
                }
            }
        }





        /// <summary>
        /// IsAppEnabled
        /// </summary>
        /// <returns></returns>
        public async Task<bool> IsAppEnabled()
        {
            // Returns the AppStatus column as a bool.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    List<AppSettings> apsettings = conn.Query<AppSettings>("SELECT * FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                    if (apsettings.Count >= 1)
                    {
                        return apsettings[0].AppStatus;
                    }
                    else
                    {
                        // An empty table reads as enabled. Only a stored false in AppStatus makes
                        // this method return false.
                        return true;
                    }

                }
                else
                {
                    return true;
                }
            }
        }
        #endregion


        #region ------ LAST DATA SYNCED UPTO DATE -------
        /// <summary>
        /// LAST DATA SYNCED UPTO DATE
        /// </summary>
        /// <returns></returns>
        public async Task<DateTime?> GetLastDATASyncedUpto()
        {
            // Read-only in this file; no method here writes LastDATASyncedUpto.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    List<AppSettings> apsettings = conn.Query<AppSettings>("SELECT * FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                    if (apsettings.Count >= 1)
                    {
                        return apsettings[0].LastDATASyncedUpto;
                    }
                    else
                    {
                        // Falls back to DefaultLastAppLoggedOnUTC, the shared default date.
                        return GlobalStaticDateVariables.DefaultLastAppLoggedOnUTC;
                    }

                }
                else
                {
                    return GlobalStaticDateVariables.DefaultLastAppLoggedOnUTC;
                }
            }
        }



        /// <summary>
        /// LAST DATA SYNCED ON LOCAL DATE
        /// </summary>
        /// <returns></returns>
        public async Task<DateTime?> GetLastDATASyncedOn()
        {
            // Reads LastDATASyncedOn with the same flow and the same shared default as
            // GetLastDATASyncedUpto.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    List<AppSettings> apsettings = conn.Query<AppSettings>("SELECT * FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                    if (apsettings.Count >= 1)
                    {
                        return apsettings[0].LastDATASyncedOn;
                    }
                    else
                    {
                        return GlobalStaticDateVariables.DefaultLastAppLoggedOnUTC;
                    }

                }
                else
                {
                    return GlobalStaticDateVariables.DefaultLastAppLoggedOnUTC;
                }
            }
        }
        #endregion


        #region  -------  GENDER  -------
        /// <summary>
        /// App Settings Table Data
        /// </summary>
        /// <returns></returns>
        internal AppSettings GetAppSettingsTableData()
        {
            // Synchronous and internal, unlike the async getters. It returns the whole first
            // AppSettings row, or SettingsHolder.Settings when the table is empty, when the
            // missing-connection branch is taken, or when anything throws.
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
                {
                    if (conn != null)
                    {
                        // There is no LIMIT, so every row is loaded before the first is taken.
                        // With several rows, the first one SQLite returns is used.
                        List<AppSettings> apsettings = conn.Query<AppSettings>("SELECT * FROM APPSETTINGS", Array.Empty<object>());

                        // Count() here is the LINQ extension. On a List it gives the same number
                        // as the Count property used elsewhere.
                        if (apsettings.Count() >= 1)
                        {
                            return apsettings[0];
                        }
                        else
                        {
                            return SettingsHolder.Settings;
                        }
                    }
                    else
                    {
                        return SettingsHolder.Settings;
                    }
                }
            }
            catch
            {
                // The exception is swallowed, and callers get SettingsHolder.Settings just as they
                // would for an empty table.
                return SettingsHolder.Settings;
            }
        }



        /// <summary>
        /// App Settings Data
        /// </summary>
        /// <returns></returns>
        public async Task<AppSettings> GetAppSettingsData()
        {
            // Async full-row reader whose fallback differs from GetAppSettingsTableData. It
            // returns a new AppSettings instead of SettingsHolder.Settings, and it has no
            // try/catch, so errors propagate.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    List<AppSettings> existingapsettings = conn.Query<AppSettings>("SELECT * FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                    if (existingapsettings.Count >= 1)
                    {
                        return existingapsettings[0];
                    }
                    else
                    {
                        // A fresh object with the property defaults from the AppSettings type, not
                        // the values from SettingsHolder.
                        return new AppSettings();
                    }
                }
                else
                {
                    return new AppSettings();
                }
            }
        }



        /// <summary>
        /// UserID
        /// </summary>
        /// <returns></returns>
        public async Task<string> GetUserID()
        {
            // Returns UserID from the first row, pairing with SaveUserID.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    List<AppSettings> apsettings = conn.Query<AppSettings>("SELECT * FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                    if (apsettings.Count >= 1)
                    {
                        return apsettings[0].UserID;
                    }
                    else
                    {
                        // Empty-table fallback, also returned from the missing-connection branch.
                        return GlobalStaticStringVariables.DefaultUserID;
                    }
                }
                else
                {
                    return GlobalStaticStringVariables.DefaultUserID;
                }
            }
        }



        /// <summary>
        /// Writes the user id as given into every row. It returns 0 if the table has no row.
        /// </summary>
        public async Task<int> SaveUserID(string UserID)
        {
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    return conn.Execute(GlobalFunctions.GetParamQueryString("UPDATE APPSETTINGS SET UserID = ?"), new object[1] { UserID });
                }
                else
                {
                    return 0;
                }
            }
        }




        /// <summary>
        /// Gender Is Male
        /// </summary>
        /// <returns></returns>
        public async Task<bool> IsMale()
        {
            // Returns the stored IsMale flag.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    List<AppSettings> apsettings = conn.Query<AppSettings>("SELECT * FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                    if (apsettings.Count >= 1)
                    {
                        return apsettings[0].IsMale;
                    }
                    else
                    {
                        // With no row, the flag defaults to true.
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
        }



        /// <summary>
        /// upadate IsMale 
        /// </summary>
        /// <param name="IsMale"></param>
        /// <returns></returns> 
        public async Task<int> UpdateGender_IsMale(bool IsMale)
        {
            // Stores the IsMale flag that IsMale reads back.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    // Unlike the other bool setters in this class, this one goes through
                    // GlobalFunctions.GetParamQueryString. The bool is still bound as a ?
                    // parameter.
                    return conn.Execute(GlobalFunctions.GetParamQueryString("UPDATE APPSETTINGS SET IsMale = ?"), new object[1] { IsMale });
                }
                else
                {
                    return 0;
                }
            }
        }
        #endregion






        #region -    --------------- Security Question 1st -----------------  
        /// <summary>
        /// get SecurityQuestion1
        /// </summary>
        /// <returns></returns>
        public async Task<string> GetSecurityQuestion1()
        {
            // Reads only the SecurityQuestion1 column, the value written by SetSecurityQuestion1.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    List<AppSettings> apsettings = conn.Query<AppSettings>("SELECT SecurityQuestion1 FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                    if (apsettings.Count >= 1)
                    {
                        // Returned as stored. DefaultSecurityQuestion1 is used only when no row
                        // exists.
                        return apsettings[0].SecurityQuestion1;
                    }
                    else
                    {
                        return GlobalStaticStringVariables.DefaultSecurityQuestion1;
                    }
                }
                else
                {
                    return GlobalStaticStringVariables.DefaultSecurityQuestion1;
                }
            }
        }


        /// <summary>
        /// upadate SecurityQuestion1 
        /// </summary>
        /// <param name="SecurityQuestion1"></param>
        /// <returns></returns> 
        public async Task<int> SetSecurityQuestion1(string SecurityQuestion1)
        {
            // Writes the first question into every row and returns the number of rows changed.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    return conn.Execute(GlobalFunctions.GetParamQueryString("UPDATE APPSETTINGS SET SecurityQuestion1 = ?"), new object[1] { SecurityQuestion1 });
                }
                else
                {
                    return 0;
                }
            }
        }
        #endregion


        #region -    --------------- Security Question 2nd -----------------  
        /// <summary>
        /// get SecurityQuestion2
        /// </summary>
        /// <returns></returns>
        public async Task<string> GetSecurityQuestion2()
        {
            // Same one-column pattern as GetSecurityQuestion1, but for the second question and its
            // own default.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    List<AppSettings> apsettings = conn.Query<AppSettings>("SELECT SecurityQuestion2 FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                    if (apsettings.Count >= 1)
                    {
                        return apsettings[0].SecurityQuestion2;
                    }
                    else
                    {
                        return GlobalStaticStringVariables.DefaultSecurityQuestion2;
                    }
                }
                else
                {
                    return GlobalStaticStringVariables.DefaultSecurityQuestion2;
                }
            }
        }

        /// <summary>
        /// Counterpart of GetSecurityQuestion2. It writes every row and returns 0 for an empty
        /// table.
        /// </summary>
        public async Task<int> SetSecurityQuestion2(string SecurityQuestion2)
        {
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    return conn.Execute(GlobalFunctions.GetParamQueryString("UPDATE APPSETTINGS SET SecurityQuestion2 = ?"), new object[1] { SecurityQuestion2 });
                }
                else
                {
                    return 0;
                }
            }
        }
        #endregion



        #region -    --------------- Security Answer 1st -----------------  
        /// <summary>
        /// get SecurityAnswer1
        /// </summary>
        /// <returns></returns>
        public async Task<string> GetSecurityAnswer1()
        {
            // Reads only SecurityAnswer1. Any comparison against user input happens in the caller.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    List<AppSettings> apsettings = conn.Query<AppSettings>("SELECT SecurityAnswer1 FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                    if (apsettings.Count >= 1)
                    {
                        // The answer is returned exactly as stored, with no trimming or case
                        // change.
                        return apsettings[0].SecurityAnswer1;
                    }
                    else
                    {
                        return GlobalStaticStringVariables.DefaultSecurityAnswer1;
                    }
                }
                else
                {
                    return GlobalStaticStringVariables.DefaultSecurityAnswer1;
                }
            }
        }


        /// <summary>
        /// upadate SecurityAnswer1 
        /// </summary>
        /// <param name="SecurityAnswer1"></param>
        /// <returns></returns> 
        public async Task<int> SetSecurityAnswer1(string SecurityAnswer1)
        {
            // Writes the answer as given, without trimming, into every row. The getter returns the
            // same string unchanged.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    return conn.Execute(GlobalFunctions.GetParamQueryString("UPDATE APPSETTINGS SET SecurityAnswer1 = ?"), new object[1] { SecurityAnswer1 });
                }
                else
                {
                    return 0;
                }
            }
        }
        #endregion



        #region -    --------------- Security Answer 2nd -----------------  
        /// <summary>
        /// get SecurityAnswer2
        /// </summary>
        /// <returns></returns>
        public async Task<string> GetSecurityAnswer2()
        {
            // One-column read of SecurityAnswer2, with DefaultSecurityAnswer2 when there is no
            // row.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    List<AppSettings> apsettings = conn.Query<AppSettings>("SELECT SecurityAnswer2 FROM APPSETTINGS LIMIT 1;", Array.Empty<object>());
                    if (apsettings.Count >= 1)
                    {
                        return apsettings[0].SecurityAnswer2;
                    }
                    else
                    {
                        return GlobalStaticStringVariables.DefaultSecurityAnswer2;
                    }
                }
                else
                {
                    return GlobalStaticStringVariables.DefaultSecurityAnswer2;
                }
            }
        }


        /// <summary>
        /// upadate SecurityAnswer2 
        /// </summary>
        /// <param name="SecurityAnswer2"></param>
        /// <returns></returns> 
        public async Task<int> SetSecurityAnswer2(string SecurityAnswer2)
        {
            // Counterpart of GetSecurityAnswer2. It stores the value unmodified in every row and
            // returns the number of rows changed.
            using (SQLiteConnection conn = new SQLiteConnection(AppGlobal.GetAppInternalDataPath(AppPathType.System, GlobalStaticStringVariables.SystemDatabaseFilename), true))
            {
                if (conn != null)
                {
                    return conn.Execute(GlobalFunctions.GetParamQueryString("UPDATE APPSETTINGS SET SecurityAnswer2 = ?"), new object[1] { SecurityAnswer2 });
                }
                else
                {
                    return 0;
                }
            }
        }
        #endregion


        private sealed partial class ServerEndpointInfo
        {
            public string ipaddress;
            public string xmlstring;
        }
    }
}
