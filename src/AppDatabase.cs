/*
 * Reads and writes the app's stored settings, version data, ad identifiers and user location in an
 * SQLite database through sqlite-net async connections. Every method opens its own connection with
 * OpenDataBaseAsync, runs its statement against either the SMsData or the UserLocation table, and
 * passes the connection to CloseDataBaseAsync before returning, so no connection is shared between
 * calls. Most updates carry no WHERE clause and the reads take the first value returned, so both
 * tables are used as single-row records. The IP-location methods fetch a table from an online
 * service, copy its fields into UserLocation, then record sync and server-contact times in SMsData
 * through the update methods further down.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace LorraRo
{
    public partial class AppDatabase
    {
        /// <summary>
        /// Delegates to the extreme-ip-lookup.com variant, so callers get that service's field
        /// mapping; pointing it at another UpdateUserLocationFrom method changes which columns are
        /// filled and which become NA.
        /// </summary>
        public async Task<int> UpdateLocationAddress(string ipaddress = "") => await UpdateUserLocationFromExtremeIpLookUp(ipaddress);
        /// <summary>
        /// Fetches location data for the given IP from ipapi.co and writes it into the UserLocation
        /// row whose droid_id matches HelpDB.SensorID. The host and the IP are substituted into
        /// HelpDB.IPLOCATION_URL_FORMAT, and the whole fetched table is stored in AddressData next
        /// to the individual fields. Returns the number of rows the update changed, so 0 means no
        /// row carried the current SensorID.
        /// </summary>
        public async Task<int> UpdateUserLocationFromIPAPI(string ipaddress = "")
        {
            var db = await OpenDataBaseAsync();
            var URL = string.Format(HelpDB.IPLOCATION_URL_FORMAT, "ipapi.co", ipaddress);
            var table = await HelpDB.New().GetTableFromURL(URL);
            // Twelve placeholders are filled in order by twelve values, so adding a column means
            // inserting its value at the matching position. This service supplies country_name for
            // Country and its country field for countryCode. ACC is set to NA, Distance to -1 and
            // NoOfTimeFailed to 0 on each write. The timestamp goes in as interpolated text, so
            // its format follows the current culture.
            int result = await db.ExecuteAsync($"update  UserLocation set AddressMethod=?,AddressData=? ,city=? ,Country=?,countryCode=?,timezone=?,publicIP=?,lat=?,lon=?,ACC=?,Distance=-1,lastupdated_Utc=?,NoOfTimeFailed=0 where droid_id = ?", "IPAPI", table, HelpDB.DynamicCellValue(table, "city"), HelpDB.DynamicCellValue(table, "country_name"), HelpDB.DynamicCellValue(table, "country")
                , HelpDB.DynamicCellValue(table, "timezone"), HelpDB.DynamicCellValue(table, "ip"), HelpDB.DynamicCellValue(table, "latitude"), HelpDB.DynamicCellValue(table, "longitude"), "NA", $"{DateTime.Now.ToUniversalTime()}", HelpDB.SensorID
                );
            // These three updates each open their own connection while db is still open. They run
            // after the location write, so the sync and contact times are set even when that
            // update matched no row.
            await UpdateLastDataSyncedOn(DateTime.Now.ToUniversalTime());
            await UpdateLastDataSyncedUpto(DateTime.Now.ToUniversalTime());
            await UpdateServerCommunicated();
            await CloseDataBaseAsync(db);
            return result;
        }
        /// <summary>
        /// Same flow as the ipapi.co method, using extreme-ip-lookup.com. This mapping leaves
        /// countryCode and timezone as NA, reads the public IP from the query field, and takes the
        /// coordinates from lat and lon.
        /// </summary>
        public async Task<int> UpdateUserLocationFromExtremeIpLookUp(string ipaddress = "")
        {
            var db = await OpenDataBaseAsync();

            var URL = string.Format(HelpDB.IPLOCATION_URL_FORMAT, "extreme-ip-lookup.com", ipaddress);
            var table = await HelpDB.New().GetTableFromURL(URL);
            int result = await db.ExecuteAsync($"update  UserLocation set AddressMethod=?,AddressData=? ,city=? ,Country=?,countryCode=?,timezone=?,publicIP=?,lat=?,lon=?,ACC=?,Distance=-1,lastupdated_Utc=?,NoOfTimeFailed=0 where droid_id = ?", "ExtremeIpLookUp", table, HelpDB.DynamicCellValue(table, "city"), HelpDB.DynamicCellValue(table, "country"), "NA"
                , "NA", HelpDB.DynamicCellValue(table, "query"), HelpDB.DynamicCellValue(table, "lat"), HelpDB.DynamicCellValue(table, "lon"), "NA", $"{DateTime.Now.ToUniversalTime()}", HelpDB.SensorID);
            await UpdateLastDataSyncedOn(DateTime.Now.ToUniversalTime());
            await UpdateLastDataSyncedUpto(DateTime.Now.ToUniversalTime());
            await UpdateServerCommunicated();
            await CloseDataBaseAsync(db);
            return result;
        }
        /// <summary>
        /// Same flow using ipwho.is. countryCode and timezone become NA, while ip, latitude and
        /// longitude fill publicIP, lat and lon.
        /// </summary>
        public async Task<int> UpdateUserLocationFromIpWhoIs(string ipaddress = "")
        {
            var db = await OpenDataBaseAsync();
            var URL = string.Format(HelpDB.IPLOCATION_URL_FORMAT, "ipwho.is", ipaddress);
            var table = await HelpDB.New().GetTableFromURL(URL);
            int result = await db.ExecuteAsync($"update  UserLocation set AddressMethod=?,AddressData=? ,city=? ,Country=?,countryCode=?,timezone=?,publicIP=?,lat=?,lon=?,ACC=?,Distance=-1,lastupdated_Utc=?,NoOfTimeFailed=0 where droid_id = ?", "IpWhoIs", table, HelpDB.DynamicCellValue(table, "city"), HelpDB.DynamicCellValue(table, "country"), "NA"
                , "NA", HelpDB.DynamicCellValue(table, "ip"), HelpDB.DynamicCellValue(table, "latitude"), HelpDB.DynamicCellValue(table, "longitude"), "NA", $"{DateTime.Now.ToUniversalTime()}", HelpDB.SensorID
                );
            await UpdateLastDataSyncedOn(DateTime.Now.ToUniversalTime());
            await UpdateLastDataSyncedUpto(DateTime.Now.ToUniversalTime());
            await UpdateServerCommunicated();
            await CloseDataBaseAsync(db);
            return result;
        }
        /// <summary>
        /// Same flow using iplocate.io. This mapping fills countryCode from country_code but writes
        /// NA for both timezone and publicIP.
        /// </summary>
        public async Task<int> UpdateUserLocationFromIpLocate(string ipaddress = "")
        {
            var db = await OpenDataBaseAsync();
            var URL = string.Format(HelpDB.IPLOCATION_URL_FORMAT, "iplocate.io", ipaddress);
            var table = await HelpDB.New().GetTableFromURL(URL);
            int result = await db.ExecuteAsync($"update  UserLocation set AddressMethod=?,AddressData=? ,city=? ,Country=?,countryCode=?,timezone=?,publicIP=?,lat=?,lon=?,ACC=?,Distance=-1,lastupdated_Utc=?,NoOfTimeFailed=0 where droid_id = ?", "IpLocate", table, HelpDB.DynamicCellValue(table, "city"), HelpDB.DynamicCellValue(table, "country"), HelpDB.DynamicCellValue(table, "country_code")
                , "NA", "NA", HelpDB.DynamicCellValue(table, "latitude"), HelpDB.DynamicCellValue(table, "longitude"), "NA", $"{DateTime.Now.ToUniversalTime()}", HelpDB.SensorID);
            await UpdateLastDataSyncedOn(DateTime.Now.ToUniversalTime());
            await UpdateLastDataSyncedUpto(DateTime.Now.ToUniversalTime());
            await UpdateServerCommunicated();
            await CloseDataBaseAsync(db);
            return result;
        }
        /// <summary>
        /// Same flow using freeipapi.com, with AddressMethod stored as FreeIpApi. The camel-case
        /// fields cityName, countryName, countryCode and ipAddress supply the text columns, and
        /// timezone is NA.
        /// </summary>
        public async Task<int> UpdateUserLocationFromIpGeoLocation(string ipaddress = "")
        {
            var db = await OpenDataBaseAsync();
            var URL = string.Format(HelpDB.IPLOCATION_URL_FORMAT, "freeipapi.com", ipaddress);
            var table = await HelpDB.New().GetTableFromURL(URL);
            int result = await db.ExecuteAsync($"update  UserLocation set AddressMethod=?,AddressData=? ,city=? ,Country=?,countryCode=?,timezone=?,publicIP=?,lat=?,lon=?,ACC=?,Distance=-1,lastupdated_Utc=?,NoOfTimeFailed=0 where droid_id = ?", "FreeIpApi", table, HelpDB.DynamicCellValue(table, "cityName"), HelpDB.DynamicCellValue(table, "countryName"), HelpDB.DynamicCellValue(table, "countryCode")
                , "NA", HelpDB.DynamicCellValue(table, "ipAddress"), HelpDB.DynamicCellValue(table, "latitude"), HelpDB.DynamicCellValue(table, "longitude"), "NA", $"{DateTime.Now.ToUniversalTime()}", HelpDB.SensorID);
            await UpdateLastDataSyncedOn(DateTime.Now.ToUniversalTime());
            await UpdateLastDataSyncedUpto(DateTime.Now.ToUniversalTime());
            await UpdateServerCommunicated();
            await CloseDataBaseAsync(db);
            return result;
        }
        /// <summary>
        /// Creates a fresh connection on each call from the path and open flags in
        /// Helpers.Constants. The third argument turns off storing DateTime values as ticks, so
        /// dates are kept as text, which is why the readers below parse them back with
        /// DateTime.Parse. The zero-length delay completes at once and only gives the method an
        /// await.
        /// </summary>
        protected async Task<SQLiteAsyncConnection> OpenDataBaseAsync()
        {
            var db = new SQLiteAsyncConnection(Helpers.Constants.DatabasePath,
                                               Helpers.Constants.Flags, false);
            await Task.Delay(0);
            return db;
        }
        /// <summary>
        /// Reads the DateTime column that UpdateExpiryDate writes and parses the first row's text.
        /// Returns null when SMsData has no rows.
        /// </summary>
        public async Task<DateTime?> GetExpiryDateUTC()
        {
            var db = await OpenDataBaseAsync();
            List<String> RecordSetData = await db.QueryScalarsAsync<String>($"SELECT DateTime as YMDHMS from SMsData ");
            await CloseDataBaseAsync(db);
            if (RecordSetData.Count > 0)
                return DateTime.Parse(RecordSetData[0]);
            else
                return null;
        }
        /// <summary>
        /// Returns the Google ads start time written by UpdateAdv, parsed from the first row, or
        /// null when the table is empty.
        /// </summary>
        public async Task<DateTime?> GoogleAdsStartFromUTC()
        {
            var db = await OpenDataBaseAsync();
            List<String> RecordSetData = await db.QueryScalarsAsync<String>($"SELECT DisplayGoogleAdsFromUTC as YMDHMS from SMsData ");
            await CloseDataBaseAsync(db);
            if (RecordSetData.Count > 0)
                return DateTime.Parse(RecordSetData[0]);
            else
                return null;
        }
        /// <summary>
        /// Returns the stored AdMob app ID from the first SMsData row, or a fixed default ID when
        /// there are no rows. SaveGoogleAdsID writes this column together with the four unit IDs
        /// read below.
        /// </summary>
        public async Task<string> GetGoogleAdMobID()
        {
            var db = await OpenDataBaseAsync();
            List<String> RecordSetData = await db.QueryScalarsAsync<String>($"SELECT AdMobID from SMsData ");
            await CloseDataBaseAsync(db);
            if (RecordSetData.Count > 0)
                return RecordSetData[0];
            else
                return "ca-app-pub-0000000000000000~0000000000";
        }
        /// <summary>
        /// Same pattern as GetGoogleAdMobID for the first banner unit, with its own fixed default.
        /// </summary>
        public async Task<string> GetGoogleAdMobIntBanner1ID()
        {
            var db = await OpenDataBaseAsync();
            List<String> RecordSetData = await db.QueryScalarsAsync<String>($"SELECT ADMODBANNER1 from SMsData ");
            await CloseDataBaseAsync(db);
            if (RecordSetData.Count > 0)
                return RecordSetData[0];
            else
                return "ca-app-pub-0000000000000000/0000000001";
        }
        /// <summary>
        /// Second banner unit, same pattern, with its own default.
        /// </summary>
        public async Task<string> GetGoogleAdMobIntBanner2ID()
        {
            var db = await OpenDataBaseAsync();
            List<String> RecordSetData = await db.QueryScalarsAsync<String>($"SELECT ADMODBANNER2 from SMsData ");
            await CloseDataBaseAsync(db);
            if (RecordSetData.Count > 0)
                return RecordSetData[0];
            else
                return "ca-app-pub-0000000000000000/0000000002";
        }
        /// <summary>
        /// First interstitial unit, same pattern, with its own default.
        /// </summary>
        public async Task<string> GetGoogleAdMobIntInterstitial1ID()
        {
            var db = await OpenDataBaseAsync();
            List<String> RecordSetData = await db.QueryScalarsAsync<String>($"SELECT ADMODInterstitial1 from SMsData ");
            await CloseDataBaseAsync(db);
            if (RecordSetData.Count > 0)
                return RecordSetData[0];
            else
                return "ca-app-pub-0000000000000000/0000000003";
        }
        /// <summary>
        /// Second interstitial unit, same pattern, with its own default.
        /// </summary>
        public async Task<string> GetGoogleAdMobIntInterstitial2ID()
        {
            var db = await OpenDataBaseAsync();
            List<String> RecordSetData = await db.QueryScalarsAsync<String>($"SELECT ADMODInterstitial2 from SMsData ");
            await CloseDataBaseAsync(db);
            if (RecordSetData.Count > 0)
                return RecordSetData[0];
            else
                return "ca-app-pub-0000000000000000/0000000004";
        }
        /// <summary>
        /// True when any SMsData row has IsNewVerAvailable set to 1, which UpdateLatestVersionName
        /// sets from its bool. Only whether a row matches counts; the returned LatestVersion value
        /// is not used.
        /// </summary>
        public async Task<bool> IsNewVersionAvailable()
        {
            var db = await OpenDataBaseAsync();
            List<String> RecordSetData = await db.QueryScalarsAsync<String>($"SELECT LatestVersion from SMsData where IsNewVerAvailable=1");
            await CloseDataBaseAsync(db);
            if (RecordSetData.Count > 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Parses InstalledVersion from the first row, which UpdateInstalledVersion writes as 312.
        /// Returns 0 for an empty table.
        /// </summary>
        public async Task<int> GetInstalledVersion()
        {
            var db = await OpenDataBaseAsync();
            List<String> RecordSetData = await db.QueryScalarsAsync<String>($"SELECT InstalledVersion from SMsData");
            await CloseDataBaseAsync(db);
            if (RecordSetData.Count > 0)
                return int.Parse(RecordSetData[0]);
            else
                return 0;
        }
        /// <summary>
        /// Turns the compact LatestVersion text into dotted form: the first character, then the
        /// second character, then everything from the third on. For example 312 becomes 3.1.2 and
        /// 3105 becomes 3.1.05, so the stored value needs at least two characters.
        /// </summary>
        public async Task<string> GetNewVersionName()
        {
            var db = await OpenDataBaseAsync();
            List<String> RecordSetData = await db.QueryScalarsAsync<String>($"SELECT LatestVersion from SMsData");
            await CloseDataBaseAsync(db);
            if (RecordSetData.Count > 0)
            {
                var latestversionNumber = RecordSetData[0];
                return latestversionNumber.Substring(0, 1) + "." + latestversionNumber.Substring(1, 1) + "." + latestversionNumber.Substring(2, latestversionNumber.Length - 2);
            }
            else
                return "0.0.0";
        }
        /// <summary>
        /// Parses the LAT column from the first UserLocation row, which the location updates fill
        /// from each service's latitude field. Returns 0.0 when there is no row.
        /// </summary>
        public async Task<double> GetUserLatitude()
        {
            var db = await OpenDataBaseAsync();
            List<String> RecordSetData = await db.QueryScalarsAsync<String>($"select LAT from UserLocation");
            await CloseDataBaseAsync(db);
            if (RecordSetData.Count > 0)
                return double.Parse(RecordSetData[0]);
            else
                return 0.0;
        }
        /// <summary>
        /// Longitude counterpart of GetUserLatitude, reading LON.
        /// </summary>
        public async Task<double> GetUserLongitude()
        {
            var db = await OpenDataBaseAsync();
            List<String> RecordSetData = await db.QueryScalarsAsync<String>($"select LON from UserLocation");
            await CloseDataBaseAsync(db);
            if (RecordSetData.Count > 0)
                return double.Parse(RecordSetData[0]);
            else
                return 0.0;
        }
        /// <summary>
        /// Returns the address saved by SaveUserEmailAdress from the first row, or an empty string
        /// when UserLocation has no rows.
        /// </summary>
        public async Task<string> GetUserEmailAddress()
        {
            var db = await OpenDataBaseAsync();
            List<String> RecordSetData = await db.QueryScalarsAsync<String>($"select UserEmailAddress from UserLocation");
            await CloseDataBaseAsync(db);
            if (RecordSetData.Count > 0)
                return RecordSetData[0];
            else
                return "";
        }
        /// <summary>
        /// Returns the stored phone number from the first UserLocation row, or an empty string when
        /// there are no rows.
        /// </summary>
        public async Task<string> GetUserPhoneNumber()
        {
            var db = await OpenDataBaseAsync();
            List<String> RecordSetData = await db.QueryScalarsAsync<String>($"select UserPhoneNumber from UserLocation");
            await CloseDataBaseAsync(db);
            if (RecordSetData.Count > 0)
                return RecordSetData[0];
            else
                return "";
        }
        /// <summary>
        /// Returns the value saved by SaveUserLorraRoPassword from the first row, or an empty
        /// string when there are no rows.
        /// </summary>
        public async Task<string> GetUserLorraRoPassword()
        {
            var db = await OpenDataBaseAsync();
            List<String> RecordSetData = await db.QueryScalarsAsync<String>($"select UserLorraRoPassword from UserLocation");
            await CloseDataBaseAsync(db);
            if (RecordSetData.Count > 0)
                return RecordSetData[0];
            else
                return "";
        }
        /// <summary>
        /// With no WHERE clause this sets the column on every UserLocation row and returns how many
        /// rows changed, so 0 means the table is empty.
        /// </summary>
        public async Task<int> SaveUserLorraRoPassword(string LorraRoLoginPassword)
        {
            var db = await OpenDataBaseAsync();
            int returnData = await db.ExecuteAsync($"update UserLocation set UserLorraRoPassword=?", LorraRoLoginPassword);
            await CloseDataBaseAsync(db);
            return returnData;
        }
        /// <summary>
        /// Same every-row update, applied to UserEmailAddress.
        /// </summary>
        public async Task<int> SaveUserEmailAdress(string emailaddress)
        {
            var db = await OpenDataBaseAsync();
            int returnData = await db.ExecuteAsync($"update UserLocation set UserEmailAddress=?", emailaddress);
            await CloseDataBaseAsync(db);
            return returnData;
        }
        /// <summary>
        /// Stores device GPS coordinates in their own columns on every row, separate from the lat
        /// and lon that the IP services fill.
        /// </summary>
        public async Task<int> SaveGPSLocation(double GPS_Latitude, double GPS_Longitude)
        {
            var db = await OpenDataBaseAsync();
            int returnData = await db.ExecuteAsync($"update UserLocation set GPS_Latitude=?,GPS_Longitude=?", GPS_Latitude, GPS_Longitude);
            await CloseDataBaseAsync(db);
            return returnData;
        }
        /// <summary>
        /// Parses the flag from the first row and compares it with 1, so only a stored 1 enables
        /// these ads. An empty table gives false.
        /// </summary>
        public async Task<bool> IsLorraRoAdsEnabled()
        {
            var db = await OpenDataBaseAsync();
            List<String> RecordSetData = await db.QueryScalarsAsync<String>($"SELECT IsLorraRoAdsEnabled from SMsData");
            await CloseDataBaseAsync(db);
            if (RecordSetData.Count > 0)
                return int.Parse(RecordSetData[0]) == 1;
            else
                return false;
        }
        /// <summary>
        /// Same test for IsGoogleAdsEnabled, which UpdateAdv sets and DisableGoogleAds clears.
        /// </summary>
        public async Task<bool> IsGoogleAdsEnabled()
        {
            var db = await OpenDataBaseAsync();
            List<String> RecordSetData = await db.QueryScalarsAsync<String>($"SELECT IsGoogleAdsEnabled from SMsData");
            await CloseDataBaseAsync(db);
            if (RecordSetData.Count > 0)
                return int.Parse(RecordSetData[0]) == 1;
            else
                return false;
        }
        /// <summary>
        /// Returns the country name saved by SaveAppCountryName, or an empty string when SMsData
        /// has no rows.
        /// </summary>
        public async Task<string> GetAppCountryName()
        {
            var db = await OpenDataBaseAsync();
            List<String> RecordSetData = await db.QueryScalarsAsync<String>($"select userSelectedApp_CountryName from SMsData");
            await CloseDataBaseAsync(db);
            if (RecordSetData.Count > 0)
                return RecordSetData[0];
            else
                return "";
        }
        /// <summary>
        /// Passes the first REGION value through HelpDB.CheckStringValue before returning it.
        /// Returns an empty string when there is no row.
        /// </summary>
        public async Task<string> GetUserRegionName(bool Decrypt = false)
        {
            var db = await OpenDataBaseAsync();
            List<String> RecordSetData = await db.QueryScalarsAsync<String>($"select REGION from UserLocation");
            await CloseDataBaseAsync(db);
            if (RecordSetData.Count > 0)
                return HelpDB.CheckStringValue(RecordSetData[0]);
            else
                return "";
        }
        /// <summary>
        /// Same as GetUserRegionName for CITY, which each location update writes.
        /// </summary>
        public async Task<string> GetUserCityName(bool Decrypt = false)
        {
            var db = await OpenDataBaseAsync();
            List<String> RecordSetData = await db.QueryScalarsAsync<String>($"SELECT CITY from UserLocation");
            await CloseDataBaseAsync(db);
            if (RecordSetData.Count > 0)
            {
                return HelpDB.CheckStringValue(RecordSetData[0]);
            }
            else
                return "";
        }
        /// <summary>
        /// Same pattern for ZIP, a column the location updates in this class do not set.
        /// </summary>
        public async Task<string> GetUserZipCode()
        {
            var db = await OpenDataBaseAsync();
            List<String> RecordSetData = await db.QueryScalarsAsync<String>($"SELECT ZIP from UserLocation");
            await CloseDataBaseAsync(db);
            if (RecordSetData.Count > 0)
            {
                return HelpDB.CheckStringValue(RecordSetData[0]);
            }
            else
                return "";
        }
        /// <summary>
        /// Same pattern for the Country column, which the location updates fill.
        /// </summary>
        public async Task<string> GetUserCountryName(bool Decrypt = false)
        {
            var db = await OpenDataBaseAsync();
            List<String> RecordSetData = await db.QueryScalarsAsync<String>($"SELECT Country from UserLocation");
            await CloseDataBaseAsync(db);
            if (RecordSetData.Count > 0)
                return HelpDB.CheckStringValue(RecordSetData[0]);
            else
                return "";
        }
        /// <summary>
        /// Stores the version text as given and the flag as 1 or 0, which IsNewVersionAvailable
        /// then tests.
        /// </summary>
        public async Task<int> UpdateLatestVersionName(string LatestVersion, bool IsNewVerAvailable)
        {
            var db = await OpenDataBaseAsync();
            int returnData = await db.ExecuteAsync($"update SMsData set LatestVersion=?,IsNewVerAvailable=?", LatestVersion, IsNewVerAvailable ? 1 : 0);
            await CloseDataBaseAsync(db);
            return returnData;
        }
        /// <summary>
        /// Writes the two ad flags as 1 or 0 along with the Google start time. These are read back
        /// by IsLorraRoAdsEnabled, IsGoogleAdsEnabled and GoogleAdsStartFromUTC.
        /// </summary>
        public async Task<int> UpdateAdv(bool displayAmazonAds, bool displayGoogleAds, DateTime DisplayGoogleAdsFromUTC, bool displayLorraRoAds)
        {
            var db = await OpenDataBaseAsync();
            int returnData = await db.ExecuteAsync($"update SMsData set  IsLorraRoAdsEnabled =?,IsGoogleAdsEnabled =?,DisplayGoogleAdsFromUTC =?", displayLorraRoAds ? 1 : 0, displayGoogleAds ? 1 : 0, DisplayGoogleAdsFromUTC);
            await CloseDataBaseAsync(db);
            return returnData;
        }
        /// <summary>
        /// Sets IsAppEnabled to 1 or 0 on every SMsData row.
        /// </summary>
        public async Task<int> AppEnabled(bool status)
        {
            var db = await OpenDataBaseAsync();
            int returnData = await db.ExecuteAsync($"update SMsData set  IsAppEnabled =?", status ? 1 : 0);
            await CloseDataBaseAsync(db);
            return returnData;
        }
        /// <summary>
        /// Writes the fixed version 312, the same value IsFirstRunAfterInstallOrUpdate compares
        /// against, so both must change together.
        /// </summary>
        public async Task<int> UpdateInstalledVersion()
        {
            var db = await OpenDataBaseAsync();
            int returnData = await db.ExecuteAsync($"update SMsData set InstalledVersion=?", "312");
            await CloseDataBaseAsync(db);
            return returnData;
        }
        /// <summary>
        /// Stores the expiry time in the DateTime column read by GetExpiryDateUTC, and also splits
        /// it into year, month, ISO 8601 week, day, hour, minute and second, plus formatted text in
        /// BasicNode and lasttimestamp. The ISO week of early-January days can belong to the
        /// previous year's last week. A null argument writes null into every numeric part column.
        /// </summary>
        public async Task<int> UpdateExpiryDate(DateTime? ProductExpiryDate_UniversalTime)
        {
            var db = await OpenDataBaseAsync();
            int returnData = await db.ExecuteAsync(@"update SMsData set 
                DateTime=?,
                BasicNode=?,Year=?,Month=?,week=?,day=?,hour=?,min=?,sec=?,lasttimestamp=?"
                , ProductExpiryDate_UniversalTime
                , $"{ProductExpiryDate_UniversalTime:yyyy-MM-dd HH:mm:ssZ}"
                , ProductExpiryDate_UniversalTime?.Year, ProductExpiryDate_UniversalTime?.Month, ProductExpiryDate_UniversalTime.HasValue ? ISOWeek.GetWeekOfYear(ProductExpiryDate_UniversalTime.Value) : (int?)null, ProductExpiryDate_UniversalTime?.Day, ProductExpiryDate_UniversalTime?.Hour, ProductExpiryDate_UniversalTime?.Minute, ProductExpiryDate_UniversalTime?.Second, $"{ProductExpiryDate_UniversalTime:yyyy-MM-dd HH:mm:ssZ}");
            await CloseDataBaseAsync(db);
            return returnData;
        }
        /// <summary>
        /// Stores the time up to which data is synced. The location updates pass the current UTC
        /// time.
        /// </summary>
        public async Task<int> UpdateLastDataSyncedUpto(DateTime LastDataSyncedUpto_UniversalTime)
        {
            var db = await OpenDataBaseAsync();
            int returnData = await db.ExecuteAsync($"update SMsData set LastDataSyncedUpto_UniversalTime=?", LastDataSyncedUpto_UniversalTime);
            await CloseDataBaseAsync(db);
            return returnData;
        }
        /// <summary>
        /// Stores when the last sync ran. The location updates call this just before
        /// UpdateLastDataSyncedUpto, each with its own read of the current time.
        /// </summary>
        public async Task<int> UpdateLastDataSyncedOn(DateTime LastDataSyncedOn_UniversalTime)
        {
            var db = await OpenDataBaseAsync();
            int returnData = await db.ExecuteAsync($"update SMsData set LastDataSyncedOn_UniversalTime=?", LastDataSyncedOn_UniversalTime);
            await CloseDataBaseAsync(db);
            return returnData;
        }
        /// <summary>
        /// Records the current UTC time as the last contact and resets the failure counter to 0,
        /// undoing any increments from UpdateServerCommunicationFailed.
        /// </summary>
        public async Task<int> UpdateServerCommunicated()
        {
            var db = await OpenDataBaseAsync();
            int returnData = await db.ExecuteAsync($"update SMsData set last_server_reached= ?,FailedTimesSinceLastCommunication=0 ", DateTime.UtcNow);
            await CloseDataBaseAsync(db);
            return returnData;
        }
        /// <summary>
        /// Adds one to the counter inside SQL, so the increment happens in a single statement
        /// without reading the value first. GetServerComFailedTimes reads it back.
        /// </summary>
        public async Task<int> UpdateServerCommunicationFailed()
        {
            var db = await OpenDataBaseAsync();
            int returnData = await db.ExecuteAsync($"update SMsData set FailedTimesSinceLastCommunication=FailedTimesSinceLastCommunication + 1 ");
            await CloseDataBaseAsync(db);
            return returnData;
        }
        /// <summary>
        /// Parses last_server_reached from the first row. DateTime.MinValue is returned for an
        /// empty table.
        /// </summary>
        public async Task<DateTime> GetLastServerCommunicatedOnUTC()
        {
            var db = await OpenDataBaseAsync();
            List<String> RecordSetData = await db.QueryScalarsAsync<String>($"SELECT last_server_reached from SMsData");
            await CloseDataBaseAsync(db);
            if (RecordSetData.Count > 0)
                return DateTime.Parse(RecordSetData[0]);
            else
                return DateTime.MinValue;
        }
        /// <summary>
        /// Returns the failure counter from the first row, or 0 when there is none.
        /// </summary>
        public async Task<int> GetServerComFailedTimes()
        {
            var db = await OpenDataBaseAsync();
            List<String> RecordSetData = await db.QueryScalarsAsync<String>($"select FailedTimesSinceLastCommunication from SMsData");
            await CloseDataBaseAsync(db);
            if (RecordSetData.Count > 0)
                return int.Parse(RecordSetData[0]);
            else
                return 0;
        }
        /// <summary>
        /// SQLite's julianday gives day numbers with a fractional part, so the difference is the
        /// elapsed days, which the cast truncates toward zero; 2.7 days gives 2. julianday('now')
        /// is in UTC, matching the DateTime.UtcNow written by UpdateServerCommunicated. An empty
        /// table returns 2.
        /// </summary>
        public async Task<int> DaysBeforeLastServerCommunicated()
        {
            var db = await OpenDataBaseAsync();
            List<String> RecordSetData = await db.QueryScalarsAsync<String>($"select julianday('now')-julianday(last_server_reached) from SMsData");
            await CloseDataBaseAsync(db);
            if (RecordSetData.Count > 0)
                return (int)double.Parse(RecordSetData[0]);
            else
                return 2;
        }
        /// <summary>
        /// True when a row's InstalledVersion differs from 312. A NULL InstalledVersion makes the
        /// comparison NULL in SQL, so such a row does not match and the result is false.
        /// </summary>
        public async Task<bool> IsFirstRunAfterInstallOrUpdate()
        {
            var db = await OpenDataBaseAsync();
            List<String> RecordSetData = await db.QueryScalarsAsync<String>($"select 1 from SMsData where InstalledVersion  <> '312'");
            await CloseDataBaseAsync(db);
            if (RecordSetData.Count > 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Saves the app ID and the four ad unit IDs in one statement; the GetGoogleAdMob methods
        /// read each one back individually.
        /// </summary>
        public async Task<int> SaveGoogleAdsID(string AdMobID, string ADMODBANNER1, string ADMODBANNER2, string ADMODInterstitial1, string ADMODInterstitial2)
        {
            var db = await OpenDataBaseAsync();
            int return_data = await db.ExecuteAsync($"update SMsData set AdMobID=? ,ADMODBANNER1=?,ADMODBANNER2=?,ADMODInterstitial1=?,ADMODInterstitial2=?", AdMobID, ADMODBANNER1, ADMODBANNER2, ADMODInterstitial1, ADMODInterstitial2);
            await CloseDataBaseAsync(db);
            return return_data;
        }
        /// <summary>
        /// Stores the user's chosen country name on every SMsData row for GetAppCountryName.
        /// </summary>
        public async Task<int> SaveAppCountryName(string userSelectedApp_CountryName)
        {
            var db = await OpenDataBaseAsync();
            int result = await db.ExecuteAsync($"update SMsData set userSelectedApp_CountryName = ?", userSelectedApp_CountryName);
            await CloseDataBaseAsync(db);
            return result;
        }
        /// <summary>
        /// Clears only IsGoogleAdsEnabled, leaving the start time and unit IDs in place.
        /// </summary>
        public async Task<int> DisableGoogleAds()
        {
            var db = await OpenDataBaseAsync();
            int return_data = await db.ExecuteAsync($"update SMsData set IsGoogleAdsEnabled=? ", 0);
            await CloseDataBaseAsync(db);
            return return_data;
        }
        /// <summary>
        /// Writes the file name, then, after the connection is closed, copies it into AppGlobal and
        /// raises OnBackgroundImageChanged. This order means the stored and in-memory names agree
        /// by the time the change is signalled. Returns the number of rows updated.
        /// </summary>
        public async Task<int> SavePageBackGroundPortraitImageFilename(string filename)
        {
            var db = await OpenDataBaseAsync();
            int result = await db.ExecuteAsync($"update SMsData set PageBackGroundPortraitImageFilename =? ", filename);
            await CloseDataBaseAsync(db);
            AppGlobal.PageBackGroundPortraitImageFileName = filename;
            AppGlobal.OnBackgroundImageChanged();
            return result;
        }
        /// <summary>
        /// Landscape counterpart of the portrait save, with the same order of steps.
        /// </summary>
        public async Task<int> SavePageBackGroundLandscapeImageFilename(string filename)
        {
            var db = await OpenDataBaseAsync();
            int result = await db.ExecuteAsync($"update SMsData set PageBackGroundLandscapeImageFilename =? ", filename);
            await CloseDataBaseAsync(db);
            AppGlobal.PageBackGroundLandscapeImageFileName = filename;
            AppGlobal.OnBackgroundImageChanged();
            return result;
        }
    }
}
