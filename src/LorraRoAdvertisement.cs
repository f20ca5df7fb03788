/*
 * Builds a framed ad card with a title, a picture, a loading animation, a tilted promo label and a
 * provider logo badge, fetches one offer from a remote service, shows it, and reports a click when
 * the card is tapped. The constructor builds the control tree once and wraps it in AdFrame, which
 * callers place in their own layout through GetControl. RetrieveAndDisplayAd fills the shared
 * fields (linkURL, adid, disid, Title, AdPromo, pimage, the logo file) on a worker thread and then
 * updates the controls on the UI thread. The tap handler reads adid, linkURL and disid from those
 * same fields, so taps do nothing until a load has set adid. SetAdvertisementTypes has to be
 * called before a load for its type filter to be sent.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using LorraRo.Core.Model;
using System.Windows.Input;

namespace LorraRo;

public class LorraRoAdvertisement : View
{
    readonly ICommand longPressCommand;
    public ICommand LongPressCommand => longPressCommand;

    readonly ICommand pressCommand;
    public ICommand PressCommand => pressCommand;

    /// <summary>
    /// Set to true once a tap gets past the connectivity check in LinkButtonClicked, and reset to
    /// false at the start of every RetrieveAndDisplayAd, so it tells whether the offer now shown
    /// has been clicked.
    /// </summary>
    public bool IsTapped => tapped;

    /// <summary>
    /// Root control handed out by GetControl; every other control sits inside its grid, and both
    /// the load code and the click code change its Stroke and IsVisible.
    /// </summary>
    private Border AdFrame = null;

    private string Title = null;
    private string AdPromo = null;
    /// <summary>
    /// Opened on tap only when longer than five characters, so the empty default and empty
    /// decrypted links open no browser.
    /// </summary>
    private string linkURL = "";
    private string pimage = null;
    private string oimage = null;
    private float productRating = 0;
    /// <summary>
    /// An empty adid marks that no offer is ready, and the tap handler returns on it;
    /// RetrieveAndDisplayAd clears it first and sets it only from a non-empty field 11 of a
    /// successful response.
    /// </summary>
    private string adid = "";
    /// <summary>
    /// Server name of the provider logo taken from field 12; empty hides the badge. A name without
    /// a dot is stored on disk with ".pss" appended, and every disk lookup below repeats that rule.
    /// </summary>
    private string ProviderLogoServerFile = "";
    /// <summary>
    /// Taken from field 13 of the response; it is the only item sent with the click report.
    /// </summary>
    private string disid = "";
    /// <summary>
    /// Comma-separated AdProductType numbers built by SetAdvertisementTypes and sent as item 5 of
    /// the request; the "-14" retry sends it empty instead.
    /// </summary>
    private string producttype = "";

    private Label titleLabel = null;
    private Image img = null;
    private Image loading = null;
    private Label promo = null;
    private Image imgothers = null;

    private Image adproviderLogo = null;
    private Border adproviderLogo_frame = null;

    private bool tapped = false;

    private AdDisplayType _AdDisplayType;

    private Grid grid = null;


    /// <summary>
    /// Set from the constructor's ReSizeImage flag; only when true is the picture downloaded,
    /// resized and kept as a PNG in the TEMP folder, otherwise it is loaded straight from its URL.
    /// </summary>
    private bool EnableLocalImageStorage;

    /// <summary>
    /// The constructor overwrites these starting values; a value of 0 leaves that dimension of the
    /// frame to the layout.
    /// </summary>
    private int _FixedHeight = 500;
    private int _FixedWidth = 600;
    /// <summary>
    /// Path of the saved picture for the current offer, or a file supplied by the caller with
    /// readydata; cleared at the start of each load so the previous offer's file is not reused.
    /// </summary>
    private string imageLocalPath = "";

    /// <summary>
    /// Builds the card once: the border holds a one-column grid whose row 0 holds the title (Normal
    /// display only) and whose row 1 stacks picture, loading animation, promo and logo badge in the
    /// same cell. Height and width requests are applied only when nonzero; for example FixedHeight
    /// 0 and FixedWidth 300 fixes only the width.
    /// </summary>
    public LorraRoAdvertisement(AdDisplayType displayType=AdDisplayType.Normal,int FixedHeight = 0,int FixedWidth=0, bool ReSizeImage = false)
    {
        EnableLocalImageStorage = ReSizeImage;

        _FixedHeight = FixedHeight;
        _FixedWidth = FixedWidth;
        _AdDisplayType = displayType;

        try
        {
            // Orange-to-brown is the idle border; LinkButtonClicked turns it green during the
            // pulse, and both the click reset and a finished load put back these same two stops.
            AdFrame = new Border
            {
                Margin = 5,
                StrokeThickness = 1,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle
                {
                    CornerRadius = new CornerRadius(15, 15, 15, 15)
                },
                BackgroundColor = Colors.White

            };

            if(_FixedHeight != 0)
            {
                AdFrame.HeightRequest = _FixedHeight;
            }
            if (_FixedWidth != 0)
            {
                AdFrame.WidthRequest = _FixedWidth;
            }

            // With the brush's default StartPoint (0,0) and this EndPoint (0,1), the gradient runs
            // top to bottom.
            AdFrame.Stroke = new LinearGradientBrush
            {
                EndPoint = new Microsoft.Maui.Graphics.Point(0, 1),
                GradientStops = new GradientStopCollection
    {
        new GradientStop { Color = Colors.Orange, Offset = 0.1f },
        new GradientStop { Color = Colors.Brown, Offset = 1.0f },
    },
            };


            grid = new Grid
            {
                Margin = 2,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

                // Auto height lets row 0 take no space when the title is not added, as in
                // Horizontal display.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });


            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });



            titleLabel = new Label
            {

                Margin = 5,
                Padding = 0,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 18,


            };


            // Only Normal display puts the title on screen; for other types titleLabel is never
            // added, yet the load code still writes its Text.
            if (_AdDisplayType == AdDisplayType.Normal)
            {
                grid.Add(titleLabel, 0, 0);
            }

            img = new Image
            {
                Margin = 0 ,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,

                Aspect = Aspect.AspectFit
            };

            

            // img, loading, promo and the logo frame all share cell (0,1), and later children draw
            // over earlier ones, so the promo and badge overlay the picture while the load code
            // toggles img and loading to switch between picture and animation.
            grid.Add(img, 0, 1);

            loading = new Image
            {
                Margin = 1,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Aspect = Aspect.AspectFit,
                HeightRequest = 300


            };

            
            grid.Add(loading, 0, 1);


           
            // Html text type lets the server's promo carry markup; the -10 degree rotation and
            // Start options place it as a tilted label at the top-left of the picture.
            promo = new Label
            {
                Rotation = -10,
                TextType = TextType.Html,
                TextColor = Colors.Red,
                FontSize = 21,
                BackgroundColor = Colors.Yellow,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = 10,
                Padding = 0
                

            };

            

            grid.Add(promo, 0, 1);

            adproviderLogo = new Image
            {

                Margin = 3,
                HeightRequest = 30,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand
            };


            // Hidden until a load finds a provider logo; the End options put the badge at the
            // bottom-right corner over the picture.
            adproviderLogo_frame = new Border
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = 5,
                StrokeThickness = 1,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle
                {
                    CornerRadius = new CornerRadius(10, 10, 10, 10)
                },
                BackgroundColor = Colors.White

            };

            adproviderLogo_frame.Stroke = new LinearGradientBrush
            {
                EndPoint = new Microsoft.Maui.Graphics.Point(0, 1),
                GradientStops = new GradientStopCollection
    {
        new GradientStop { Color = Colors.Brown, Offset = 0.1f },
        new GradientStop { Color = Colors.Brown, Offset = 1.0f },
    },
            };

            adproviderLogo_frame.Content = adproviderLogo;
            grid.Add(adproviderLogo_frame, 0, 1);


            AdFrame.Content = grid;

            // Taps are ignored while adid is empty, before the first load or while a reload runs.
            // Otherwise LinkButtonClicked runs on a thread-pool task that the handler does not
            // await, so the gesture returns at once.
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += async (s, e) =>
            {
                if (adid == "")
                {
                    return;
                }

                var clickTask = Task.Run(async () =>
                {
                    await LinkButtonClicked();
                });
            };
            AdFrame.GestureRecognizers.Add(tapGestureRecognizer);
        }
        catch (Exception ex)
        {

        }
    }


    /// <summary>
    /// Resolves the system folder from the path of a known file in it and checks that fileName
    /// resolves under it. GetFullPath collapses ".." segments, so "../x.pss" gives false. The
    /// trailing separator stops a sibling such as ".../System2/x" from matching a base
    /// ".../System". The ordinal comparison is case-sensitive.
    /// </summary>
    private static bool IsInSystemFolder(string fileName)
    {
        // The file name only serves to locate the folder; GetDirectoryName works on the string, so
        // the file need not exist.
        var baseDir = Path.GetDirectoryName(AppGlobal.GetAppInternalDataPath(AppPathType.System, "1aa7e45ca216321c0.gif"));
        var basePath = Path.GetFullPath(String.IsNullOrEmpty(baseDir) ? "." : baseDir);
        if (!basePath.EndsWith(Path.DirectorySeparatorChar))
        {
            basePath += Path.DirectorySeparatorChar;
        }
        var fullPath = Path.GetFullPath(AppGlobal.GetAppInternalDataPath(AppPathType.System, fileName));
        return fullPath.StartsWith(basePath, StringComparison.Ordinal);
    }


    /// <summary>
    /// Returns the field by reference, so a caller that assigns through the result replaces this
    /// instance's AdFrame.
    /// </summary>
    public ref
   Border GetControl()
    {

        return ref AdFrame;
    }


    /// <summary>
    /// Each call replaces the previous list. The first type is always written; later ones are
    /// appended only when not Default, in argument order. Example: (3, Default, 7) gives "3", skips
    /// ptype2, then "3,7".
    /// </summary>
    public void SetAdvertisementTypes(AdProductType ptype,
        AdProductType ptype2 = AdProductType.Default,
        AdProductType ptype3 = AdProductType.Default,
        AdProductType ptype4 = AdProductType.Default,
        AdProductType ptype5 = AdProductType.Default)
    {

        producttype = ((int)ptype).ToString();

        if (ptype2 != AdProductType.Default)
        {
            producttype = producttype + "," + ((int)ptype2).ToString();
        }
        if (ptype3 != AdProductType.Default)
        {
            producttype = producttype + "," + ((int)ptype3).ToString();
        }

        if (ptype4 != AdProductType.Default)
        {
            producttype = producttype + "," + ((int)ptype4).ToString();
        }

        if (ptype5 != AdProductType.Default)
        {
            producttype = producttype + "," + ((int)ptype5).ToString();
        }

    }

    /// <summary>
    /// Without internet it shows an alert and returns, leaving tapped false. Otherwise it sets
    /// tapped, starts the open-and-pulse on the UI thread, sends the click report with disid, waits
    /// for the pulse and queues the border reset.
    /// </summary>
    private async Task LinkButtonClicked()
    {

        if (!AppGlobal.IsInternetAvailable)
        {
            AppGlobal.DisplayAlert("No Internet", "Please connect to the internet and try again.", "Ok", "", AppPathType.Icons, LorraRoTheme.Blue);
            return;
        }




        tapped = true;


        // The open and pulse run on the UI thread and are awaited only after the click report, so
        // the report is sent at the same time.
        var pulseTask = MainThread.InvokeOnMainThreadAsync(async () =>
        {


            // A link of five characters or fewer skips the browser, but the pulse still runs.
            if (linkURL.Length > 5)
            {
                await Browser.OpenAsync(linkURL, BrowserLaunchMode.External);
            }


            if (AdFrame != null)
            {
                // The card shrinks to 80% over 500 ms, turns its border green, then grows back
                // over 500 ms, so the pulse takes about a second plus the time the browser call
                // takes.
                await AdFrame.ScaleTo(0.8, 500);

                AdFrame.Stroke = new LinearGradientBrush
                {
                    EndPoint = new Microsoft.Maui.Graphics.Point(0, 1),
                    GradientStops = new GradientStopCollection
        {
            new GradientStop { Color = Colors.Green, Offset = 0.1f },
            new GradientStop { Color = Colors.GreenYellow, Offset = 1.0f },
        },
                };
            }


            await AdFrame.ScaleTo(1, 500);
        });


        List<string> readydata = new List<string>();
        readydata.Add(disid);

        ClientLorraRo client = new ClientLorraRo();



        var result = await client.LorraRoAdClicked(readydata);


        // "-11" is the result on which the client is asked to move to the next service server; the
        // report is resent once, and if no server is available the first result stands.
        if (result == "-11")
        {
            if (await client.ChangeToNextAvailableServiceServer())
            {
                result = await client.LorraRoAdClicked(readydata);

            }



        }


        // Restores the default orange-brown border after the click has been reported and the
        // pulse has ended.
        await pulseTask;
        // The reset is queued but not awaited, so the method can return before the UI thread puts
        // the orange-brown stroke back.
        var resetTask = MainThread.InvokeOnMainThreadAsync(() =>
        {
            if (AdFrame != null)
            {
                AdFrame.Stroke = new LinearGradientBrush
                {
                    EndPoint = new Microsoft.Maui.Graphics.Point(0, 1),
                    GradientStops = new GradientStopCollection
    {
        new GradientStop { Color = Colors.Orange, Offset = 0.1f },
        new GradientStop { Color = Colors.Brown, Offset = 1.0f },
    },
                };
            }
        });

    }


    /// <summary>
    /// readydata lets a caller pass a response list in the same field layout and skip the request;
    /// ImageTempFileNameWithPath then names a picture already on disk. Returns "" when AdFrame is
    /// null or the response list is null, and "0" if the worker task itself throws.
    /// </summary>
    public async Task<string> RetrieveAndDisplayAd(List<string> readydata = null, string ImageTempFileNameWithPath = "")
    {

        try
        {

            if (AdFrame == null)
            {
                return "";
            }

            // Resetting adid first blocks taps on stale content while a new offer is loading; the
            // last offer's picture path is dropped so this offer's picture is downloaded.
            tapped = false;
            adid = "";
            imageLocalPath = "";


            // All network and file work runs on a thread-pool task; every control change inside it
            // is marshalled through MainThread, because MAUI controls may only be touched on the
            // UI thread. Its outcome is returned: "1", "-32", "-1", or the server's first field.
            return await Task.Run(async () =>
          {

              // The UI change is queued without waiting, so "-32" comes back at once while the
              // card is hidden on the UI thread.
              if (!AppGlobal.IsInternetAvailable)
              {
                  var networkTask = MainThread.InvokeOnMainThreadAsync(() =>
                  {

                      titleLabel.Text = "Network Error";
                      AdFrame.IsVisible = false;
                  });

                  return "-32";
              }

              try
              {
                  // When the loading animation file is missing it is downloaded first, and the
                  // loading view is shown only if that download returns 0; otherwise the card
                  // keeps its previous look while the offer loads.
                  if (System.IO.File.Exists(AppGlobal.GetAppInternalDataPath(AppPathType.System, "1aa7e45ca216321c0.gif")) == false)
                  {
                      await Task.Run(async () =>
                      {
                          var downloaded = await AppGlobal.DownloadSystemFile("1aa7e45ca216321c0.pss", AppGlobal.GetAppInternalDataPath(AppPathType.System, "1aa7e45ca216321c0.gif"), true, false);

                          if (downloaded == 0)
                          {
                              var showTask = MainThread.InvokeOnMainThreadAsync(() =>
                              {
                                  AdFrame.IsVisible = true;
                                  img.IsVisible = false;


                                  loading.IsVisible = true;


                                  loading.Source = ImageSource.FromFile(AppGlobal.GetAppInternalDataPath(AppPathType.System, "1aa7e45ca216321c0.gif"));
                                  titleLabel.Text = "Loading...";
                                  promo.Text = "";

                                  adproviderLogo_frame.IsVisible = false;

                                  loading.IsAnimationPlaying = true;

                              });
                          }

                      });
                  }
                  else
                  {


                      // Awaited here, so the loading view is on screen before the request is sent.
                      await MainThread.InvokeOnMainThreadAsync(() =>
                      {
                          AdFrame.IsVisible = true;
                          img.IsVisible = false;


                          loading.IsVisible = true;


                          loading.Source = ImageSource.FromFile(AppGlobal.GetAppInternalDataPath(AppPathType.System, "1aa7e45ca216321c0.gif"));
                          titleLabel.Text = "Loading...";
                          promo.Text = "";

                          adproviderLogo_frame.IsVisible = false;

                          //run gif image player
                          loading.IsAnimationPlaying = true;

                      });



                  }



              }
              catch(Exception ex)
              {

              }


              try
              {



                  List<string> data = new List<string>();

                  AppDatabase database = new AppDatabase();


                  // Request layout: 0 empty, 1 encrypted device ID, 2 country, 3 product ID, 4
                  // access medium, 5 producttype, 6 region, 7 city, 8 display type number. The
                  // "-14" retry below clears index 5 by position, so the order must not change.
                  List<string> receivedata = new List<string>();
                  receivedata.Add("");
                  receivedata.Add(TextEncryption.Encrypt(AppGlobal.GetDeviceID(), AppGlobal.GetPassword));


                  receivedata.Add(await database.GetUserCountryName());
                  receivedata.Add(AppGlobal.GetProductID());
                  receivedata.Add(AppGlobal.GetUserDeviceAccessMedium().ToString());
                  receivedata.Add(this.producttype);
                  receivedata.Add(await database.GetUserRegionName());
                  receivedata.Add(await database.GetUserCityName());
                  receivedata.Add(((int)_AdDisplayType).ToString());

                  ClientLorraRo client = new ClientLorraRo();



                    // With readydata no request is made. A supplied picture path is kept only when
                    // EnableLocalImageStorage is true, because the picture step below clears
                    // imageLocalPath otherwise.
                    if (readydata == null)
                    {
                        data = await client.GetLorraRoAdvertisementAsync(receivedata);
                    }
                    else
                    {
                        data = readydata;
                        if(!String.IsNullOrEmpty(ImageTempFileNameWithPath))
                        {
                            this.imageLocalPath = ImageTempFileNameWithPath;
                        }
                    }




                    if (data == null)
                  {
                      return "";
                  }

                  // The "-11" and "-14" checks run in turn, so a server-change retry answered with
                  // "-14" gets the type-filter retry too. Example: "-11", switch, resend, "-14",
                  // then resend with item 5 empty. Each retry happens at most once.
                  if (data[0] == "-11")
                  {
                      if (await client.ChangeToNextAvailableServiceServer())
                      {

                          data = await client.GetLorraRoAdvertisementAsync(receivedata);





                      }



                  }

                  if (data[0] == "-14")
                  {
                      // The retry is skipped when no type filter was sent, since resending the
                      // same request would change nothing.
                      if (receivedata[5] != "")

                      {
                          receivedata[5] = "";
                          data = await client.GetLorraRoAdvertisementAsync(receivedata);
                      }


                  }







                  // Success layout: 1 link, 2 picture URL, 3 oimage, 4 title and 5 promo are
                  // encrypted; 11 adid, 12 logo file, 13 disid and the optional 14 rating are
                  // plain. Fields 6 to 10 are not read here.
                  if (data[0] == "1")
                  {

                      if (!String.IsNullOrEmpty(data[1]))
                      {
                          linkURL = TextEncryption.Decrypt(data[1], AppGlobal.GetPassword);
                      }
                      else
                      {
                          linkURL = "";
                      }
                      if (!String.IsNullOrEmpty(data[2]))
                      {
                          pimage = TextEncryption.Decrypt(data[2], AppGlobal.GetPassword);
                      }
                      else
                      {
                          pimage = "";
                      }

                      // Unlike the other encrypted fields, an empty field 3 leaves oimage as it
                      // was instead of clearing it.
                      if (!String.IsNullOrEmpty(data[3]))
                      {

                          oimage = TextEncryption.Decrypt(data[3], AppGlobal.GetPassword);
                      }

                      if (!String.IsNullOrEmpty(data[4]))
                      {
                          Title = TextEncryption.Decrypt(data[4], AppGlobal.GetPassword);
                      }
                      else
                      {
                          Title = "";
                      }

                      if (!String.IsNullOrEmpty(data[5]))
                      {
                          AdPromo = TextEncryption.Decrypt(data[5], AppGlobal.GetPassword);
                      }
                      else
                      {
                          AdPromo = "";
                      }


                      // adid was cleared at the start of the load, so an empty field 11 leaves
                      // taps disabled for this offer.
                      if (!String.IsNullOrEmpty(data[11]))
                      {
                          adid = data[11];
                      }

                      // The logo name is accepted only if it resolves inside the system folder,
                      // checked with the same ".pss" rule used on disk: "abc" is checked as
                      // "abc.pss", while "abc.png" is checked unchanged.
                      if (!String.IsNullOrEmpty(data[12]) && IsInSystemFolder(data[12].IndexOf(".") == -1 ? data[12] + ".pss" : data[12]))
                      {
                          ProviderLogoServerFile = data[12];
                      }
                      else
                      {
                          ProviderLogoServerFile = "";
                      }


                      if (!String.IsNullOrEmpty(data[13]))
                      {
                          disid = data[13];
                      }
                      else
                      {
                          disid = "";
                      }


                      // The rating is read only when the list has at least 15 items;
                      // Convert.ToSingle parses with the current culture.
                      if (data.Count >= 15)
                      {
                          if (!String.IsNullOrEmpty(data[14]))
                          {
                              productRating = Convert.ToSingle(data[14]);
                          }
                      }



                      // logoState 0 means no logo, 1 means the file is on disk, 2 means its
                      // download failed and the raw bytes are fetched from the service instead.
                      // DownloadSystemFile returning 0 counts as success.
                      int logoState = 0;
                      byte[] logodata = null;

                      // logoState == 1 means the logo is on disk (already present or just downloaded);
                      // otherwise the raw bytes are fetched from the service as a fallback and
                      // shown from memory.
                      if (!String.IsNullOrEmpty(ProviderLogoServerFile))
                      {

                          if (System.IO.File.Exists(AppGlobal.GetAppInternalDataPath(AppPathType.System, ProviderLogoServerFile.IndexOf(".") == -1 ? ProviderLogoServerFile + ".pss" : ProviderLogoServerFile)) == false)
                          {

                              logoState = await AppGlobal.DownloadSystemFile(ProviderLogoServerFile, AppGlobal.GetAppInternalDataPath(AppPathType.System, ProviderLogoServerFile.IndexOf(".") == -1 ? ProviderLogoServerFile + ".pss" : ProviderLogoServerFile), true, false) == 0 ? 1 : 2;

                              if (logoState != 1)
                              {


                                  logodata = await client.GetImageFromServerAsync(ProviderLogoServerFile);

                              }
                          }
                          else
                          {
                              logoState = 1;
                          }


                      }




                      byte[] pictureData = null;


                      int scale_width = 0, scale_height = 0;


                      if (!String.IsNullOrEmpty(pimage))
                      {

                          if (pimage.Substring(0, 4) != "http")
                          {
                              pimage = "https:" + pimage;
                          }

                          // A new unique TEMP path is made only when storage is on and none is set
                          // yet; a caller-supplied path is kept. With storage off the path is
                          // cleared, so the display step loads from the URL.
                          if (String.IsNullOrEmpty(imageLocalPath) && EnableLocalImageStorage)
                          {

                              imageLocalPath = AppGlobal.GetAppInternalDataPath(AppPathType.TEMP, AppGlobal.GetUniqueID() + ".png");

                          }
                          else if (!EnableLocalImageStorage)
                          {
                              imageLocalPath = "";
                          }

                          // Downloads only when storage is on and no file exists yet: first into
                          // memory, then, if that yields null, as a file into a TEMP .jpg that is
                          // read back.
                          if (System.IO.File.Exists(imageLocalPath) == false && EnableLocalImageStorage)
                          {


                              pictureData = await client.DownloadWebImageAsync(pimage);

                              if (pictureData == null)
                              {

                                  var tempFile = AppGlobal.GetAppInternalDataPath(AppPathType.TEMP, AppGlobal.GetUniqueID() + ".jpg");

                                  if (await client.DownloadLargeWebFileAsync(pimage, tempFile, new System.Threading.CancellationToken(), 65000, (t, d) =>
                                  {
                                  }, false) == 1)
                                  {
                                      pictureData = await File.ReadAllBytesAsync(tempFile);

                                  }







                              }


                          }
                          // pictureData is non-null only after a download, so a picture already on
                          // disk, including one supplied by the caller, is shown without resizing.
                          if (pictureData != null)
                          {

                              //resize image ONLY WEB Image, Local Storage must not be resized!!!!!
                              Microsoft.Maui.Graphics.Size asize = await AppGlobal.GraphicsServices.GetImageSizeAsync(pictureData);

                              // Size holds doubles, so the ratios are not cut to whole numbers.
                              // Normal: 1200x900 is wider than 400, giving 400x(400*0.75)=400x300;
                              // 300x1000 is narrow but taller than 800, giving
                              // (800*0.3)x800=240x800. Pictures under 80 in the other dimension,
                              // or within both limits, keep 0x0.
                              if (_AdDisplayType == AdDisplayType.Normal)
                              {
                                  var width = 400;
                                  if (asize.Width > width)
                                  {
                                      if (asize.Height >= 80)
                                      {
                                          scale_width = width;
                                          scale_height = Convert.ToInt32((width * (asize.Height / asize.Width)));
                                      }
                                  }

                                  else if (asize.Height > 800)
                                  {
                                      if (asize.Width >= 80)
                                      {
                                          scale_width = Convert.ToInt32((800 * (asize.Width / asize.Height)));
                                          scale_height = 800;
                                      }
                                  }
                              }
                              else if (_AdDisplayType == AdDisplayType.Horizontal)
                              {
                                  // Horizontal swaps the limits: 2000x1000 gives
                                  // 800x(800*0.5)=800x400, and 500x1000 gives
                                  // (400*0.5)x400=200x400.
                                  var width = 800;
                                  if (asize.Width > width)
                                  {
                                      if (asize.Height >= 80)
                                      {
                                          scale_width = width;
                                          scale_height = Convert.ToInt32((width * (asize.Height / asize.Width)));
                                      }
                                  }
                                  else if (asize.Height > 400)
                                  {
                                      if (asize.Width >= 80)
                                      {

                                          scale_width = Convert.ToInt32((400 * (asize.Width / asize.Height)));
                                          scale_height = 400;
                                      }
                                  }
                              }

                              pictureData = await AppGlobal.GraphicsServices.ResizeImageAsync(pictureData, scale_width, scale_height);



                              // Needed when the file step was skipped but pictureData is set, so
                              // the PNG always gets a path before it is saved.
                              if (String.IsNullOrEmpty(imageLocalPath))
                              {

                                  imageLocalPath = AppGlobal.GetAppInternalDataPath(AppPathType.TEMP, AppGlobal.GetUniqueID() + ".png");


                              }

                              await AppGlobal.GraphicsServices.SaveImageAsync(pictureData, imageLocalPath, ImageFormat.PNG, scale_width, scale_height, 100);
                              // The bytes are dropped once saved, since the display step reads the
                              // picture back from imageLocalPath.
                              pictureData = null;
                          }



                      }

                      // The display step reads logoState, logodata and imageLocalPath set above, so it
                      // must run after the downloads and resize have finished.
                      await MainThread.InvokeOnMainThreadAsync(async () =>
                      {
                          try
                          {
                              AdFrame.IsVisible = true;
                              titleLabel.Text = Title;

                              // The logo comes from disk when logoState is 1, otherwise from the
                              // fetched bytes; when neither is available the badge is still shown
                              // with whatever Source it already had.
                              if (!String.IsNullOrEmpty(ProviderLogoServerFile))
                              {


                                  if (logoState == 1)
                                  {


                                      adproviderLogo.Source = ImageSource.FromFile(AppGlobal.GetAppInternalDataPath(AppPathType.System, ProviderLogoServerFile.IndexOf(".") == -1 ? ProviderLogoServerFile + ".pss" : ProviderLogoServerFile));


                                  }
                                  else if (logodata != null)
                                  {

                                      // The factory makes a new stream each time, so the logo can be
                                      // read again whenever it is reloaded.
                                      adproviderLogo.Source = ImageSource.FromStream(() => new MemoryStream(logodata));

                                  }






                                  adproviderLogo_frame.IsVisible = true;

                              }
                              else
                              {
                                  adproviderLogo_frame.IsVisible = false;
                              }


                              if (!String.IsNullOrEmpty(pimage))
                              {
                                  try
                                  {



                                      // A stored file is used when present; otherwise the picture
                                      // is loaded from its URL in both branches, and every path
                                      // hides the loading animation and stops it.
                                      if (!String.IsNullOrEmpty(imageLocalPath) && EnableLocalImageStorage)
                                      {
                                          if (File.Exists(imageLocalPath))
                                          {


                                              img.Source = ImageSource.FromFile(imageLocalPath);
                                              img.IsVisible = true;
                                              loading.IsVisible = false;
                                              if (loading.IsAnimationPlaying)
                                              {
                                                  loading.IsAnimationPlaying = false;
                                              }

                                          }
                                          else
                                          {

                                              // Reached when the stored file is missing, for
                                              // example because saving it failed, so the card
                                              // still shows the picture from the web.
                                              img.Source = ImageSource.FromUri(new Uri(pimage));




                                              img.IsVisible = true;
                                              loading.IsVisible = false;

                                              if (loading.IsAnimationPlaying)
                                              {
                                                  loading.IsAnimationPlaying = false;
                                              }

                                          }
                                      }
                                      else
                                      {


                                          img.Source = ImageSource.FromUri(new Uri(pimage));




                                          img.IsVisible = true;
                                          loading.IsVisible = false;

                                          if (loading.IsAnimationPlaying)
                                          {
                                              loading.IsAnimationPlaying = false;
                                          }

                                      }





                                  }
                                  catch (Exception ex)
                                  {
                                      // A bad URL, such as one that new Uri rejects, leaves img as
                                      // it was and only hides the loading animation.
                                      loading.IsVisible = false;
                                      if (loading.IsAnimationPlaying)
                                      {
                                          loading.IsAnimationPlaying = false;
                                      }

                                  }







                              }
                              else
                              {
                                  // Without a picture URL the loading animation is hidden, and img
                                  // stays hidden from the loading step.
                                  loading.IsVisible = false;
                                  if (loading.IsAnimationPlaying)
                                  {
                                      loading.IsAnimationPlaying = false;
                                  }

                              }




                              promo.Text = AdPromo;

                              // Puts back the idle orange-brown border for the new offer, in case
                              // the previous one was left green.
                              if (AdFrame != null)
                              {
                                  AdFrame.Stroke = new LinearGradientBrush
                                  {
                                      EndPoint = new Microsoft.Maui.Graphics.Point(0, 1),
                                      GradientStops = new GradientStopCollection
        {
            new GradientStop { Color = Colors.Orange, Offset = 0.1f },
            new GradientStop { Color = Colors.Brown, Offset = 1.0f },
        },
                                  };
                              }
                          }
                          catch (Exception ex)
                          {
                              // Any failure while filling the controls hides the whole card; the
                              // exception stays inside this UI-thread call, so the method still
                              // returns "1".
                              loading.IsVisible = false;
                              if (loading.IsAnimationPlaying)
                              {
                                  loading.IsAnimationPlaying = false;
                              }

                              titleLabel.Text = "Loading failed!";
                              AdFrame.IsVisible = false;
                          }



                      });

                      return "1";
                  }
                  else
                  {
                      await MainThread.InvokeOnMainThreadAsync(() =>
                      {
                          try
                          {
                              if (loading.IsAnimationPlaying)
                              {
                                  loading.IsAnimationPlaying = false;
                              }

                              // The card is hidden and its title shows the server's code, which is
                              // also returned, for example "-14" when the retry without a type
                              // filter fails again.
                              titleLabel.Text = data[0];
                              AdFrame.IsVisible = false;
                          }
                          catch
                          {
                          }

                      });



                      return data[0];
                  }
              }
              catch (Exception ex)
              {


                  // The hide is queued without waiting, so "-1" is returned before the card
                  // disappears.
                  var failTask = MainThread.InvokeOnMainThreadAsync(() =>
                  {
                      AdFrame.IsVisible = false;
                  });

                  return "-1";
              }

          });
        }
        catch (Exception ex)
        {
            // Only exceptions that escape the worker task end up here, so "0" is told apart from
            // "-1", which marks a failure inside the request and display steps.
            return "0";
        }



    }

}
