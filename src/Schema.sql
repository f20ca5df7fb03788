-- The local database: SMsData and UserLocation hold one row each. APPSETTINGS is made from the
-- AppSettings class.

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
