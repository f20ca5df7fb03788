using Microsoft.Maui.Devices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

#if ANDROID
using Android.App;
#endif
#if WINDOWS
using Microsoft.UI;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Windows.Graphics;
#endif

namespace LorraRo
{
#pragma warning disable CA1050
    #region AppGlobal  
    public static partial class AppGlobal
    {
        #region VARIABLES & CONSTANTS

        //Global Images on Application
        public static string smallprocessingfile = "s1aa7e6101e1c1ca48725.pss";
        public static string ProductLogoFileName = "";
        public static string CompanyLogoFileName = "sa97e623512327cc95b.pss";

         public static bool CanIgnoreSSL = false;

        #region Active Server

        /// <summary>
        /// Hold current Active WEBSite Code , Irrespective of select OE or Retail
        /// </summary>
        internal static LorraRoServers ActiveServiceServerCode = LorraRoServers.services_lorraro_com;

        /// <summary>
        /// Hold current Active WEBSite Code
        /// </summary>
        internal static LorraRoWebSite ActiveWebSiteCode = LorraRoWebSite.lorraro_com;

        #endregion

        #region Product IDs

        /// <summary>
        /// Hold Google store ID
        /// </summary>
        public static string ProductID_Android = "";

        /// <summary>
        /// Hold iOS stoe ID
        /// </summary>
        public static string ProductID_iOS = "";

        /// <summary>
        /// Hold microsoft store ID
        /// </summary>
        public static string ProductID_WinUI = "";

        /// <summary>
        /// Hold mac store id
        /// </summary>
        public static string ProductID_macOS = "";

        /// <summary>
        /// The Appstore url  will keep change as applicaton rolls out newer version hence its important to get it from server
        /// </summary>
        internal static string AppStoreURL = "";

        /// <summary>
        /// User Accessing Country Name
        /// </summary>
        internal static string UserCountryName = "";

        /// <summary>
        /// User Accessing City Name
        /// </summary>
        internal static string UserCityName = "";

        /// <summary>
        /// User Accessing Region Name
        /// </summary>
        internal static string UserRegionName = "";

        /// <summary>
        /// Automatically Based On UserCountryName We Provide Here Selected Country
        /// </summary>
        internal static string AppSelectedCountryName = "";

        /// <summary>
        /// Automatically Based On City By Geocoding Mobile Or By Server Request From Mobile Or Default
        /// </summary>
        internal static string AppSelectedCityName = "";

        /// <summary>
        /// From Currecnt Country We Get Current Users Language
        /// </summary>
        internal static string Userlanguage = "";

        #endregion

        #region PageBackgroundImage Setting

        /// <summary>
        /// Platform MainPage 
        /// </summary>
        public static Page AppMainPage = new ContentPage();

        /// <summary>
        /// implementing Even Handling
        /// </summary>
        public static event NewBackGroundImage BackgroundImageChanged;
        /// <summary>
        /// Set default Background portrait image 
        /// </summary>
        internal static string PageBackGroundPortraitImageFileName = "";

        /// <summary>
        /// Background Landscape Image
        /// </summary>
        internal static string PageBackGroundLandscapeImageFileName = "";

        /// <summary>
        /// Set imageopacity background imgage
        /// </summary>
        internal static double PageBackGroundImageOpacity = 1;

        /// <summary>
        /// Set this flag whenever new background image is added
        /// </summary>
        internal static bool IsBackImageChanged = false;

        /// <summary>
        /// Tells every live page that a background image name was saved
        /// </summary>
        internal static void OnBackgroundImageChanged() => BackgroundImageChanged?.Invoke(AppMainPage, EventArgs.Empty);

        #endregion

        #region Adveriesment 

        /// <summary>
        /// Whether own Advertisments Enabled or Disabled
        /// </summary>
        internal static bool LorraRoADEnabled = false;

        /// <summary>
        /// Wether Google or Adsense Advertisements are Enabled or disabled
        /// </summary>
        internal static bool GoogleADEnabled = false;

        #endregion

        #region Platform Services

        /// <summary>
        /// Platform specific graphics services
        /// </summary>
        public static IGraphicsServices GraphicsServices = Fallbacks.GraphicsServicesHolder.GraphicsServices;

        /// <summary>
        /// Platform specific device services
        /// </summary>
        public static IDeviceServices DeviceServices = Fallbacks.DeviceServicesHolder.DeviceServices;

        #endregion
        #endregion

        #region Properties

        /// <summary>
        /// Page Main Page
        /// </summary>
        public static Microsoft.Maui.Controls.Page ApplicationMainPage
        {
            get { return AppMainPage; }
            set { AppMainPage = value; }
        }


        /// <summary>
        /// Check if own Advertisements are enabled or disabled
        /// </summary>
        public static bool LorraRoAdvertisementStatus
        {
            get { return LorraRoADEnabled; }
        }

        /// <summary>
        /// Check if google  Advertisements are enabled or disabled
        /// </summary>
        public static bool GoogleAdvertisementStatus
        {
            get { return GoogleADEnabled; }
        }

