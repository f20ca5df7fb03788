/*
 * Drives the LorraRo controls on DeviceStandIn and ServerStandIn: the LorraRoPage title bar,
 * content, background and bottom tabs, the page background saved through AppDatabase and chosen by
 * screen shape, LorraRoAdvertisement fetching, display and taps, ProcessingCircleAnimation, and
 * the SecureString extensions. UI changes land asynchronously, so the tests poll with Until
 * instead of asserting right after a call. Page tests reach into the built visual tree by child
 * index, so they depend on the layout order these controls produce.
 */
using LorraRo.Stubs;

namespace LorraRo.Tests
{
    /// <summary>The controls and SecureStringExtension.</summary>
    public class ControlTests : StandInTest
    {
        [Fact]
        public async Task LorraRoPage_TitleBarContentBackgroundAndTabs()
        {
            var page = new LorraRoPage();
            Assert.Equal("LorraRo Stand-in", page.TitleText);
            page.TitleText = "Inbox";
            var menu = new LorraRoButton("Menu");
            page.AddTitlebarIconButton(menu);
            page.DefaultTitleBar();
            // DefaultTitleBar sets the title view asynchronously, so the test waits for it before
            // casting it to a Grid.
            await Until(() => Shell.GetTitleView(page) != null);
            var bar = (Grid)Shell.GetTitleView(page);
            var buttons = bar.Children.OfType<StackLayout>().Single();
            Assert.Equal("Inbox", bar.Children.OfType<Label>().Single().Text);
            // The busy indicator sits at index 0 of the button row, so the added menu button lands
            // at index 1.
            Assert.Same(menu, buttons.Children[1]);

            var busy = (ProcessingCircleAnimation)buttons.Children[0];
            // ShowProcessing makes the indicator visible and playing, and StopProcessing hides and
            // halts it.
            page.ShowProcessing();
            await Until(() => busy.IsVisible && busy.IsAnimationPlaying);
            page.StopProcessing();
            await Until(() => !busy.IsVisible && !busy.IsAnimationPlaying);

            var logo = new Label { Text = "Logo" };
            // A custom title view replaces the title label and clears TitleText to "".
            page.AddTitleBarView(logo);
            Assert.Equal("", page.TitleText);
            Assert.Same(logo, bar.Children.OfType<Label>().Single());

            var body = new Label { Text = "body" };
            page.SetPageContent(body);
            // SetPageContent wraps the body: the root AbsoluteLayout holds the background Image at
            // child 0 and a Grid with the body at child 1.
            var root = (AbsoluteLayout)page.Content;
            var background = (Image)root.Children[0];
            Assert.Same(body, ((Grid)root.Children[1]).Children[0]);

            var picture = Path.Combine(DataFolder, "back.png");
            File.WriteAllBytes(picture, ServedFile("ad-laptop.png"));
            page.SetBackgroundImage(picture);
            await Until(() => (background.Source as FileImageSource)?.File == picture);
            page.SetBackgroundImageOpacity(0.4);
            await Until(() => background.Opacity == 0.4);

            page.AddBottomTab("Home", "home.png");
            page.AddBottomTab("News");
            page.SetTabText(1, "Headlines");
            // With AppPathType.Flags, the tab image path is resolved through
            // AppGlobal.GetAppFlagsPath.
            page.SetTabImage(1, "news.png", AppPathType.Flags);
            page.SetMinimumWidth_BottomTab(90);
            var tabs = page.GetTabsControl;
            // The tabs control sits in grid row 1, and every tab button gets the minimum width set
            // at 289.
            Assert.Equal(1, Grid.GetRow(tabs));
            var tabButtons = tabs.Children.OfType<LorraRoButton>().ToList();
            Assert.Equal(new[] { "Home", "Headlines" }, tabButtons.Select(t => t.Text));
            Assert.Equal(AppGlobal.GetAppFlagsPath("news.png"), ((FileImageSource)tabButtons[1].ImageSource).File);
            Assert.Equal(Button.ButtonContentLayout.ImagePosition.Top, tabButtons[0].ContentLayout.Position);
            Assert.All(tabButtons, t => Assert.Equal(90, t.MinimumWidthRequest));
        }

