/*
 * Builds a content page with a custom title bar and lets callers supply its body. The title bar
 * holds a caption, a hidden spinning processing indicator and any icon buttons. SetPageContent
 * lays the body over a full-page background image. SetPageContent must run before any bottom-tab
 * method, because those methods add the tab bar to the grid it creates. The background image is
 * picked from a caller-given path or from app-wide portrait and landscape file names, and it
 * reloads on resize and when the app reports a background change. Title view attachment and UI
 * changes are pushed to the main thread when called from elsewhere.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Media;

namespace LorraRo
{
    public class LorraRoPage : ContentPage
    {
        /// <summary>
        /// Created by SetPageContent and filled by SetBackgroundImage; null until the page has
        /// content.
        /// </summary>
        private Image? backimage = null;
        private Grid? titlebarGrid;
        private ProcessingCircleAnimation? processingAnimation;
        private StackLayout? titlebuttons;
        /// <summary>
        /// Two rows: the body in row 0 and the lazily created bottom tab bar in row 1.
        /// </summary>
        private Grid? contentgrid = null;
        /// <summary>
        /// Remembers the last explicit background path, so later calls without a path keep using it
        /// instead of the app-wide images.
        /// </summary>
        private string userpath = "";
        /// <summary>
        /// Created lazily by the first tab-related call and cleared by SetPageContent.
        /// </summary>
        private BottomTabs? tabs = null;
        private Label? titletext;
        public LorraRoPage()
        {
            // Column 0 stretches for the caption or a custom view, and column 1 sizes to fit the
            // right-hand buttons.
            titlebarGrid = new Grid();
            titlebarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            titlebarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            titlebarGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            titlebuttons = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            titlebarGrid.Add(titlebuttons, 1, 0);
            // The indicator is created hidden and added first, so it sits left of any icon buttons
            // added later.
            processingAnimation = new ProcessingCircleAnimation(30,AppGlobal.GetAppInternalDataPath(AppPathType.Icons,"lorraro_star.png"), ProcessingAnimationType.RotatingAnimation);
            processingAnimation.IsVisible = false;
            processingAnimation.VerticalOptions = LayoutOptions.CenterAndExpand;
            titlebuttons.Children.Add(processingAnimation);

            titletext = new Label();
            titletext.Text = AppInfo.Current.Name;
            titletext.FontSize = 20;
            titletext.FontFamily = "ARIAL";
            titletext.TextColor = Colors.White;
            titletext.VerticalOptions = LayoutOptions.CenterAndExpand;
            titletext.LineBreakMode = LineBreakMode.NoWrap;
            titlebarGrid.Add(titletext, 0, 0);
            // The page Title is set as well as the label.
            this.Title = AppInfo.Current.Name;
        }
        
        public BottomTabs GetTabsControl
        {
            get
            {
                // Lazily creates the bar on first access. contentgrid must already exist, so
                // SetPageContent has to be called first.
                if(tabs != null) return tabs;

                tabs = new BottomTabs();
                contentgrid!.Add(tabs,0,1);
                return tabs;
            }
        }

        /// <summary>
        /// Removes the default caption label the first time it is called. After that, TitleText
        /// reads "" and ignores writes. Later views are added to the same cell, on top of earlier
        /// ones.
        /// </summary>
        public void AddTitleBarView(View view)
        {
            if (titletext != null)
            {
                titlebarGrid!.Children.Remove(titletext);
                titletext = null;
            }
            titlebarGrid!.Add(view, 0, 0);
        }

        /// <summary>
        /// Buttons are ignored until the title bar grid exists and when they are null. Each one is
        /// appended to the right of the indicator and any earlier buttons.
        /// </summary>
        public void AddTitlebarIconButton(LorraRoButton button)
        {
            if (titlebarGrid != null)
            {
                if(button != null)
                {
                    button.VerticalOptions = LayoutOptions.CenterAndExpand;
                    titlebuttons!.Children.Add(button);
                }
            }
        }

        /// <summary>
        /// Reads and writes the default caption label only, so it has no effect once a custom title
        /// view has replaced it.
        /// </summary>
        public string TitleText
        {
            get
            {
                if (titletext != null)
                    return titletext.Text;
                return "";
            }
            set
            {
                if(titletext!= null)
                    titletext.Text = value;
            }
        }

        /// <summary>
        /// Creates the tab bar in row 1 if needed, so the width can be set before any tab is added.
        /// </summary>
        public void SetMinimumWidth_BottomTab(int width) {
            if (tabs == null)
            {
                tabs = new BottomTabs();
                contentgrid!.Add(tabs, 0, 1);
                tabs.MinimumTabbuttonWidth = width;
            }
            else
                tabs.MinimumTabbuttonWidth = width;
        }

        /// <summary>
        /// Creates the bar on the first call, then appends one tab per call. Any exception from
        /// creating or adding is caught and ignored, so a failed call gives no signal to the
        /// caller.
        /// </summary>
        public void AddBottomTab(string TabText, string SystemIconFileName = "",AppPathType pt = AppPathType.Icons)
        {
            try
            {
                if (tabs == null)
                {
                    tabs = new BottomTabs();
                    contentgrid!.Add(tabs, 0, 1);
                    tabs.AddTab(TabText, SystemIconFileName,pt);
                }
                else
                {
                    tabs.AddTab(TabText, SystemIconFileName,pt);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The tab bar must already exist, from AddBottomTab, SetMinimumWidth_BottomTab or
        /// GetTabsControl.
        /// </summary>
        public void SetTabText(int TabIndex, string TabText)
        {
            tabs!.SetTabText(TabIndex, TabText);
        }

        public void SetTabImage(int TabIndex, string SystemIconFileName, AppPathType pt)
        {
            tabs!.SetTabImage(TabIndex, SystemIconFileName, pt);
        }

        /// <summary>
        /// Replaces the whole page content. Each call builds a fresh background image and content
        /// grid.
        /// </summary>
        public void SetPageContent(View v)
        {
            // The old tab bar belonged to the replaced grid, so it is dropped. The next tab call
            // then creates a new one in the new grid.
            tabs = null;
            AbsoluteLayout root = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            // The fallback color shows until, or instead of, a loaded image. Fill stretches the
            // image to the page without keeping its proportions.
            backimage = new Image() {
                 BackgroundColor = Color.FromRgb(250,255,255)
                ,Aspect = Aspect.Fill
            };

            contentgrid = new Grid { BackgroundColor = Colors.Transparent, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill };
            
            contentgrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            contentgrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentgrid.ColumnDefinitions.Add(new ColumnDefinition { Width= GridLength.Star });
            contentgrid.Add(v, 0, 0);
            
            // The image is added before the grid, so it draws behind the body.
            root.Children.Add(backimage);
            root.Children.Add(contentgrid);
            // Proportional bounds (0, 0, 1, 1) with All flags make both children cover the whole
            // layout, whatever its size.
            AbsoluteLayout.SetLayoutBounds(backimage, new Rect(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(backimage, AbsoluteLayoutFlags.All);

            AbsoluteLayout.SetLayoutBounds(contentgrid, new Rect(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(contentgrid, AbsoluteLayoutFlags.All);

            this.Content = root;
            // Loads the image right away, using the remembered user path or the orientation-based
            // app default.
            SetBackgroundImage();
        }

        /// <summary>
        /// Makes the indicator visible and starts its rotation. When called off the main thread,
        /// the visibility change is queued to the main thread while the animation call runs on the
        /// calling thread.
        /// </summary>
        public void ShowProcessing()
        {
            // If no indicator exists, it is created visible and inserted at index 0, keeping it
            // left of the icon buttons.
            if(processingAnimation == null)
            {
                if (MainThread.IsMainThread)
                {
                    processingAnimation = new ProcessingCircleAnimation(30, AppGlobal.GetAppInternalDataPath(AppPathType.Icons, "lorraro_star.png"), ProcessingAnimationType.RotatingAnimation);
                    processingAnimation.IsVisible = true;
                    processingAnimation.VerticalOptions = LayoutOptions.CenterAndExpand;
                    titlebuttons!.Children.Insert(0, processingAnimation);
                }
                else
                {
                    MainThread.InvokeOnMainThreadAsync(delegate
                    {
                        processingAnimation = new ProcessingCircleAnimation(30, AppGlobal.GetAppInternalDataPath(AppPathType.Icons, "lorraro_star.png"), ProcessingAnimationType.RotatingAnimation);
                        processingAnimation.IsVisible = true;
                        processingAnimation.VerticalOptions = LayoutOptions.CenterAndExpand;
                        titlebuttons!.Children.Insert(0, processingAnimation);
                    });
                }
                processingAnimation!.ShowProcessingAnimation("", ProcessingAnimationType.RotatingAnimation, true);
            }
            else
            {
                if (MainThread.IsMainThread)
                {
                    processingAnimation.IsVisible = true;
                }
                else
                { 
                    MainThread.InvokeOnMainThreadAsync(delegate
                    {
                        processingAnimation.IsVisible = true;
                    });
                }
                processingAnimation.ShowProcessingAnimation("", ProcessingAnimationType.RotatingAnimation, true);
            }
        }

        /// <summary>
        /// Stops the animation before hiding it. Off the main thread, the hide is queued, so it can
        /// happen after this method returns.
        /// </summary>
        public void StopProcessing()
        {
            if(processingAnimation != null)
            {
                processingAnimation.StopProcessingAnimation();
                if (MainThread.IsMainThread)
                {
                    processingAnimation.IsVisible = false;
                }
                else
                {
                    MainThread.InvokeOnMainThreadAsync(delegate
                    {
                        processingAnimation.IsVisible = false;
                    });
                }
            }
        }

        /// <summary>
        /// Handler for AppGlobal.BackgroundImageChanged; the event arguments are not used.
        /// </summary>
        private void OnBackImageChanged(Page imagename, EventArgs e)
        {
            SetBackgroundImage();
        }

        /// <summary>
        /// Reloading on every size change lets a rotation switch between the portrait and landscape
        /// defaults.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            SetBackgroundImage();
        }

        /// <summary>
        /// Re-attaches this page's own title bar grid as the Shell title view, for example after
        /// another view has taken its place.
        /// </summary>
        public void DefaultTitleBar()
        {
            if (MainThread.IsMainThread)
            {
                if (titlebarGrid != null)
                    Shell.SetTitleView(this, titlebarGrid);
            }
            else
            {
                MainThread.InvokeOnMainThreadAsync(delegate
                {
                    if (titlebarGrid != null)
                        Shell.SetTitleView(this, titlebarGrid);
                });
            }
        }
        /// <summary>
        /// The shared title bar is attached every time the page appears, and this page becomes the
        /// app's current main page. While it shows, a background changed anywhere in the app
        /// reloads its image.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The matching unsubscribe is in OnDisappearing, so repeated appear and disappear
            // cycles leave exactly one handler attached.
            AppGlobal.BackgroundImageChanged += OnBackImageChanged;
            if (MainThread.IsMainThread)
            {
                SetBackgroundImage();
                if (titlebarGrid != null)
                    Shell.SetTitleView(this, titlebarGrid); 
            }
            else
            {
                MainThread.InvokeOnMainThreadAsync( delegate {
                    SetBackgroundImage();
                    if (titlebarGrid != null)
                        Shell.SetTitleView(this, titlebarGrid);
                } );
            }
            // Set on every appearance, so the global points at whichever page of this type most
            // recently appeared.
            AppGlobal.ApplicationMainPage = this;
        }

        /// <summary>
        /// Detaches the title view so the next page can attach its own, and stops following
        /// background changes until the page shows again.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            AppGlobal.BackgroundImageChanged -= OnBackImageChanged;
            if (MainThread.IsMainThread)
            {
                if (titlebarGrid != null)
                    Shell.SetTitleView(this, null);
            }
            else
            {
                MainThread.InvokeOnMainThreadAsync(delegate
                {
                    if (titlebarGrid != null)
                        Shell.SetTitleView(this, null);
                });
            }
        }

        /// <summary>
        /// The opacity change is always queued through the main-thread dispatcher, even when
        /// already on the main thread. Nothing happens if SetPageContent has not created the image
        /// yet.
        /// </summary>
        public void SetBackgroundImageOpacity(double Opacity)
        {
            if (backimage != null)
            {
                Device.BeginInvokeOnMainThread(() => { backimage.Opacity = Opacity; });
            }
        }

        /// <summary>
        /// Picks the path in order: the argument, then the remembered user path, then the app
        /// default. For example, a call with "bg.png" stores it, and a later call with "" still
        /// loads "bg.png".
        /// </summary>
        public async void SetBackgroundImage(string path = "")
        {
            if (!string.IsNullOrEmpty(path))
                userpath = path;
            else if (!string.IsNullOrEmpty(userpath))
                path = userpath;

            // Both default names must be set. Width less than height picks the portrait file, for
            // example 1080 by 1920. Equal or wider picks landscape.
            if (string.IsNullOrEmpty(path))
            {
                if (!string.IsNullOrEmpty(AppGlobal.PageBackGroundPortraitImageFileName) && !string.IsNullOrEmpty(AppGlobal.PageBackGroundLandscapeImageFileName))
                    path = AppGlobal.ScreenDisplayWidth < AppGlobal.ScreenDisplayHeight ? AppGlobal.GetAppInternalDataPath(AppPathType.System, AppGlobal.PageBackGroundPortraitImageFileName)
                        : AppGlobal.GetAppInternalDataPath(AppPathType.System, AppGlobal.PageBackGroundLandscapeImageFileName);
            }

            // Nothing changes when no path is found, when the file does not exist, or when there
            // is no image view yet. The previous source stays.
            if (!string.IsNullOrEmpty(path))
            {
                if (MainThread.IsMainThread)
                {
                    if (File.Exists(path))
                    {
                        if (backimage != null)
                        {
                            backimage.Source = ImageSource.FromFile(path);
                        }
                    }
                }
                else
                {
                    // Off the main thread, the file check and source assignment run on the main
                    // thread, and this async void method awaits them without returning a task to
                    // the caller.
                    await MainThread.InvokeOnMainThreadAsync(delegate
                    {
                        if (File.Exists(path))
                        {
                            if (backimage != null)
                            {
                                backimage.Source = ImageSource.FromFile(path);
                            }
                        }
                    });
                }
                
            }
        }
    }
}