        /// <summary>
        /// Get User Country Name
        /// </summary>
        public static string GetUserCountryName
        { get { return UserCountryName; } }

        /// <summary>
        /// Get User City Name
        /// </summary>
        public static string GetUserCityName
        { get { return UserCityName; } }

        /// <summary>
        /// Get User Region Name
        /// </summary>
        public static string GetUserRegionName
        { get { return UserRegionName; } }

        /// <summary>
        /// Get set Selected Country Name
        /// </summary>
        public static string UserSelectedCountryName
        {
            get { return AppSelectedCountryName; }
            set
            {
                AppSelectedCountryName = value;

                if (!string.IsNullOrEmpty(value))
                {
                    _ = new AppDatabase().SaveAppCountryName(TextEncryption.Encrypt(value, GetPassword));
                }
            }
        }

        /// <summary>
        /// Get set Selected Language
        /// </summary>
        public static string UserSelectedLanguage
        {
            get { return Userlanguage; }
            set
            {
                Userlanguage = value;

                if (!string.IsNullOrEmpty(value))
                {
                    _ = new AppDatabase().SetAppUserLanguage(TextEncryption.Encrypt(value, GetPassword));
                }
            }
        }

        #endregion

        #region App General Functions

        /// <summary>
        /// Events to handle change of background image
        /// </summary>
        public delegate void NewBackGroundImage(Page imagename, EventArgs e);