        [Fact]
        public async Task LorraRoPage_ShowsTheSavedBackgroundByScreenShape()
        {
            // Both background files are written to the System data path before their names are
            // saved.
            foreach (var name in new[] { "portrait.png", "landscape.png" })
                File.WriteAllBytes(AppGlobal.GetAppInternalDataPath(AppPathType.System, name), ServedFile("ad-sneakers.png"));
            static string Shown(LorraRoPage page) => (((Image)((AbsoluteLayout)page.Content).Children[0]).Source as FileImageSource)?.File;

            // A 1080 by 2400 screen is taller than wide, so the page shows the portrait file once
            // the names are saved.
            DeviceStandIn.SetScreen(1080, 2400);
            var open = new LorraRoPage();
            open.SetPageContent(new Label());
            DeviceStandIn.Show(open);
            var db = new AppDatabase();
            await db.SavePageBackGroundPortraitImageFilename("portrait.png");
            await db.SavePageBackGroundLandscapeImageFilename("landscape.png");
            await Until(() => Shown(open) == AppGlobal.GetAppInternalDataPath(AppPathType.System, "portrait.png"));

            // At 2400 by 1080, a new page picks the landscape file.
            DeviceStandIn.SetScreen(2400, 1080);
            var opened = new LorraRoPage();
            opened.SetPageContent(new Label());
            await Until(() => Shown(opened) == AppGlobal.GetAppInternalDataPath(AppPathType.System, "landscape.png"));

            // A page out of view leaves a change alone until it shows again.
            open.SendDisappearing();
            // Saving the same landscape name again is enough to trigger an update. The 200 ms wait
            // shows the hidden page ignores it until it appears again.
            await db.SavePageBackGroundLandscapeImageFilename("landscape.png");
            await Task.Delay(200);
            Assert.Equal(AppGlobal.GetAppInternalDataPath(AppPathType.System, "portrait.png"), Shown(open));
            open.SendAppearing();
            await Until(() => Shown(open) == AppGlobal.GetAppInternalDataPath(AppPathType.System, "landscape.png"));
        }

        private static Grid AdGrid(LorraRoAdvertisement ad) => (Grid)ad.GetControl().Content;

        [Fact]
        public async Task Advertisement_ShowsTitlePicturePromoAndLogo()
        {
            // Both files are removed first, so they cannot be left over from an earlier run.
            var gif = AppGlobal.GetAppInternalDataPath(AppPathType.System, "1aa7e45ca216321c0.gif");
            var logoFile = AppGlobal.GetAppInternalDataPath(AppPathType.System, "provider-shopmart.png");
            File.Delete(gif);
            File.Delete(logoFile);
            var ad = new LorraRoAdvertisement(AdDisplayType.Normal, 300, 320, true);
            ad.SetAdvertisementTypes(AdProductType.Computer, AdProductType.Software);
            var grid = AdGrid(ad);
            var loading = grid.Children.OfType<Image>().ElementAt(1);
            var loadingShown = false;
            // The loading image may be hidden again by the time the ad shows, so the handler
            // records whether it was ever visible with the gif.
            loading.PropertyChanged += (s, e) => loadingShown |= loading.IsVisible && (loading.Source as FileImageSource)?.File == gif;

            Assert.Equal("1", await ad.RetrieveAndDisplayAd());

            Assert.True(loadingShown);
            var labels = grid.Children.OfType<Label>().ToList();
            Assert.Equal("Light laptops", labels[0].Text);
            Assert.Equal("<b>20% off</b>", labels[1].Text);
            var picture = ((FileImageSource)grid.Children.OfType<Image>().First().Source).File;
            // The ad picture is stored under the TEMP data path at its served size of 400 by 200.
            Assert.StartsWith(AppGlobal.GetAppInternalDataPath(AppPathType.TEMP), picture);
            Assert.Equal(new Size(400, 200), await AppGlobal.GraphicsServices.GetImageSizeAsync(picture));
            var logo = grid.Children.OfType<Border>().Single();
            Assert.True(logo.IsVisible);
            Assert.Equal(logoFile, ((FileImageSource)((Image)logo.Content).Source).File);
            // The width passed to the constructor becomes the control's WidthRequest.
            Assert.Equal(320, ad.GetControl().WidthRequest);

            // Changing the types to Sports brings a different ad with a 150 by 800 picture.
            ad.SetAdvertisementTypes(AdProductType.Sports);
            Assert.Equal("1", await ad.RetrieveAndDisplayAd());
            Assert.Equal("Running shoes", grid.Children.OfType<Label>().First().Text);
            Assert.Equal(new Size(150, 800), await AppGlobal.GraphicsServices.GetImageSizeAsync(((FileImageSource)grid.Children.OfType<Image>().First().Source).File));
        }

