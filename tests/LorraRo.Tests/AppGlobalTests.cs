using LorraRo.Stubs;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;

namespace LorraRo.Tests
{
    /// <summary>AppGlobal's helpers.</summary>
    public class AppGlobalTests : StandInTest
    {
        [Fact]
        public void DeviceFacts_PathsScreenAndIdentity()
        {
            // Icons sit under System/Icons in the app data folder, Cache goes straight into the
            // cache folder, and Flags must resolve to the same path GetAppFlagsPath gives.
            Assert.Equal(Path.Combine(FileSystem.AppDataDirectory, "System", "Icons", "a.png"), AppGlobal.GetAppInternalDataPath(AppPathType.Icons, "a.png"));
            Assert.Equal(Path.Combine(FileSystem.CacheDirectory, "c"), AppGlobal.GetAppInternalDataPath(AppPathType.Cache, "c"));
            Assert.Equal(AppGlobal.GetAppFlagsPath("fr.png"), AppGlobal.GetAppInternalDataPath(AppPathType.Flags, "fr.png"));

            // A 2400 by 1080 screen is wider than it is high, so the orientation is expected to be
            // Landscape.
            DeviceStandIn.SetScreen(2400, 1080);
            Assert.Equal((2400, 1080, DisplayOrientation.Landscape), (AppGlobal.ScreenDisplayWidth, AppGlobal.ScreenDisplayHeight, AppGlobal.ScreenDisplayOrientation));

            // On the test host no platform is recognised, so the OS is UnKnown, the medium is
            // OtherDevice and the product id is empty.
            Assert.Equal(UserOS.UnKnown, AppGlobal.GetUserOS);
            Assert.Equal(UserAccessingMedium.OtherDevice, AppGlobal.GetUserDeviceType());
            Assert.Equal("", AppGlobal.GetProductID());

            // The device id is 32 characters and is written to device.id in the default root, so
            // the file must hold the same value the call returned.
            var id = AppGlobal.GetDeviceID();
            Assert.Equal(32, id.Length);
            Assert.Equal(id, File.ReadAllText(AppGlobal.GetAppInternalDataPath(AppPathType.DefaultRoot, "device.id")));
            Assert.Matches("^[0-9a-f]+$", AppGlobal.GetUniqueID());
            Assert.Equal("sales@lorraro.com", AppGlobal.GetEmailAddress(LorraRoEmailTypes.sales));
            Assert.Equal("https://services.lorraro.com/", AppGlobal.GetActiveServiceServerURL);
            Assert.NotEqual("", AppGlobal.GetInternalIPAddress());

            Assert.True(AppGlobal.IsInternetAvailable && AppGlobal.IsWiFiConnected);
            DeviceStandIn.NetworkOn = false;
            Assert.False(AppGlobal.IsInternetAvailable || AppGlobal.IsWiFiConnected);
        }

        [Fact]
        public async Task CommunicateWithServer_ReachedNotReachedAndOffline()
        {
            Assert.Equal(0, await AppGlobal.CommunicateWithServer());

            ServerStandIn.Unavailable["services.lorraro.com"] = true;
            Assert.Equal(2, await AppGlobal.CommunicateWithServer());

            DeviceStandIn.NetworkOn = false;
            Assert.Equal(-32, await AppGlobal.CommunicateWithServer());
        }

        [Fact]
        public async Task DownloadSystemFile_SavesTheServedBytes()
        {
            var target = AppGlobal.GetAppInternalDataPath(AppPathType.Data, "laptop.png");
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            Assert.Equal(0, await AppGlobal.DownloadSystemFile("ad-laptop.png", target, true, true));
            Assert.Equal(ServedFile("ad-laptop.png"), File.ReadAllBytes(target));

            // An unknown name gives 2 and leaves no file at the target.
            Assert.Equal(2, await AppGlobal.DownloadSystemFile("no-such.pss", AppGlobal.GetAppInternalDataPath(AppPathType.Data, "none.pss")));
            Assert.False(File.Exists(AppGlobal.GetAppInternalDataPath(AppPathType.Data, "none.pss")));

            ServerStandIn.Unavailable["lorraro.com"] = true;
            Assert.Equal(2, await AppGlobal.DownloadSystemFile("ad-laptop.png", target, true, true));
            DeviceStandIn.NetworkOn = false;
            Assert.Equal(-32, await AppGlobal.DownloadSystemFile("ad-laptop.png", target));
        }