        /// <summary>
        /// Get Appropriate Product ID , according to current Active OS
        /// </summary>
        /// <returns>Appropriate Product ID</returns>
        public static string GetProductID()
        {
            if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.Android)
            { return ProductID_Android; }
            else if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.WinUI)
            { return ProductID_WinUI; }
            else if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.iOS)
            { return ProductID_iOS; }
            else if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.macOS)
            { return ProductID_macOS; }
            else if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.MacCatalyst)
            { return ProductID_macOS; }
            else if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.UWP)
            { return ProductID_WinUI; }

            return "";
        }

        /// <summary>
        /// Close  Application
        /// </summary> 
        public static  void CloseApp()
        {
            if (MainThread.IsMainThread)
            {  Microsoft.Maui.Controls.Application.Current.Quit();}
            else
            { MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            Microsoft.Maui.Controls.Application.Current.Quit();
                        });
            }
         }

        /// <summary>
        /// Get logged in Device ID/ Device identifier number
        /// </summary>
        /// <returns>Device ID</returns>
        public static string GetDeviceID()
        {
            if (DeviceServices != null)
                return AppGlobal.DeviceServices.GetDeviceID();
            else
                return "";
        }

        /// <summary>
        /// Get Current Active URL Such as TEST or LIVE
        /// </summary>
        public static string GetActiveServiceServerURL
        {
            get
            {
                return "https://" + ActiveServiceServerCode.ToString().Replace("_", ".") + "/";
            }
        }

        /// <summary>
        /// Get Current Active URL Such as TEST or LIVE
        /// </summary>
        public static string GetActiveWebSiteURL
        {
            get
            {
                return "https://www." + ActiveWebSiteCode.ToString().Replace("_", ".");
            }
        }

        /// <summary>
        /// Get required Email Address
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetEmailAddress(LorraRoEmailTypes type = LorraRoEmailTypes.support)
        {
            return type.ToString() + "@" + GetActiveWebSiteURL.Substring(GetActiveWebSiteURL.IndexOf(".") + 1);
        }

        /// <summary>
        /// Get  folder path of appDataDirectory.
        /// <para>filename (optional) = Name of the file to be appended at the last after a few sub folders specified in app type</para>
        /// </summary>
        /// <returns>The app internal data path.</returns>
        /// <param name="pathtype">Folder type.</param>
        /// <param name="filename">File name.</param>
        public static string GetAppInternalDataPath(AppPathType pathtype = AppPathType.DefaultRoot, string filename = "")
        {
            if (pathtype == AppPathType.System)
            {
                return Path.Combine(FileSystem.AppDataDirectory, "System", filename);
            }
            else if (pathtype == AppPathType.Data)
            {
                //Data 
                return Path.Combine(FileSystem.AppDataDirectory, "Data", filename);
            }
            else if (pathtype == AppPathType.Icons)
            {
                //Icons Folder 
                return Path.Combine(FileSystem.AppDataDirectory, "System", "Icons", filename);
            }
            else if (pathtype == AppPathType.Messages)
            {
                //Messages Folder 
                return Path.Combine(FileSystem.AppDataDirectory, "Messages", filename);
            }
            else if (pathtype == AppPathType.TEMP)
            {
                // TEMP Folder 
                return Path.Combine(FileSystem.AppDataDirectory, "TEMP", filename);
            }
            else if (pathtype == AppPathType.Editor)
            {
                // EDITOR Folder 
                return Path.Combine(FileSystem.AppDataDirectory, "System", "EDITOR", filename);
            }
            else if (pathtype == AppPathType.Flags)
            {
                //Flags Folder 
                return Path.Combine(FileSystem.AppDataDirectory, "System", "Flags", filename);
            }
            else if (pathtype == AppPathType.Cache)
            {
                //Cache Folder 
                return Path.Combine(FileSystem.CacheDirectory, filename);
            }
            else
            {
                //Root Folder 
                return Path.Combine(FileSystem.AppDataDirectory, filename);
            }
        }

        /// <summary>
        /// Get Path Of Files Stored In Icons Folder 
        /// </summary>
        /// <param name="iconfilename"></param>
        /// <returns></returns>
        public static string GetAppIconPath(string iconfilename)
        {
            return Path.Combine(FileSystem.AppDataDirectory, "System", "Icons", iconfilename);
        }

        /// <summary>
        /// Get Path Of Files Stored In Flags Folder 
        /// </summary>
        /// <param name="flagfilename"></param>
        /// <returns></returns>
        public static string GetAppFlagsPath(string flagfilename)
        {
            return Path.Combine(FileSystem.AppDataDirectory, "System", "Flags", flagfilename);
        }

        /// <summary>
        /// Findout if phone have  Internet Connected
        /// </summary>
        /// <returns>true or false</returns>
        public static bool IsInternetAvailable
        {
            get
            {
                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Findout if user is connected on wifi
        /// </summary>
        /// <returns>true or false</returns>
        public static bool IsWiFiConnected
        {
            get
            {
                try
                {
                    if (Connectivity.Current.ConnectionProfiles.Contains(ConnectionProfile.WiFi))
                        return true;
                    else
                        return false;
                }
                catch
                {
                }
                return false;
            }
        }

        /// <summary>
        /// Get Screen Width Size
        /// </summary>
        public static int ScreenDisplayWidth
        {
            get { return (int)DeviceDisplay.MainDisplayInfo.Width; }
        }

        /// <summary>
        /// Get screen Height Size
        /// </summary>
        public static int ScreenDisplayHeight
        {
            get { return (int)DeviceDisplay.MainDisplayInfo.Height; }
        }

        /// <summary>
        /// Get Screen Display Orientation
        /// </summary>
        public static DisplayOrientation ScreenDisplayOrientation
        {
            get { return DeviceDisplay.MainDisplayInfo.Orientation; }
        }

        /// <summary>
        /// Get Screen Display Rotation
        /// </summary>
        public static DisplayRotation ScreenDisplayRotation
        {
            get { return DeviceDisplay.MainDisplayInfo.Rotation; }
        }

        /// <summary>
        /// Get Screen Display Density
        /// </summary>
        public static double ScreenDisplayDensity
        {
            get { return DeviceDisplay.MainDisplayInfo.Density; }
        }

        #endregion

        #region Password System

        /// <summary>
        /// Hold SecureString used as Password
        /// </summary>
        private static System.Security.SecureString spassword = new SecureString();

        /// <summary>
        /// Get Secured Password used for Encryption and Decryption
        /// </summary>
        public static string GetPassword
        {
            get
            {
                if (spassword == null)
                {
                    if (retrivePassword().Result == true)
                    {
                        if (spassword.GetString() == "-1")
                            return "-1";
                        else
                            return spassword.Unsecure() + "~` ^|_./";
                    }
                    else
                    {
                        return "-1";
                    }
                }
                else
                {
                    if (spassword.GetString() == "-1")
                        return "-1";
                    else
                        return spassword.Unsecure() + "~` ^|_./";
                }
            }
        }

        /// <summary>
        /// Retrive Password
        /// </summary>
        /// <returns></returns>
        private static Task<bool> retrivePassword()
        {
            return Task.Run(() =>
            {
                return true;
            });
        }

        #endregion

        #region Initialisation 

        /// <summary>
        /// Initialisation Status carry when app runs each function
        /// </summary>
        private static InitialisationStatus ini_status = InitialisationStatus.None;

        /// <summary>
        /// Clear temporary folder when class is first used
        /// </summary>
        static AppGlobal()
        {
            DeleteAllFolderContains(GetAppInternalDataPath(AppPathType.TEMP, ""));
        }

        #endregion

        #region Geography

        /// <summary>
        /// Get Internal IP Address of a device
        /// </summary>
        /// <returns></returns>
        public static string GetInternalIPAddress()
        {
            var IpAddress = "";
            foreach (var i in Dns.GetHostAddresses(Dns.GetHostName()))
            {
                if (i.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    IpAddress = i.ToString();
                }
            }

            return IpAddress;
        }

        #endregion

        #region OS Stat

        /// <summary>
        /// Get User OS
        /// </summary>
        /// <returns></returns>
        public static UserOS GetUserOS
        {
            get
            {

                if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.Android)
                    return UserOS.Android;
                else if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.iOS)
                    return UserOS.IOS;
                else if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.macOS)
                    return UserOS.macOS;
                else if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.watchOS)
                    return UserOS.watchOS;
                else if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.Tizen)
                    return UserOS.Tizen;
                else if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.WinUI)
                    return UserOS.Windows;
                else if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.UWP)
                    return UserOS.Windows;
                else if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.MacCatalyst)
                    return UserOS.macOS;
                else if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.tvOS)
                    return UserOS.tvOS;

                return UserOS.UnKnown;
            }
        }

        /// <summary>
        /// Get User Device Access Medium
        /// </summary>
        /// <returns>Integer</returns>
        public static int GetUserDeviceAccessMedium()
        {

            if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.Android && Microsoft.Maui.Devices.DeviceInfo.Idiom == DeviceIdiom.Phone)
                return (int)UserAccessingMedium.AndroidPhone;
            else if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.Android && Microsoft.Maui.Devices.DeviceInfo.Idiom == DeviceIdiom.Watch)
                return (int)UserAccessingMedium.AndroidWatch;
            else if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.Android && Microsoft.Maui.Devices.DeviceInfo.Idiom == DeviceIdiom.TV)
                return (int)UserAccessingMedium.AndroidTV;
            else if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.Android && Microsoft.Maui.Devices.DeviceInfo.Idiom == DeviceIdiom.Tablet)
                return (int)UserAccessingMedium.AndroidTablet;

            else if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.iOS && Microsoft.Maui.Devices.DeviceInfo.Idiom == DeviceIdiom.Phone)
                return (int)UserAccessingMedium.iPhonePhone;
            else if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.iOS && Microsoft.Maui.Devices.DeviceInfo.Idiom == DeviceIdiom.Watch)
                return (int)UserAccessingMedium.AppleWatch;
            else if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.iOS && Microsoft.Maui.Devices.DeviceInfo.Idiom == DeviceIdiom.TV)
                return (int)UserAccessingMedium.AppleTV;
            else if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.iOS && Microsoft.Maui.Devices.DeviceInfo.Idiom == DeviceIdiom.Tablet)
                return (int)UserAccessingMedium.AppleiPad;

            else if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.WinUI && Microsoft.Maui.Devices.DeviceInfo.Idiom == DeviceIdiom.Phone)
                return (int)UserAccessingMedium.WindowsPhone;
            else if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.WinUI && Microsoft.Maui.Devices.DeviceInfo.Idiom == DeviceIdiom.Watch)
                return (int)UserAccessingMedium.WindowsWatch;
            else if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.WinUI && Microsoft.Maui.Devices.DeviceInfo.Idiom == DeviceIdiom.TV)
                return (int)UserAccessingMedium.WindowsTV;
            else if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.WinUI && Microsoft.Maui.Devices.DeviceInfo.Idiom == DeviceIdiom.Tablet)
                return (int)UserAccessingMedium.WindowsTablet;
            else if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.WinUI)
                return (int)UserAccessingMedium.DeskTopLaptop;
            else if (Microsoft.Maui.Devices.DeviceInfo.Platform == DevicePlatform.macOS)
                return (int)UserAccessingMedium.macOS;
            else
                return (int)UserAccessingMedium.OtherDevice;
        }

        /// <summary>
        /// Get User Device Type
        /// </summary>
        /// <returns>Integer</returns>
        public static UserAccessingMedium GetUserDeviceType()
        {
            return (UserAccessingMedium)GetUserDeviceAccessMedium();
        }

        #endregion 

        #region Guid
        /// <summary>
        /// Get Unique String based on current time
        /// <returns>Unique String</returns>
        /// <para>Example: 1af554211v54refrce442 </para>
        /// </summary>
        public static string GetUniqueID()
        {
            return (("" +
                            DateTime.Now.Day.ToString("x")
                                       + DateTime.Now.Month.ToString("x")
                                        + DateTime.Now.Year.ToString("x")
                                         + DateTime.Now.Hour.ToString("x")
                                         + DateTime.Now.Minute.ToString("x")
                                         + DateTime.Now.Second.ToString("x")
                                         + DateTime.Now.Millisecond.ToString("x"))).Replace(" ", "");
        }

        #endregion

        #region Web Server Communication

        /// <summary>
        /// Communicate with Server to see wether request is executable or not
        /// <para>Result 0 = MainURL ok.</para>
        /// <para>Result 2 = Can't Communicate With Server.</para>
        /// </summary>
        /// <returns>Integer</returns>
        /// 
        public static Task<int> CommunicateWithServer()
        {
            return Task.Run(() =>
            {
                if (IsInternetAvailable)
                {
                    if (GetUserDeviceType() != UserAccessingMedium.Console)
                    {
                        if (TestAbillityToCommunicateToURL(AppGlobal.ActiveServiceServerCode.ToString().Replace("_", ".")).Result == true)
                        {
                            return ((int)ServerCommResults.MainURL_OK);
                        }
                        else
                        {
                            return ((int)ServerCommResults.CantCommunicateWithServer);
                        }
                    }
                    else
                    { return ((int)ServerCommResults.MainURL_OK); }
                }
                else
                { return ((int)ServerCommResults.NoInternetConnection); }
            });
        }

        #endregion

        #region For Core Developers

        /// <summary>
        /// Delete all Folder Internal Contains in APP data directory
        /// </summary>
        /// <returns></returns>
        public static bool DeleteAllFolderContains(string DirectoryPath)
        {
            try
            {
                if (!Directory.Exists(DirectoryPath))
                {
                    Directory.CreateDirectory(DirectoryPath);
                }

                var filenames = Directory.GetFiles(DirectoryPath);
                for (int i = 0; i < filenames.Length; i++)
                { File.Delete(filenames[i]); }

                filenames = Directory.GetDirectories(DirectoryPath);
                for (int i = 0; i < filenames.Length; i++)
                { Directory.Delete(filenames[i], true); }


                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Download and extraxt file
        /// <para>Result CanWork=1 , CouldNotDownload=2 , CouldNotExtract=3 ,Failed=-1</para>
        /// </summary>
        /// <param name="LorraRoServerFileName"> Server's File Name to be Download</param>
        /// <param name="clientPath">Downloaded file name will be placed in client DownloadFilePath</param>
        /// <returns></returns>
        internal static Task<int> DownloadAndExtractSystemFiles(string LorraRoServerFileName, string clientPath)
        {
            return Task.Run(() =>
            {
                try
                {
                    var iresult = DownloadSystemFile(LorraRoServerFileName, clientPath).Result;

                    if (0 == iresult)//Means File Exists
                    {
                        if (Path.GetExtension(clientPath).ToLower() == ".zip")
                        {
                            var spath = Path.GetDirectoryName(clientPath);

                            if (string.IsNullOrEmpty(spath))
                            {
                                spath = AppGlobal.GetAppInternalDataPath(AppPathType.TEMP);
                            }

                            //extract to temp
                            var overlay = new ProcessingOverlayManager();
                            overlay.DisplayAsync("Extracting software updation! Please wait.");
                            
                                if (System.IO.Directory.Exists(spath) == false)
                                {
                                    System.IO.Directory.CreateDirectory(spath);
                                }

                                //make sure file is deleted before extraction
                                var DirtodelName = Path.Combine(spath, FileNameExtractor(LorraRoServerFileName));
                                var DirtodelNameNoExt = Path.Combine(spath, Path.GetFileNameWithoutExtension(DirtodelName));

                                if (System.IO.Directory.Exists(DirtodelNameNoExt))
                                {
                                    System.IO.Directory.Delete(DirtodelNameNoExt, true);
                                }

                                System.Threading.Thread.Sleep(1000);
                                overlay.ProcessingText(33);

                                //Extract downloaded file
                                ZipManager(clientPath, spath, ZipFileOps.Extract).Wait();

                                //make sure to include _i_ as prefix 
                                System.IO.File.Copy(Path.Combine(spath, "_i_" + Path.GetFileNameWithoutExtension(LorraRoServerFileName), LorraRoServerFileName), clientPath, true);

                                if (System.IO.Directory.Exists(Path.Combine(spath, "_i_" + Path.GetFileNameWithoutExtension(LorraRoServerFileName))))
                                {
                                    System.IO.Directory.Delete(Path.Combine(spath, "_i_" + Path.GetFileNameWithoutExtension(LorraRoServerFileName)), true);
                                }

                                System.Threading.Thread.Sleep(1000);
                                overlay.CurrentProcessState = ProcessingOverlayState.Done;
                            
                        }
                        else
                        {
                            return 0;
                        }

                        return 0;
                    }
                    else if (2 == iresult)//Means couldnt download file from server , we will try to use project to save valuable time for user
                    {
                        //See if ps file name exists inside project 
                        string fullpath;

                        if (LorraRoServerFileName.Contains("."))
                        {
                            fullpath = "NoAds/Warner_" + LorraRoServerFileName + ".pss";//If bundle name is provided
                        }
                        else
                        {
                            fullpath = "NoAds/Warner.bundle.pss";
                        }

                        using var stream = Microsoft.Maui.Storage.FileSystem.OpenAppPackageFileAsync(fullpath).Result;
                        if (stream != null)
                        {
                            using (var fs = File.OpenWrite(clientPath))
                            {
                                stream.CopyTo(fs);
                            }

                            if (Path.GetExtension(clientPath).ToLower() == ".zip")
                            {
                                var spath = Path.GetDirectoryName(clientPath);

                                if (string.IsNullOrEmpty(spath))
                                {
                                    spath = AppGlobal.GetAppInternalDataPath(AppPathType.TEMP);
                                }

                                //extract to temp
                                var overlay = new ProcessingOverlayManager();
                                overlay.DisplayAsync("Extracting software updation! Please wait.");
                                
                                    if (System.IO.Directory.Exists(spath) == false)
                                    {
                                        System.IO.Directory.CreateDirectory(spath);
                                    }

                                    //make sure file is deleted before extraction
                                    var DirtodelName = Path.Combine(spath, FileNameExtractor(LorraRoServerFileName));
                                    var DirtodelNameNoExt = Path.Combine(spath, Path.GetFileNameWithoutExtension(DirtodelName));

                                    if (System.IO.Directory.Exists(DirtodelNameNoExt))
                                    {
                                        System.IO.Directory.Delete(DirtodelNameNoExt, true);
                                    }

                                    System.Threading.Thread.Sleep(1000);
                                    overlay.ProcessingText(33);

                                    //Extract downloaded file
                                    ZipManager(clientPath, spath, ZipFileOps.Extract).Wait();

                                    //make sure to include _i_ as prefix if last is not bundle
                                    System.IO.File.Copy(Path.Combine(spath, "_i_" + Path.GetFileNameWithoutExtension(LorraRoServerFileName), LorraRoServerFileName), clientPath, true);
                                    if (System.IO.Directory.Exists(Path.Combine(spath, "_i_" + Path.GetFileNameWithoutExtension(LorraRoServerFileName))))
                                    {
                                        System.IO.Directory.Delete(Path.Combine(spath, "_i_" + Path.GetFileNameWithoutExtension(LorraRoServerFileName)), true);
                                    }

                                    System.Threading.Thread.Sleep(1000);

                                    overlay.CurrentProcessState = ProcessingOverlayState.Done;
                                
                            }

                            return 0;
                        }
                        else
                        {
                            return 2;
                        }
                    }
                    else
                    {
                        return iresult;
                    }
                }
                catch (Exception ex)
                {
                    return -1;
                }
            });
        }

        /// <summary>
        /// Download Specific system file from App based on file type, version and server
        /// <para>Result 0 = Ok downloaded all we need from server.</para>
        /// <para>Result 1 = No need to Download Since File Already Exists On Device, just use the path.</para>
        /// <para>Result 2 = Could Not Download Files due to server could not fint it or api is up </para>
        /// <para>Result 3 = Error while Extracting zip files.</para>
        /// <para>Result -1 = Failed.</para>
        /// <para>LorraRoServerFileName Example: ValidateToken.bundle.pss, mi11if.settings, index.html.pss, Help2.pages.pss etc</para>
        /// </summary>
        /// <param name="LorraRoServerFileName"> Server's File Name that exists on server</param>
        /// <param name="clientPath">Downloaded file name will be placed in client DownloadFilePath</param>
        /// <returns>Integer</returns>
        /// 
        public static Task<int> DownloadSystemFile(string LorraRoServerFileName, string clientPath, bool AutoChangeServerIfRequired = true, bool forceDownload = false)
        {
            return Task.Run(async () =>
            {

                if (IsInternetAvailable)
                {
                    if (GetUserDeviceType() != UserAccessingMedium.Console)
                    {
                        if (TestAbillityToCommunicateToURL(ActiveWebSiteCode.ToString().Replace("_", ".")).Result == true || AutoChangeServerIfRequired == false)
                        {
                            try
                            {
                                if (File.Exists(clientPath) == false || forceDownload == true)
                                {
                                    using (var httpclient = new System.Net.Http.HttpClient())
                                    using (var response = await httpclient.GetAsync(GetActiveServiceServerURL + "api/assets/upgrade?file=" + LorraRoServerFileName))
                                    {
                                        
                                            response.EnsureSuccessStatusCode();
                                            File.WriteAllBytes(clientPath, await response.Content.ReadAsByteArrayAsync());
                                        
                                    }
                                }

                                return 0; //Ok downloaded all we need from server.
                            }
                            catch
                            {
                                return 2;//Could Not Download File
                            }
                        }
                        else
                        {
                            return ((int)ServerCommResults.CantCommunicateWithServer);
                        }
                    }
                    else
                    { return ((int)ServerCommResults.MainURL_OK); }
                }
                else
                { return ((int)ServerCommResults.NoInternetConnection); }

            });
        }

        /// <summary>
        /// Take image provided and upload to server, the result returns both filename and full file path
        /// <para>Result[0] = Status (0 = ok, 2 = error)</para>
        /// <para>Result[1] = Image Name</para>
        /// <para>Result[2] = Image Path</para>
        /// <para>Result[3] = Error</para>
        /// </summary>
        /// <param name="UploadableFileNameWithPath">Full path of the image to upload</param>
        /// <param name="AutoChangeServerIfRequired"></param>
        /// <returns>List of strings</returns>
        /// 
        public static Task<List<string>> UploadProfileImage(string UploadableFileNameWithPath, bool AutoChangeServerIfRequired = true)
        {
            return Task.Run(() =>
            {
                List<string> results = new List<string>();

                if(IsInternetAvailable)
                {
                    if(File.Exists(UploadableFileNameWithPath))
                    {
                        string webAddress = AppGlobal.GetActiveServiceServerURL + "api/assets/profileimageupload?useremail=" + AppUserData.CurrentUserDetail.LorraRoIDEmail;

                        using (MultipartFormDataContent form = new MultipartFormDataContent())
                        {
                            NameValueCollection values = new NameValueCollection
                        {
                            { "useremail", AppUserData.CurrentUserDetail.LorraRoIDEmail },
                        };

                            foreach (string key in values.Keys)
                            {
                                string value = values.Get(key);
                                form.Add(new StringContent(value), key);
                            }

                            form.Add(new ByteArrayContent(System.IO.File.ReadAllBytes(UploadableFileNameWithPath)), "files", Path.GetFileName(UploadableFileNameWithPath));

                            using HttpClient client = new HttpClient();
                            using HttpResponseMessage response = client.PostAsync(webAddress, form).Result;

                            string reply = response.Content.ReadAsStringAsync().Result;

                            System.Collections.Specialized.NameValueCollection uploadDetails = new System.Collections.Specialized.NameValueCollection();
                            foreach (var field in Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(reply)) uploadDetails.Add(field.Key, field.Value);

                            if (!string.IsNullOrEmpty(uploadDetails.Get("PATH")) && !string.IsNullOrEmpty(uploadDetails.Get("FILENAME")))
                            {
                                results.Add("0");
                                results.Add(uploadDetails.Get("FILENAME"));
                                results.Add(uploadDetails.Get("PATH"));
                                results.Add("");
                            }
                            else
                            {
                                results.Add("2");
                                results.Add("");
                                results.Add("");
                                results.Add(uploadDetails.Get("ERROR"));
                            }
                        }
                    }
                    else
                    {
                        results.Add("2");
                        results.Add("");
                        results.Add("");
                        results.Add("An error occured, File Doesnt Exist in Path");
                    }
                }
                else
                {
                    results.Add("2");
                    results.Add("");
                    results.Add("");
                    results.Add("An error occured, No Internet.");
                }

                return results;
            });
        }

        /// <summary>
        /// Serialise Object of any form to String
        /// </summary>
        /// <param name="o">Object to serialise</param>
        /// <param name="type">typeof(myobject)</param>
        /// <returns>string</returns>
        public static string SerialiseOject(object o, System.Type type)
        {
            XmlSerializer xsSubmit = new XmlSerializer(type);

            using (var sww = new StringWriter())
            {
                xsSubmit.Serialize(sww, o);
                return sww.ToString();
            }
        }

        /// <summary>
        /// Deserialise String Object of any form
        /// </summary>
        /// <param name="SerialiseOject">Object to deserialise</param>
        /// <param name="type">typeof(myobject)</param>
        /// <returns>object</returns>
        public static object DeserializeToObject(string SerialiseOject, System.Type type)
        {
            XmlSerializer ser = new XmlSerializer(type);
            using (StringReader sr = new StringReader(SerialiseOject))
            {
                return ser.Deserialize(sr);
            }
        }

        #endregion
        
        #region Popups

        #region Alert
        /// <summary>
        /// Display alert box with as many as buttons that user can provide as parameters
        /// Just pass either two button parameters or three button parameters
        /// </summary>
        /// <param name="Title">Title of alert box</param>
        /// <param name="content">Content of alert box</param>
        /// <param name="theme">Look and feel of alert box</param>
        /// <param name="button1">Optional First Button</param>
        /// <param name="button2">Optional Second Button</param>
        /// <param name="button3">Optional Third Button</param>
        /// <returns></returns>
        public static Task<LorraRoPopUp> DisplayAlertWithButtons(String Title, Microsoft.Maui.Controls.View content, LorraRoTheme theme = LorraRoTheme.Blue, LorraRoButton button1 = null, LorraRoButton button2 = null, LorraRoButton button3 = null)
        {

            var pop = new LorraRoPopUp(Title, content, theme.ToString().Replace("_", " "), button1, button2, button3);

            return MainThread.InvokeOnMainThreadAsync(() =>
            {
                if (AppGlobal.ApplicationMainPage is MainPage)
                {
                    MainPage mps = (MainPage)AppGlobal.ApplicationMainPage;

                    if (mps.PopUpsRegistered() == true)
                    {
                        mps.InvokePopUp(pop);
                    }
                    else
                    {
                        AppGlobal.ApplicationMainPage.Navigation.PushModalAsync(pop);
                    }
                }
                else
                {
                    AppGlobal.ApplicationMainPage.Navigation.PushModalAsync(pop);
                }

                return pop;
            });
        }


        /// <summary>
        /// Advance Version where you can define up to three buttons and allow them get clicked 
        /// </summary>
        /// <param name="Title">Title of alert box</param>
        /// <param name="content">Content of alert box</param>
        /// <param name="theme">Look and feel of alert box</param>
        /// <param name="Button1text">1 if display , otherwise 0, like YES Button</param>
        /// <param name="Button1_Image">image for button one to be displayed</param>
        /// <param name="Button2text">2 if display, otherwise 0/-1  like NO Button</param>
        /// <param name="Button2_Image">image for button two to be displayed</param>
        /// <param name="Button3text">3 if display, otherwise 0/-1  If YES nO defined for YESNo type then its CANCEL</param>
        /// <param name="Button3_Image">image for button three to be displayed</param>
        /// <param name="YesNoTheme">TRUE if you want to display YES/NO Button only, in this case parameters 3 , 4 and 5 can be ignored</param>
        /// <param name="UserAction">Delegate method when user is pressing button</param>
        /// <param name="AutoCloseOnButtonAction">if this is true then user action get blocked while button is pressed</param>
        /// <returns>LorraRoPopUp</returns>
        public static Task<LorraRoPopUp> DisplayAlert(String Title, Microsoft.Maui.Controls.View content, LorraRoTheme theme = LorraRoTheme.Blue, String Button1text = "", String Button1_Image = "", String Button2text = "", String Button2_Image = "", String Button3text = "", String Button3_Image = "", Boolean YesNoTheme = false, Action<int> UserAction = null, bool AutoCloseOnButtonAction = true)
        {
            var pop = new LorraRoPopUp(Title, content, theme.ToString().Replace("_", " "), Button1text, Button1_Image, Button2text, Button2_Image, Button3text, Button3_Image, YesNoTheme, UserAction, AutoCloseOnButtonAction);

            return MainThread.InvokeOnMainThreadAsync(() =>
            {
                if (AppGlobal.ApplicationMainPage is MainPage)
                {
                    MainPage mps = (MainPage)AppGlobal.ApplicationMainPage;

                    if (mps.PopUpsRegistered() == true)
                    {
                        mps.InvokePopUp(pop);
                    }
                    else
                    {
                        AppGlobal.ApplicationMainPage.Navigation.PushModalAsync(pop);
                    }
                }
                else
                {
                    AppGlobal.ApplicationMainPage.Navigation.PushModalAsync(pop);
                }

                return pop;
            });
        }

        /// <summary>
        /// Shows a message with one button, through DisplayAlert; the button's image is a file in the given app folder.
        /// </summary>
        public static Task<LorraRoPopUp> DisplayAlert(String Title, String message, String Button1text, String Button1_Image, AppPathType ImagePathType, LorraRoTheme theme)
        {
            return DisplayAlert(Title, new Label { Text = message }, theme, Button1text, string.IsNullOrEmpty(Button1_Image) ? "" : GetAppInternalDataPath(ImagePathType, Button1_Image));
        }

        #endregion

        #endregion

        #region Private Zone 

        #region Check Communication To URL

        /// <summary>
        /// Ping To specific URL and Get Confirmation Code if Successfully Communicated or not
        /// </summary>
        /// <param name="smainurl">URL to ping that particular url</param>
        /// <returns>true or false</returns>
        private static Task<bool> TestAbillityToCommunicateToURL(string smainurl)
        {
            return Task.Run(async () =>
            {
                try
                {
#if ANDROID || WINDOWS


                    if (vbdotnet.StringManipulator.IsStringNullOrBlank(smainurl) == false)
                    {
                        string prefix = "http://";

                        if(AppGlobal.CanIgnoreSSL == true)
                        {
                            prefix = "https://";
                        }

                        HttpWebRequest wReq = (HttpWebRequest)WebRequest.Create(prefix + smainurl);
                        wReq.Timeout = 6000;

                        

                        wReq.KeepAlive = false;
                        wReq.Proxy = null;

                        WebResponse wResp = wReq.GetResponse();
                        var httpresult = ((HttpWebResponse)wResp).StatusCode;
                        wResp.Close();

                        if (httpresult == System.Net.HttpStatusCode.OK)//Connected
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
#else
               bool sresult = false;
               if (vbdotnet.StringManipulator.IsStringNullOrBlank(smainurl) == false)
            {
                   using (HttpClient httpclientc = new HttpClient())
                   using (HttpResponseMessage response = await httpclientc.GetAsync("http://" + smainurl))
                   {
                       if (response.StatusCode.ToString().ToLower() == "ok")//Connected
                       {
                           sresult = true;
                       }
                       else
                       {
                           //Not Connected
                           sresult = false;
                       }
                   }
               }

               return sresult;
#endif
                }
                catch
                {
                    return false;
                }
            });
        }

        /// <summary>
        /// Attend Zip Files either for Zip or Unzip  , specify when using so true , client sources and extraction folder of extraction needed
        /// </summary>
        /// <param name="sSource"></param>
        /// <param name="sDirectory"></param>
        /// <param name="fileOps"></param>
        private static Task ZipManager(string sSource, string sDirectory, ZipFileOps fileOps)
        {

            return Task.Run(() =>
            {
                try
                {
#if ANDROID || WINDOWS
                    if (fileOps == ZipFileOps.Extract)
                    {
                        if (sSource.Length > 0 && sDirectory.Length > 0)
                        {
                            string destinationDirectory = sDirectory;

                            // The destination holds the archive itself, so it is extracted over, not emptied first.
                            Directory.CreateDirectory(destinationDirectory);

                            ZipFile.ExtractToDirectory(sSource, destinationDirectory, true);
                        }

                        if (File.Exists(sSource))
                        {
                            File.Delete(sSource);
                        }
                    }
                    else
                    {
                        using (ZipArchive sze = ZipFile.Open(sSource, ZipArchiveMode.Update))
                        {
                            sze.CreateEntry(sDirectory);
                        }
                    }
#endif
                }
                catch
                {
                }
            });
        }

        #endregion

        #region Extract File Name From Complete PATH

        /// <summary>
        /// Extract File Name From full directry path
        /// </summary>
        /// <param name="sMain"></param>
        /// <returns></returns>
        private static string FileNameExtractor(string sMain)
        {
            return sMain.Substring(sMain.LastIndexOf("\\") + 1);
        }

        #endregion

        #endregion
    }
    #endregion
#pragma warning restore CA1050
}