        [Fact]
        public async Task Advertisement_ReadyDataIsStoredAtTheCallersPath()
        {
            var request = new List<string> { "", "device", "", "ready.product", "24", "7", "", "", "0" };
            var data = await new ClientLorraRo().GetLorraRoAdvertisementAsync(request);
            var path = Path.Combine(DataFolder, "mine.png");
            File.Delete(path);

            var ad = new LorraRoAdvertisement(AdDisplayType.Normal, 0, 0, true);
            // Passing the ad data and a path makes the control save the picture at that exact
            // path.
            Assert.Equal("1", await ad.RetrieveAndDisplayAd(data, path));

            Assert.Equal(path, ((FileImageSource)AdGrid(ad).Children.OfType<Image>().First().Source).File);
            Assert.Equal(new Size(150, 800), await AppGlobal.GraphicsServices.GetImageSizeAsync(path));
        }

        [Fact]
        public async Task Advertisement_ServerCodesAndNoInternet()
        {
            var ad = new LorraRoAdvertisement(AdDisplayType.Horizontal);
            ad.SetAdvertisementTypes(AdProductType.Books);
            ServerStandIn.Unavailable["services.lorraro.com"] = true;

            // With the service server off, the ad still returns "1" and loads its picture by URI
            // from the .in host, with no title from the server ads.
            Assert.Equal("1", await ad.RetrieveAndDisplayAd());
            var picture = (UriImageSource)AdGrid(ad).Children.OfType<Image>().First().Source;
            Assert.Equal("services.lorraro.in", picture.Uri.Host);
            Assert.DoesNotContain(AdGrid(ad).Children.OfType<Label>(), l => l.Text == "Light laptops" || l.Text == "Running shoes");

            DeviceStandIn.NetworkOn = false;
            // With no network, the call returns "-32" and the control is hidden.
            Assert.Equal("-32", await ad.RetrieveAndDisplayAd());
            await Until(() => !ad.GetControl().IsVisible);
        }

