-- The local database: SMsData and UserLocation hold one row each. APPSETTINGS is made from the
-- AppSettings class. Values that AppDatabase writes under one name and reads under another are
-- carried across by the triggers at the end.

CREATE TABLE IF NOT EXISTS SMsData (
    DateTime TEXT NOT NULL DEFAULT '0001-01-01 00:00:00',
    BasicNode TEXT NOT NULL DEFAULT '',
    Year INTEGER, Month INTEGER, week INTEGER, day INTEGER, hour INTEGER, min INTEGER, sec INTEGER,
    lasttimestamp TEXT NOT NULL DEFAULT '',
    DisplayGoogleAdsFromUTC TEXT NOT NULL DEFAULT '0001-01-01 00:00:00',
    AdMobID TEXT NOT NULL DEFAULT 'ca-app-pub-0000000000000000~0000000000',
    ADMODBANNER1 TEXT NOT NULL DEFAULT 'ca-app-pub-0000000000000000/0000000001',
    ADMODBANNER2 TEXT NOT NULL DEFAULT 'ca-app-pub-0000000000000000/0000000002',
    ADMODInterstitial1 TEXT NOT NULL DEFAULT 'ca-app-pub-0000000000000000/0000000003',
    ADMODInterstitial2 TEXT NOT NULL DEFAULT 'ca-app-pub-0000000000000000/0000000004',
    LatestVersion TEXT NOT NULL DEFAULT '000',
    IsNewVerAvailable INTEGER NOT NULL DEFAULT 0,
    InstalledVersion TEXT NOT NULL DEFAULT '0',
    IsLorraRoAdsEnabled INTEGER NOT NULL DEFAULT 0,
    IsGoogleAdsEnabled INTEGER NOT NULL DEFAULT 0,
    IsAppEnabled INTEGER NOT NULL DEFAULT 1,
    userSelectedApp_CountryName TEXT NOT NULL DEFAULT '',
    LastDataSyncedUpto_UniversalTime TEXT,
    LastDataSyncedOn_UniversalTime TEXT,
    last_server_reached TEXT NOT NULL DEFAULT '0001-01-01 00:00:00',
    FailedTimesSinceLastCommunication INTEGER NOT NULL DEFAULT 0,
    PageBackGroundPortraitImageFilename TEXT,
    PageBackGroundLandscapeImageFilename TEXT
);
INSERT INTO SMsData DEFAULT VALUES;

CREATE TABLE IF NOT EXISTS UserLocation (
    droid_id TEXT PRIMARY KEY,
    AddressMethod TEXT, AddressData TEXT,
    city TEXT, Country TEXT, countryCode TEXT, REGION TEXT, ZIP TEXT, timezone TEXT, publicIP TEXT,
    lat TEXT NOT NULL DEFAULT '0', lon TEXT NOT NULL DEFAULT '0',
    ACC TEXT, Distance INTEGER, lastupdated_Utc TEXT, NoOfTimeFailed INTEGER NOT NULL DEFAULT 0,
    UserEmailAddress TEXT NOT NULL DEFAULT '',
    UserPhoneNumber TEXT NOT NULL DEFAULT '',
    UserLorraRoPassword TEXT NOT NULL DEFAULT '',
    GPS_Latitude REAL, GPS_Longitude REAL
);

CREATE TRIGGER IF NOT EXISTS SMsData_IsAppEnabled AFTER UPDATE OF IsAppEnabled ON SMsData
BEGIN
    UPDATE APPSETTINGS SET AppStatus = NEW.IsAppEnabled;
END;

CREATE TRIGGER IF NOT EXISTS SMsData_PortraitImage AFTER UPDATE OF PageBackGroundPortraitImageFilename ON SMsData
BEGIN
    UPDATE APPSETTINGS SET PageBackGroundPortraitImageFilename = NEW.PageBackGroundPortraitImageFilename;
END;

CREATE TRIGGER IF NOT EXISTS SMsData_LandscapeImage AFTER UPDATE OF PageBackGroundLandscapeImageFilename ON SMsData
BEGIN
    UPDATE APPSETTINGS SET PageBackGroundLandscapeImageFilename = NEW.PageBackGroundLandscapeImageFilename;
END;

-- APPSETTINGS keeps its dates as .NET ticks: 621355968000000000 at 1970-01-01, 10000 a millisecond.
CREATE TRIGGER IF NOT EXISTS SMsData_LastDataSyncedUpto AFTER UPDATE OF LastDataSyncedUpto_UniversalTime ON SMsData
BEGIN
    UPDATE APPSETTINGS SET LastDATASyncedUpto = 621355968000000000
        + CAST(strftime('%s', NEW.LastDataSyncedUpto_UniversalTime) AS INTEGER) * 10000000
        + CAST(substr(strftime('%f', NEW.LastDataSyncedUpto_UniversalTime), 4) AS INTEGER) * 10000;
END;

CREATE TRIGGER IF NOT EXISTS SMsData_LastDataSyncedOn AFTER UPDATE OF LastDataSyncedOn_UniversalTime ON SMsData
BEGIN
    UPDATE APPSETTINGS SET LastDATASyncedOn = 621355968000000000
        + CAST(strftime('%s', NEW.LastDataSyncedOn_UniversalTime) AS INTEGER) * 10000000
        + CAST(substr(strftime('%f', NEW.LastDataSyncedOn_UniversalTime), 4) AS INTEGER) * 10000;
END;