        [Fact]
        public async Task DownloadAndExtractSystemFiles_ShowsItsOverlayOverTheMainPage()
        {
            // The progress popup is pushed as the only modal page on ApplicationMainPage, and the
            // test waits for it to show 33%.
            var main = new ContentPage();
            AppGlobal.ApplicationMainPage = main;
            var target = AppGlobal.GetAppInternalDataPath(AppPathType.TEMP, "help.pages.zip");

            var result = await AppGlobal.DownloadAndExtractSystemFiles("help.pages.zip", target);

            var overlay = Assert.IsType<LorraRoPopUp>(Assert.Single(main.Navigation.ModalStack));
            Assert.Equal("Extracting software updation! Please wait.", overlay.Title);
            await Until(() => FindLabel(overlay, "33%"));
            // Extraction is compiled for Android and Windows only; here the copy of the extracted file fails.
            Assert.Equal(-1, result);

            // What an extraction leaves is copied over the download, and its folder removed.
            var extracted = Path.Combine(AppGlobal.GetAppInternalDataPath(AppPathType.TEMP), "_i_help.pages");
            // A folder named _i_ plus the file name without .zip, holding a file named like the
            // download, stands for an extraction's output; the second call copies that file over
            // the target, deletes the folder and returns 0.
            Directory.CreateDirectory(extracted);
            File.WriteAllText(Path.Combine(extracted, "help.pages.zip"), "help pages");
            Assert.Equal(0, await AppGlobal.DownloadAndExtractSystemFiles("help.pages.zip", target));
            Assert.Equal("help pages", File.ReadAllText(target));
            Assert.False(Directory.Exists(extracted));
        }

        /// <summary>
        /// Searches depth first through visual children and returns true at the first Label whose
        /// text matches exactly.
        /// </summary>
        private static bool FindLabel(Element root, string text) =>
            root is Label l && l.Text == text || root is IVisualTreeElement v && v.GetVisualChildren().OfType<Element>().Any(c => FindLabel(c, text));

        [Fact]
        public async Task UploadProfileImage_StoresItForTheSignedInUser()
        {
            var image = Path.Combine(DataFolder, "me.png");
            File.WriteAllBytes(image, ServedFile("provider-shopmart.png"));
            AppUserData.CurrentUserDetail.LorraRoIDEmail = "asha@example.com";

            Assert.Equal(new[] { "0", "profile_u-1001", "https://services.lorraro.com/getprofile.php?userid=u-1001", "" }, await AppGlobal.UploadProfileImage(image));
            // Reading the image back through the client returns exactly the uploaded bytes.
            Assert.Equal(ServedFile("provider-shopmart.png"), await new ClientLorraRo().GetProfileImageAsync("u-1001"));

            AppUserData.CurrentUserDetail.LorraRoIDEmail = "stranger@example.com";
            Assert.Equal(new[] { "2", "", "", "Unknown user" }, await AppGlobal.UploadProfileImage(image));
            Assert.Equal("An error occured, File Doesnt Exist in Path", (await AppGlobal.UploadProfileImage(image + ".gone"))[3]);
            DeviceStandIn.NetworkOn = false;
            Assert.Equal("An error occured, No Internet.", (await AppGlobal.UploadProfileImage(image))[3]);
        }