        [Fact]
        public async Task Advertisement_TapOpensTheLinkAndReportsTheClick()
        {
            var main = new ContentPage();
            // Setting the main page gives the no-internet popup a modal stack to open on.
            AppGlobal.ApplicationMainPage = main;
            var client = new ClientLorraRo();
            var request = new List<string> { "", "device", "", "tap.product", "24", "7", "", "", "0" };
            // Index 10 of the ad data holds the click count.
            var clicks = int.Parse((await client.GetLorraRoAdvertisementAsync(request))[10]);

            var ad = new LorraRoAdvertisement();
            ad.SetAdvertisementTypes(AdProductType.Sports);
            // A tap before any ad is shown neither opens a link nor sets IsTapped.
            DeviceStandIn.Tap(ad.GetControl());
            Assert.False(ad.IsTapped);

            Assert.Equal("1", await ad.RetrieveAndDisplayAd());
            DeviceStandIn.Tap(ad.GetControl());
            await Until(() => DeviceStandIn.OpenedUris.Contains(new Uri("https://shop.example.com/sneakers")));
            Assert.True(ad.IsTapped);
            // A tap opens the ad link and raises the click count by one. The count is polled
            // because the report goes out asynchronously.
            await Until(() => int.Parse(client.GetLorraRoAdvertisementAsync(request).Result[10]) == clicks + 1);

            // A later offer without a link, picture, title or display id keeps none of the last offer's.
            var blank = await client.GetLorraRoAdvertisementAsync(request);
            // Blanks the link, picture, title and display id fields.
            blank[1] = blank[2] = blank[4] = blank[13] = "";
            Assert.Equal("1", await ad.RetrieveAndDisplayAd(blank));
            Assert.False(AdGrid(ad).Children.OfType<Image>().First().IsVisible);
            Assert.Equal("", AdGrid(ad).Children.OfType<Label>().First().Text);
            DeviceStandIn.Tap(ad.GetControl());
            // The 1500 ms wait gives the tap time to act. It must open no new link and leave the
            // click count unchanged.
            await Task.Delay(1500);
            Assert.Single(DeviceStandIn.OpenedUris, new Uri("https://shop.example.com/sneakers"));
            Assert.Equal(clicks + 1, int.Parse((await client.GetLorraRoAdvertisementAsync(request))[10]));

            DeviceStandIn.NetworkOn = false;
            DeviceStandIn.Tap(ad.GetControl());
            // A tap while offline opens a popup titled "No Internet" on the main page.
            await Until(() => main.Navigation.ModalStack.OfType<LorraRoPopUp>().Any(p => p.Title == "No Internet"));
        }

        [Theory]
        [InlineData(ProcessingAnimationType.ScalingAnimation, false)]
        [InlineData(ProcessingAnimationType.ScalingAnimationWithBorder, false)]
        [InlineData(ProcessingAnimationType.RotatingAnimation, false)]
        [InlineData(ProcessingAnimationType.RotatingAnimation, true)]
        public async Task ProcessingCircleAnimation_PlaysThenStopsAndResets(ProcessingAnimationType type, bool anticlockwise)
        {
            var animation = new ProcessingCircleAnimation(40, Path.Combine(DataFolder, "logo.png"), type);
            var border = (Border)animation.Content;
            var image = (Image)border.Content;

            // Passing None keeps the constructor's animation type in use, which is why the stroke
            // check at 447 depends on that type.
            animation.ShowProcessingAnimation("", ProcessingAnimationType.None, anticlockwise);
            Assert.True(animation.IsAnimationPlaying);
            // Passes on any movement: growing scale, clockwise image rotation, or anticlockwise
            // border rotation.
            await Until(() => border.Scale > 1 || image.Rotation > 0 || border.Rotation < 0);
            Assert.Equal(type == ProcessingAnimationType.ScalingAnimationWithBorder ? 4 : 0, border.StrokeThickness);

            animation.StopProcessingAnimation();
            Assert.False(animation.IsAnimationPlaying);
            // Stopping resets scale to 1, both rotations to 0 and the stroke to 0.
            await Until(() => border.Scale == 1 && border.Rotation == 0 && image.Rotation == 0 && border.StrokeThickness == 0);
        }

        [Fact]
        public void ProcessingCircleAnimation_NoneStartsNothing()
        {
            // With type None, StartProcessingAnimation leaves IsAnimationPlaying false.
            var animation = new ProcessingCircleAnimation(40, "", ProcessingAnimationType.None);
            animation.StartProcessingAnimation();
            Assert.False(animation.IsAnimationPlaying);
        }

        [Fact]
        public void SecureString_SecuresAndReadsBack()
        {
            // Every character is kept, space included, for a length of 9. GetString and Unsecure
            // both read the text back.
            var secure = "p@ss word".Secure();
            Assert.Equal(9, secure.Length);
            Assert.Equal("p@ss word", secure.GetString());
            Assert.Equal("p@ss word", secure.Unsecure());
            // Input that is only whitespace yields null.
            Assert.Null("  ".Secure());
        }
    }
}
