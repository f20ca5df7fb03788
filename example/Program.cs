// The library used as an app uses it, on the device stand-in and against the server stand-in
// (example/run.sh starts that one first). Everything printed comes back from the library's own calls.
using LorraRo;
using LorraRo.Stubs;
using Microsoft.Maui.Controls;

// Deleting the folder first means each run starts with no files from an earlier run. The
// AppDatabase constructor builds its schema only when its database file is missing.
var data = Path.Combine(Path.GetTempPath(), "lorraro-example");
if (Directory.Exists(data))
    Directory.Delete(data, true);
// This runs before the client and database are made, because they reach the platform through the
// dispatcher and services it installs. A second call returns at once.
DeviceStandIn.Start(data);

var client = new ClientLorraRo();
client.SwitchServer(LorraRoServers.services_lorraro_uk);
Console.WriteLine($"Service server:       {client.GetActiveServiceURL}");
Console.WriteLine($"Server reachable:     {await AppGlobal.CommunicateWithServer()} (0 = yes)");

// Skip(1) leaves the list's first entry out of the printed line.
Console.WriteLine($"Currencies:           {string.Join(", ", (await client.GetExchangeRateCurrencyList()).Skip(1))}");
Console.WriteLine($"1 GBP in INR:         {await client.GetExchangeRateAsync("GBP", "INR")}");

// Each item's PublishDate is printed as yyyy-MM-dd.
foreach (var item in await client.GetLatestNewsItems(new List<string> { "3" }))
    Console.WriteLine($"News:                 {item.PublishDate:yyyy-MM-dd} {item.Title} ({item.PROVIDERNAME})");
// The result is a DataTable read by column name, so a reply without a Name, Country or Language
// column makes row[...] throw.
var providers = await client.GetActiveNewsProviders(new List<string> { "" });
foreach (System.Data.DataRow row in providers.Rows)
    Console.WriteLine($"News provider:        {row["Name"]}, {row["Country"]}, {row["Language"]}");

var db = new AppDatabase();
// The lookup stores its answer, so the getters below read it back from the database rather than
// from the reply.
await db.UpdateUserLocationFromIpWhoIs("198.51.100.20");
Console.WriteLine($"Location of 198.51.100.20: {await db.GetUserCityName()}, {await db.GetUserCountryName()} ({await db.GetUserLatitude()}, {await db.GetUserLongitude()})");
await db.SetAppUserLanguage("en-GB");
Console.WriteLine($"App language setting: {await db.GetAppUserLanguage()}");

var file = Path.Combine(data, "notes.txt");
File.WriteAllText(file, "Shopping: tea, bread, apples");
// The progress callback ignores its counts, and the returned fields are joined with '|' so that
// each one shows.
var sent = await client.UploadFileToLorraRoServerAsync(file, LorraRo_ServerFileCategory.UserFiles, "u-1001", CancellationToken.None, 4096, (done, total) => { });
Console.WriteLine($"Uploaded:             {string.Join("|", sent)}");
var back = Path.Combine(data, "notes-back.txt");
// sent[1], the second upload field, is what the download takes to find the file. Writing to a new
// file lets the printed text show the round trip.
var got = await client.DownloadFileFromLorraRoServerAsync(sent[1], back, CancellationToken.None, 4096, (done, total) => { });
Console.WriteLine($"Downloaded ({got}):       \"{File.ReadAllText(back)}\"");

var ad = new LorraRoAdvertisement(AdDisplayType.Normal, 0, 0, true);
ad.SetAdvertisementTypes(AdProductType.Computer);
var page = new LorraRoPage();
page.SetPageContent(ad.GetControl());
Console.WriteLine($"Ad shown:             {await ad.RetrieveAndDisplayAd()} (1 = shown)");
// The cast throws InvalidCastException if the ad's content is not a Grid.
var card = (Grid)ad.GetControl().Content;
Console.WriteLine($"Ad title and promo:   {string.Join(" / ", card.Children.OfType<Label>().Select(l => l.Text))}");
// First() throws when the card has no Image, and a source that is not a FileImageSource prints as
// empty through as and ?.
Console.WriteLine($"Ad picture:           {(card.Children.OfType<Image>().First().Source as FileImageSource)?.File}");
