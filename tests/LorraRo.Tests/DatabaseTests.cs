/*
 * Tests AppDatabase against the SQLite file at Helpers.Constants.DatabasePath by writing values
 * through its Update, Save and Set methods and reading them back through the matching getters.
 * xUnit builds a new instance of this class for each test, and so a new AppDatabase, but every
 * instance uses the same database file. For that reason the counter tests measure differences from
 * a baseline rather than absolute values. The location lookups depend on the network and server
 * setup that the StandInTest constructor applies before each test.
 */
namespace LorraRo.Tests
{
    /// <summary>AppDatabase on the local SQLite store.</summary>
    public class DatabaseTests : StandInTest
    {
        /// <summary>
        /// A fresh connection object for each test, over the same file that the other tests in this
        /// class write to.
        /// </summary>
        private readonly AppDatabase db;

        public DatabaseTests()
        {
            db = new AppDatabase();
        }

        [Fact]
        public async Task FreshDatabase_EveryGetterReadsADefault()
        {
            // The pooled connections are closed first so that the file can be deleted and the next
            // AppDatabase starts on a database that does not exist yet.
            SQLite.SQLiteAsyncConnection.ResetPool();
            File.Delete(Helpers.Constants.DatabasePath);
            var fresh = new AppDatabase();

            Assert.Equal(DateTime.MinValue, await fresh.GetExpiryDateUTC());
            Assert.Equal(DateTime.MinValue, await fresh.GoogleAdsStartFromUTC());
            Assert.Equal(DateTime.MinValue, await fresh.GetLastServerCommunicatedOnUTC());
            // With no recorded contact the last-contact date is DateTime.MinValue, and the days
            // from year 1 to now come to about 739,000, so any value above 700000 shows that the
            // getter counted from MinValue.
            Assert.True(await fresh.DaysBeforeLastServerCommunicated() > 700000);
            Assert.True(await fresh.IsFirstRunAfterInstallOrUpdate());
            Assert.False(await fresh.IsNewVersionAvailable());
            Assert.Equal("0.0.0", await fresh.GetNewVersionName());
            Assert.Equal(0, await fresh.GetInstalledVersion());
            Assert.False(await fresh.IsGoogleAdsEnabled());
            Assert.Equal("ca-app-pub-0000000000000000/0000000004", await fresh.GetGoogleAdMobIntInterstitial2ID());
            Assert.Equal(0.0, await fresh.GetUserLongitude());
            // Concatenating a null string gives an empty result in C#, so this check passes
            // whether each of the three getters returns null or "".
            Assert.Equal("", await fresh.GetUserCityName() + await fresh.GetUserZipCode() + await fresh.GetUserEmailAddress());
            Assert.True(await fresh.IsAppEnabled());
            Assert.Equal("", await fresh.GetAppStoreURL());
            Assert.Equal("en", await fresh.GetAppUserLanguage());
            Assert.Equal(0, await fresh.GetTotalLoginFailedCounts());
            Assert.Equal(DateTime.MinValue, await fresh.GetLastDATASyncedOn());
            // Constructing the database is expected to copy the device ID into HelpDB.SensorID.
            Assert.Equal(AppGlobal.GetDeviceID(), HelpDB.SensorID);
        }

        [Theory]
        [InlineData("IPAPI")]
        [InlineData("ExtremeIpLookUp")]
        [InlineData("IpWhoIs")]
        [InlineData("IpLocate")]
        [InlineData("FreeIpApi")]
        public async Task UserLocation_FromEachServiceReadsBack(string service)
        {
            // The default arm covers the "FreeIpApi" case, which maps to
            // UpdateUserLocationFromIpGeoLocation.
            Func<string, Task<int>> update = service switch
            {
                "IPAPI" => db.UpdateUserLocationFromIPAPI,
                "ExtremeIpLookUp" => db.UpdateUserLocationFromExtremeIpLookUp,
                "IpWhoIs" => db.UpdateUserLocationFromIpWhoIs,
                "IpLocate" => db.UpdateUserLocationFromIpLocate,
                _ => db.UpdateUserLocationFromIpGeoLocation
            };
            // A location is written first so that the call under test has to overwrite stored
            // values. Region and zip must still come back empty after that second write.
            await db.UpdateUserLocationFromIPAPI("198.51.100.4");

            // Each update is expected to report one affected row.
            Assert.Equal(1, await update("203.0.113.7"));
            Assert.Equal("Lyon", await db.GetUserCityName());
            Assert.Equal("France", await db.GetUserCountryName());
            Assert.Equal(45.764, await db.GetUserLatitude());
            Assert.Equal(4.8357, await db.GetUserLongitude());
            Assert.Equal("", await db.GetUserRegionName() + await db.GetUserZipCode());
        }