        [Fact]
        public async Task Preferences_SavedEncryptedWithTheAppPassword()
        {
            // The getter returns the new country at once, while the database values are checked by
            // polling until they are stored encrypted: they must differ from the plain text and
            // decrypt with GetPassword.
            var db = new AppDatabase();
            AppGlobal.UserSelectedCountryName = "France";
            AppGlobal.UserSelectedLanguage = "fr-FR";
            Assert.Equal("France", AppGlobal.UserSelectedCountryName);

            await Until(() => db.GetAppCountryName().Result != "France" && TextEncryption.Decrypt(db.GetAppCountryName().Result, AppGlobal.GetPassword) == "France");
            await Until(() => TextEncryption.Decrypt(db.GetAppUserLanguage().Result, AppGlobal.GetPassword) == "fr-FR");
        }

        [Fact]
        public void TextEncryption_RoundTripsAndNeedsThePassword()
        {
            // The plain text holds a '|' and a non-ASCII character; the cipher text must hold no
            // '|' so it can sit in a '|'-separated reply. Two encryptions of the same text differ,
            // and a wrong password throws a CryptographicException or a subclass of it.
            var secret = TextEncryption.Encrypt("https://shop.example.com/?a=1|b=2 ✓", "pw");
            Assert.DoesNotContain("|", secret);
            Assert.NotEqual(secret, TextEncryption.Encrypt("https://shop.example.com/?a=1|b=2 ✓", "pw"));
            Assert.Equal("https://shop.example.com/?a=1|b=2 ✓", TextEncryption.Decrypt(secret, "pw"));
            Assert.ThrowsAny<System.Security.Cryptography.CryptographicException>(() => TextEncryption.Decrypt(secret, "other"));
        }

        [Fact]
        public void Serialisation_RoundTripsAnObject()
        {
            // Only ID, Title and PublishDate are compared after the round trip.
            var item = new Models.NewsItem { ID = "n-9", Title = "Tea & toast", PublishDate = new DateTime(2026, 5, 6) };
            var xml = AppGlobal.SerialiseOject(item, typeof(Models.NewsItem));
            var back = (Models.NewsItem)AppGlobal.DeserializeToObject(xml, typeof(Models.NewsItem));
            Assert.Equal((item.ID, item.Title, item.PublishDate), (back.ID, back.Title, back.PublishDate));
        }

        [Fact]
        public async Task DisplayAlert_ModalOnAPlainPageAndButtonsReportTheirNumber()
        {
            var main = new ContentPage();
            // Replacing the navigation proxy's Inner with ModalPushes records, for each modal
            // push, whether it ran on the main thread.
            var pushes = new ModalPushes();
            ((NavigationProxy)main.Navigation).Inner = pushes;
            AppGlobal.ApplicationMainPage = main;
            var pressed = new List<int>();

            // Yes, No and Later are the button texts; the Red theme colours the first button
            // Colors.Red. UserAction receives the 1-based button number, so clicking the second
            // button adds 2, and the popup then closes itself.
            var pop = await AppGlobal.DisplayAlert("Delete?", new Label { Text = "Sure?" }, LorraRoTheme.Red, "Yes", "", "No", "", "Later", "", false, pressed.Add, true);
            Assert.Same(pop, Assert.Single(main.Navigation.ModalStack));
            var buttons = Buttons(pop);
            Assert.Equal(new[] { "Yes", "No", "Later" }, buttons.Select(b => b.Text));
            Assert.Equal(Colors.Red, buttons[0].BackgroundColor);

            ((IButtonController)buttons[1]).SendClicked();
            Assert.Equal(new[] { 2 }, pressed);
            await Until(() => main.Navigation.ModalStack.Count == 0);

            // The overload that takes a plain message string shows that message as a label with
            // the single Ok button.
            var note = await AppGlobal.DisplayAlert("No Internet", "Please connect.", "Ok", "", AppPathType.Icons, LorraRoTheme.Blue);
            Assert.True(FindLabel(note, "Please connect."));
            Assert.Equal("Ok", Assert.Single(Buttons(note)).Text);

            // YesNoTheme supplies Yes and No buttons. Calling UserAction directly adds 1. With
            // AutoCloseOnButtonAction false the popup is still on the modal stack 200 ms later,
            // and all three popups were pushed on the main thread.
            var kept = await AppGlobal.DisplayAlert("Pick", null, LorraRoTheme.Green, YesNoTheme: true, UserAction: pressed.Add, AutoCloseOnButtonAction: false);
            kept.UserAction(1);
            Assert.Equal(new[] { "Yes", "No" }, Buttons(kept).Select(b => b.Text));
            Assert.Equal(new[] { 2, 1 }, pressed);
            await Task.Delay(200);
            Assert.Contains(kept, main.Navigation.ModalStack);
            Assert.Equal(new[] { true, true, true }, pushes.OnUiThread);
        }