        [Fact]
        public async Task UserLocation_OwnAddressAndUnknownAddress()
        {
            Assert.Equal(1, await db.UpdateLocationAddress());
            Assert.Equal("Leeds", await db.GetUserCityName());
            // Value throws if the sync date is null, so this line also requires that
            // UpdateLocationAddress stamps the sync date.
            Assert.Equal(DateTime.UtcNow.Date, (await db.GetLastDATASyncedOn()).Value.Date);

            // An address the lookup does not recognise still updates one row, and it leaves the
            // city and country empty.
            Assert.Equal(1, await db.UpdateUserLocationFromIpWhoIs("192.0.2.1"));
            Assert.Equal("", await db.GetUserCityName() + await db.GetUserCountryName());
        }

        [Fact]
        public async Task ProductState_DatesReadBackAsWritten()
        {
            var expiry = new DateTime(2027, 3, 4, 5, 6, 7, DateTimeKind.Utc);
            await db.UpdateExpiryDate(expiry);
            Assert.Equal(expiry, await db.GetExpiryDateUTC());

            var adsFrom = new DateTime(2026, 1, 2, 3, 4, 5, 600, DateTimeKind.Utc);
            await db.UpdateAdv(false, true, adsFrom, true);
            Assert.Equal(adsFrom, await db.GoogleAdsStartFromUTC());
            Assert.True(await db.IsGoogleAdsEnabled() && await db.IsLorraRoAdsEnabled());
            await db.DisableGoogleAds();
            Assert.False(await db.IsGoogleAdsEnabled());

            var upto = new DateTime(2026, 11, 30, 23, 59, 58, 250, DateTimeKind.Utc);
            await db.UpdateLastDataSyncedUpto(upto);
            await db.UpdateLastDataSyncedOn(upto.AddDays(1));
            Assert.Equal(upto, await db.GetLastDATASyncedUpto());
            Assert.Equal(upto.AddDays(1), await db.GetLastDATASyncedOn());
        }

        [Fact]
        public async Task ProductState_VersionsSwitchesAndNames()
        {
            await db.UpdateLatestVersionName("3105", true);
            Assert.True(await db.IsNewVersionAvailable());
            // The stored name "3105" is expected to read back as the first digit, the second digit
            // and then the rest: "3", "1" and "05" give "3.1.05".
            Assert.Equal("3.1.05", await db.GetNewVersionName());

            await db.UpdateInstalledVersion();
            Assert.False(await db.IsFirstRunAfterInstallOrUpdate());
            // The expected 312 differs from the "3105" written above, so the installed version
            // recorded here is not taken from the latest-version name.
            Assert.Equal(312, await db.GetInstalledVersion());

            await db.AppEnabled(false);
            Assert.False(await db.IsAppEnabled());
            await db.AppEnabled(true);
            Assert.True(await db.IsAppEnabled());

            await db.SaveGoogleAdsID("app~1", "b1", "b2", "i1", "i2");
            Assert.Equal("app~1 b1 b2 i1 i2", string.Join(" ", await db.GetGoogleAdMobID(), await db.GetGoogleAdMobIntBanner1ID(), await db.GetGoogleAdMobIntBanner2ID(), await db.GetGoogleAdMobIntInterstitial1ID(), await db.GetGoogleAdMobIntInterstitial2ID()));

            await db.SaveAppCountryName("India");
            Assert.Equal("India", await db.GetAppCountryName());
            await db.SavePageBackGroundPortraitImageFilename("tall.png");
            await db.SavePageBackGroundLandscapeImageFilename("wide.png");
            Assert.Equal("tall.png", await db.GetPageBackGroundPortraitImageFilename());
            Assert.Equal("wide.png", await db.GetPageBackGroundLandscapeImageFilename());
        }

        [Fact]
        public async Task ProductState_ServerContactCounted()
        {
            // The first failure call sets a baseline, because earlier tests may already have left
            // a count in the shared file.
            await db.UpdateServerCommunicationFailed();
            var failed = await db.GetServerComFailedTimes();
            await db.UpdateServerCommunicationFailed();
            Assert.Equal(failed + 1, await db.GetServerComFailedTimes());

            // A successful contact is expected to reset the failure count to zero and move the
            // last-contact time to within the past minute.
            await db.UpdateServerCommunicated();
            Assert.Equal(0, await db.DaysBeforeLastServerCommunicated());
            Assert.Equal(0, await db.GetServerComFailedTimes());
            Assert.InRange(await db.GetLastServerCommunicatedOnUTC(), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
        }

        [Fact]
        public async Task OverlappingCalls_LoseNoSaveAndNoReadThrows()
        {
            await db.SaveAppCountryName(TextEncryption.Encrypt("Kenya", AppGlobal.GetPassword));
            for (var i = 0; i < 40; i++)
            {
                AppGlobal.UserSelectedCountryName = "Kenya " + i;
                // Five reads run at once while the selection changes on each of the 40 rounds. The
                // reads must not throw, and the stored country is then expected to follow
                // AppGlobal.UserSelectedCountryName.
                await Task.WhenAll(Enumerable.Range(0, 5).Select(_ => db.GetUserCityName()));
                // Until polls every 50 ms and fails the test after 2 seconds. Result blocks inside
                // the lambda because Until takes a synchronous condition.
                await Until(() => TextEncryption.Decrypt(db.GetAppCountryName().Result, AppGlobal.GetPassword) == "Kenya " + i, 2);
            }
        }

        [Fact]
        public async Task UserContact_ReadsBack()
        {
            Assert.Equal(1, await db.SaveUserEmailAdress("asha@example.com"));
            Assert.Equal(1, await db.SaveUserLorraRoPassword("pw-1"));
            Assert.Equal(1, await db.SaveGPSLocation(53.8, -1.55));
            Assert.Equal("asha@example.com", await db.GetUserEmailAddress());
            Assert.Equal("pw-1", await db.GetUserLorraRoPassword());
            Assert.Equal("", await db.GetUserPhoneNumber());
        }

        [Fact]
        public async Task AppSettings_ReadBackAsWritten()
        {
            await db.SetAppPIN("4321");
            await db.SetAppPassword("pass");
            await db.SetSecurityQuestion1("q1");
            await db.SetSecurityQuestion2("q2");
            await db.SetSecurityAnswer1("a1");
            await db.SetSecurityAnswer2("a2");
            await db.SaveUserID("u-9");
            await db.SetAppUserLanguage("fr");
            await db.SaveLorraRologoFileName("lorraro.png");
            await db.SaveProductlogoFileName("product.png");
            // The URL is saved with leading and trailing spaces and is expected back trimmed in
            // the joined string.
            await db.SaveAppStoreURL(" https://apps.example.com/x ");
            Assert.Equal("4321 pass q1 q2 a1 a2 u-9 fr lorraro.png product.png https://apps.example.com/x", string.Join(" ",
                await db.GetAppPIN(), await db.GetAppPassword(), await db.GetSecurityQuestion1(), await db.GetSecurityQuestion2(), await db.GetSecurityAnswer1(),
                await db.GetSecurityAnswer2(), await db.GetUserID(), await db.GetAppUserLanguage(), await db.GetLorraRoLogoServerFileName(),
                await db.GetProductLogoServerFileName(), await db.GetAppStoreURL()));

            await db.SetServiceServerCode(3);
            await db.SetWebSiteCode(5);
            // The tuple comparison checks both stored codes in one assertion.
            Assert.Equal((3, 5), (await db.GetServiceServerCode(), await db.GetWebSiteCode()));

            await db.UpdateGender_IsMale(false);
            await db.Update_SystemSetUpDownloadCompletedStatus(true);
            await db.Update_UserSetUpCompletedStatus(true);
            await db.Update_IsFingerPrintEnabled(true);
            Assert.False(await db.IsMale());
            Assert.True(await db.Get_SystemSetUpDownloadCompletedStatus() && await db.Get_UserSetUpCompletedStatus() && await db.GetFingerPrintAvailabilityStatus());
            // GetAppSettingsData is expected to return the same stored record that the
            // single-field getters read from.
            Assert.Equal("4321", (await db.GetAppSettingsData()).AppPIN);
        }

        [Fact]
        public async Task AppSettings_FailedLoginsCountedAndUseStamped()
        {
            // The count is read first because the failures recorded by earlier tests persist in
            // the shared file.
            var before = await db.GetTotalLoginFailedCounts();
            await db.UpdateLoginfailed();
            await db.UpdateLoginfailed();
            Assert.Equal(before + 2, await db.GetTotalLoginFailedCounts());
            // The time window allows up to one minute between the failure stamp and this check.
            Assert.InRange((await db.GetLastApploginFailedOnUTC()).Value, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);

            await db.UpdateLastAppLogged();
            await db.UpdateLastAppUsed();
            Assert.InRange((await db.GetLastAppLoggedUTC()).Value, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
            Assert.InRange((await db.GetLastAppUsedOnUTC()).Value, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
        }
    }
}