        /// <summary>Records whether each modal page was pushed on the UI thread.</summary>
        private class ModalPushes : NavigationProxy
        {
            /// <summary>
            /// One entry per modal push, in push order.
            /// </summary>
            public readonly List<bool> OnUiThread = new List<bool>();

            protected override Task OnPushModal(Page modal, bool animated)
            {
                OnUiThread.Add(MainThread.IsMainThread);
                return base.OnPushModal(modal, animated);
            }
        }

        [Fact]
        public async Task DisplayAlertWithButtons_InsideAMainPageThatHostsPopups()
        {
            // While MainPage has no content, the popup goes onto the modal stack. Once its Content
            // is a Grid, the popup is added to that Grid as a second child instead, and clicking
            // OK or calling Close removes it again.
            var main = new MainPage();
            AppGlobal.ApplicationMainPage = main;
            var before = await AppGlobal.DisplayAlertWithButtons("Before content", new Label(), LorraRoTheme.Gray);
            Assert.Contains(before, main.Navigation.ModalStack);

            var host = new Grid { new Label { Text = "app" } };
            main.Content = host;
            var ok = new LorraRoButton("OK");
            var pop = await AppGlobal.DisplayAlertWithButtons("Saved", new Label { Text = "All done" }, LorraRoTheme.Khaki, ok);
            await Until(() => FindLabel(main, "All done"));
            Assert.DoesNotContain(pop, main.Navigation.ModalStack);
            Assert.Equal(2, host.Count);

            ((IButtonController)ok).SendClicked();
            await Until(() => host.Count == 1);

            var kept = await AppGlobal.DisplayAlert("Pick", null, LorraRoTheme.Green, YesNoTheme: true, AutoCloseOnButtonAction: false);
            await Until(() => host.Count == 2);
            kept.Close();
            await Until(() => host.Count == 1);
        }

        /// <summary>
        /// Collects LorraRoButtons depth first in visual order; a button's own children are not
        /// searched.
        /// </summary>
        private static List<LorraRoButton> Buttons(Element root) =>
            root is LorraRoButton b ? new List<LorraRoButton> { b }
            : root is IVisualTreeElement v ? v.GetVisualChildren().OfType<Element>().SelectMany(Buttons).ToList() : new List<LorraRoButton>();

        [Fact]
        public void Folders_TempClearedOnFirstUseAndFoldersEmptied()
        {
            // LeftInTemp must already be gone because the temp folder is cleared on first use.
            Assert.False(File.Exists(LeftInTemp));

            var folder = Path.Combine(DataFolder, "to-empty");
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllText(Path.Combine(folder, "a.txt"), "a");
            File.WriteAllText(Path.Combine(folder, "sub", "b.txt"), "b");
            // Files and subfolders are removed but the folder itself remains, so listing it
            // afterwards succeeds and comes back empty.
            Assert.True(AppGlobal.DeleteAllFolderContains(folder));
            Assert.Empty(Directory.GetFileSystemEntries(folder));
        }

        [Fact]
        public async Task CloseApp_AsksThePlatformToQuit()
        {
            await Task.Run(AppGlobal.CloseApp);
            await Until(() => DeviceStandIn.QuitRequested);
        }
    }
}
