/*
 * Runs ClientLorraRo against ServerStandIn and checks the values and status strings each client
 * call returns: server switching, app store links, IP lookups, exchange rates, ads, file transfer,
 * server file tables, messages, news and login. Tests turn a host off through
 * ServerStandIn.Unavailable and then check the fallback or failure answer. Most list answers begin
 * with a status element such as "1" or a negative code, and the payload follows from index 1.
 * Helpers from StandInTest (DataFolder, ServedFile, TempFile) supply the local files that
 * transfers are compared against.
 */
using System.Data;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using LorraRo.Stubs;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

namespace LorraRo.Tests
{
    /// <summary>ClientLorraRo against the server stand-in.</summary>
    public class ClientTests : StandInTest
    {
        /// <summary>
        /// xUnit builds a new ClientTests for each test, so every test starts with its own client
        /// aimed at services_lorraro_com.
        /// </summary>
        private readonly ClientLorraRo client;

        public ClientTests()
        {
            client = new ClientLorraRo(LorraRoServers.services_lorraro_com);
        }

        [Fact]
        public async Task ServerChoice_SwitchesAndMovesToTheNextServerThatAnswers()
        {
            client.SwitchServer(LorraRoServers.services_lorraro_jp);
            // The active URL is reported as https with a trailing slash.
            Assert.Equal("https://services.lorraro.jp/", client.GetActiveServiceURL);

            // With the active host marked unavailable, a rate request fails with "-11" instead of
            // throwing. ChangeToNextAvailableServiceServer then returns true and lands on the .com
            // server, which answers normally.
            ServerStandIn.Unavailable["services.lorraro.jp"] = true;
            Assert.Equal("-11", await client.GetExchangeRateAsync("USD", "EUR"));
            Assert.True(await client.ChangeToNextAvailableServiceServer());
            Assert.Equal("https://services.lorraro.com/", client.GetActiveServiceURL);
            Assert.Equal("0.92", await client.GetExchangeRateAsync("USD", "EUR"));
        }

        [Fact]
        public async Task AppStoreUrl_IsTheOneTheServerHoldsForTheProduct()
        {
            Assert.Equal("https://apps.example.com/store/lorraro.notes", await client.GetAppStoreURL("lorraro.notes"));
            // An unknown product gives the status "-14" rather than an empty link.
            Assert.Equal("-14", await client.GetAppStoreURL("no.such.product"));
        }

        [Fact]
        public async Task IPAddress_FromTheServerAndFromThePublicServicesInTurn()
        {
            // GetClientIPAddressAsync depends on the service server and returns "" once .com is
            // off. The external lookup at 53 still answers with .com down, because it uses other
            // hosts.
            Assert.Equal("127.0.0.1", await client.GetClientIPAddressAsync());
            Assert.Equal("127.0.0.1", await client.GetExternalIPAddressAsync());
            ServerStandIn.Unavailable["services.lorraro.com"] = true;
            Assert.Equal("", await client.GetClientIPAddressAsync());

            foreach (var host in new[] { "ipinfo.io", "ifconfig.me", "api.ipify.org", "iplocation.com" })
                ServerStandIn.Unavailable[host] = true;
            Assert.Equal("127.0.0.1", await client.GetExternalIPAddressAsync());

            ServerStandIn.Unavailable["www.whatismyip.com"] = true;
            Assert.Equal("", await client.GetExternalIPAddressAsync());
        }

        [Fact]
        public async Task ExchangeRates_ListAndRateComputedFromTheServersTable()
        {
            // The list starts with the status "1", and the currency codes follow in the server's
            // order.
            Assert.Equal(new[] { "1", "USD", "EUR", "GBP", "INR", "JPY" }, await client.GetExchangeRateCurrencyList());
            // The EUR to GBP rate comes back as a six-decimal string. A currency missing from the
            // table yields "-14".
            Assert.Equal("0.858696", await client.GetExchangeRateAsync("EUR", "GBP"));
            Assert.Equal("-14", await client.GetExchangeRateAsync("EUR", "XYZ"));
        }

        /// <summary>
        /// Builds the nine-field positional ad request. Index 3 carries the product and index 5 the
        /// ad type list. The other fields stay fixed across the ad tests.
        /// </summary>
        private static List<string> AdRequest(string product, string types) =>
            new List<string> { "", "device", "United Kingdom", product, "24", types, "England", "Leeds", "0" };

        [Fact]
        public async Task Ads_UnitIdsAdsAndClicks()
        {
            var ids = await client.GetGoogleAdsIDsAsync(new List<string> { "lorraro.notes" });
            // Index 2 of the reply holds the ad unit id for the requested product.
            Assert.Equal("ca-app-pub-1111111111111111/2000000001", ids[2]);

            // Index 0 is the status, index 4 the encrypted title (decrypted here with
            // AppGlobal.GetPassword), index 11 the ad id and index 13 the display id used for
            // click reports.
            var ad = await client.GetLorraRoAdvertisementAsync(AdRequest("ads.job", "1"));
            Assert.Equal("1", ad[0]);
            Assert.Equal("Light laptops", TextEncryption.Decrypt(ad[4], AppGlobal.GetPassword));
            Assert.Equal("ad-1", ad[11]);

            // Each click report returns the new click total. The test reads the current total
            // first, so it does not depend on clicks made earlier. An unknown display id yields
            // "-14".
            var clicks = int.Parse(await client.LorraRoAdClicked(new List<string> { ad[13] }));
            Assert.Equal((clicks + 1).ToString(), await client.LorraRoAdClicked(new List<string> { ad[13] }));
            Assert.Equal("-14", await client.LorraRoAdClicked(new List<string> { "no-such-display" }));

            var five = await client.GetLorraRoFiveAdvertisements(AdRequest("ads.five", ""));
            // The five ads have five distinct display ids, and all ten ads in the larger batch
            // carry status "1".
            Assert.Equal(5, five.Select(a => a[13]).Distinct().Count());
            Assert.Equal(10, (await client.GetLorraRoTenAdvertisements(AdRequest("ads.ten", ""))).Count(a => a[0] == "1"));
        }

        [Fact]
        public async Task Ads_TheCacheAnswersWhenTheServerFails()
        {
            // A type the server refuses, with nothing cached yet, yields four empty strings.
            Assert.Equal(new[] { "", "", "", "" }, await client.GetLorraRoAdvertisementAsync(AdRequest("ads.cache", "not-a-type")));

            var good = await client.GetLorraRoAdvertisementAsync(AdRequest("ads.cache", "7"));
            Assert.Equal("ad-2", good[11]);
            // Once a good answer for ads.cache has been fetched, the same failing request returns
            // exactly that earlier answer.
            Assert.Equal(good, await client.GetLorraRoAdvertisementAsync(AdRequest("ads.cache", "not-a-type")));
        }

        [Fact]
        public async Task FileTransfer_UploadThenDownloadTheSameBytes()
        {
            var file = Path.Combine(DataFolder, "transfer.bin");
            // The 16 random Guid bytes in front make the file content differ on each run.
            File.WriteAllBytes(file, Guid.NewGuid().ToByteArray().Concat(ServedFile("ad-sneakers.png")).ToArray());
            var progress = new List<long>();
            var reply = await client.UploadFileToLorraRoServerAsync(file, LorraRo_ServerFileCategory.UserFiles, "u-1001", CancellationToken.None, 4096, (done, total) => progress.Add(done));
            // The reply holds status "00", the stored name (the local name with a prefix and
            // underscore), and the byte length as a string.
            Assert.Equal("00", reply[0]);
            Assert.EndsWith("_transfer.bin", reply[1]);
            Assert.Equal(new FileInfo(file).Length.ToString(), reply[2]);
            // Progress is reported more than once, and the last count exceeds the file length, so
            // the count covers more than the file's bytes.
            Assert.True(progress.Count > 1 && progress.Last() > new FileInfo(file).Length);

            var target = Path.Combine(DataFolder, "transfer.back");
            // Deleting the target first lets the first download write a new file.
            File.Delete(target);
            long downloaded = 0;
            // A completed download returns 1, and the last progress count equals the file length.
            Assert.Equal(1, await client.DownloadFileFromLorraRoServerAsync(reply[1], target, CancellationToken.None, 4096, (done, total) => downloaded = done));
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(target));
            Assert.Equal(new FileInfo(file).Length, downloaded);
            // With the target already present the download returns 0. The trailing true argument
            // at 119 lets it go ahead and return 1.
            Assert.Equal(0, await client.DownloadFileFromLorraRoServerAsync(reply[1], target, CancellationToken.None, 4096, (done, total) => { }));
            Assert.Equal(1, await client.DownloadFileFromLorraRoServerAsync(reply[1], target, CancellationToken.None, 4096, (done, total) => { }, true));
            // An unknown server name returns -1.
            Assert.Equal(-1, await client.DownloadFileFromLorraRoServerAsync("no-such-file", Path.Combine(DataFolder, "none"), CancellationToken.None, 4096, (done, total) => { }));

            var old = await client.UploadFileToLorraRoServerAsyncOLD(file, LorraRo_ServerFileCategory.ProductFiles, "u-1001", CancellationToken.None, 4096, (done, total) => { });
            // The older upload reply carries the category name at index 3.
            Assert.Equal("ProductFiles", old[3]);

            // A failed download with the server off returns -1 and leaves no file at the target
            // path.
            ServerStandIn.Unavailable["services.lorraro.com"] = true;
            Assert.Equal(-1, await client.DownloadFileFromLorraRoServerAsync("no-such-file", Path.Combine(DataFolder, "none"), CancellationToken.None, 4096, (done, total) => { }));
            Assert.False(File.Exists(Path.Combine(DataFolder, "none")));
        }

        [Fact]
        public async Task FileTransfer_WebImagesAndLargeFiles()
        {
            Assert.Equal(ServedFile("ad-laptop.png"), await client.GetImageFromServerAsync("ad-laptop.png"));
            Assert.Equal(ServedFile("ad-sneakers.png"), await client.DownloadWebImageAsync("https://services.lorraro.us/fpush/img/ad-sneakers.png"));
            // A missing web image yields null, not empty bytes.
            Assert.Null(await client.DownloadWebImageAsync("https://services.lorraro.us/fpush/img/none.png"));

            var target = Path.Combine(DataFolder, "large.png");
            File.Delete(target);
            // Keeps the last progress pair. After the download, done and total both equal the file
            // length.
            var seen = (0L, 0L);
            Assert.Equal(1, await client.DownloadLargeWebFileAsync("https://services.lorraro.com/fpush/data/ad-laptop.png", target, CancellationToken.None, 1000, (done, total) => seen = (done, total)));
            Assert.Equal(ServedFile("ad-laptop.png"), File.ReadAllBytes(target));
            Assert.Equal((ServedFile("ad-laptop.png").LongLength, ServedFile("ad-laptop.png").LongLength), seen);
            Assert.Equal(-1, await client.DownloadLargeWebFileAsync("https://services.lorraro.com/fpush/data/none.png", Path.Combine(DataFolder, "none.png"), CancellationToken.None, 1000, (done, total) => { }));

            // A server whose certificate nothing trusts is refused, unless the caller allows it.
            using var key = RSA.Create(2048);
            // The self-signed certificate is valid from a day before now to a day after, so only
            // the trust check can make the request fail.
            var untrusted = new CertificateRequest("CN=untrusted", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1).CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
            var builder = WebApplication.CreateSlimBuilder();
            // Port 0 lets Kestrel pick a free loopback port, which is read back from server.Urls.
            builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, 0, l => l.UseHttps(untrusted)));
            await using var server = builder.Build();
            server.Run(ctx => ctx.Response.WriteAsync("served"));
            await server.StartAsync();
            var url = server.Urls.First() + "/file";
            client.SwitchServer(LorraRoServers.services_lorraro_com);
            // With CanIgnoreSSL left unset, the download from the untrusted server returns -1.
            // After it is set to true, the same call succeeds and writes the response body.
            Assert.Equal(-1, await client.DownloadLargeWebFileAsync(url, target, CancellationToken.None, 1000, (done, total) => { }, true));
            client.CanIgnoreSSL = true;
            Assert.Equal(1, await client.DownloadLargeWebFileAsync(url, target, CancellationToken.None, 1000, (done, total) => { }, true));
            Assert.Equal("served", File.ReadAllText(target));

            // The status "1" comes first, then the portrait and landscape background file names.
            Assert.Equal(new[] { "1", "notes-portrait.png", "notes-landscape.png" }, await client.GetAppBackGroundImageServerFilenames("lorraro.notes"));
        }

        [Fact]
        public async Task ServerFiles_DetailsTableSummaryAndDelete()
        {
            // The file holds the six bytes of "listed", which the details report as "6" at index
            // 4.
            var file = TempFile("listed.txt", "listed");
            var name = (await client.UploadFileToLorraRoServerAsync(file, LorraRo_ServerFileCategory.UserFiles, "u-7", CancellationToken.None, 4096, (d, t) => { }))[1];

            // Details are the status, stored name, category, owner id and size.
            Assert.Equal(new[] { "1", name, "UserFiles", "u-7", "6" }, (await client.GetServerFileDetailsAsync(name)).Take(5));

            // The first argument is a row count and the second a start row. Asking for 2 rows from
            // row 1 returns rows 1 and 2 of the full table.
            var all = await client.GetServerFileTableAsync(1000, 0);
            Assert.Equal("ServerFileTableValues", all.TableName);
            Assert.Contains(all.Rows.Cast<DataRow>(), r => (string)r["Name"] == name);
            var page = await client.GetServerFileTableAsync(2, 1);
            Assert.Equal(new[] { all.Rows[1]["Name"], all.Rows[2]["Name"] }, page.Rows.Cast<DataRow>().Select(r => r["Name"]));

            var summary = await client.GetServerFileSummaryAsync();
            var systemFiles = Directory.GetFiles(Path.Combine(ServerStandIn.Folder, "files")).Length.ToString();
            // The SystemFile row counts the files in ServerStandIn's files folder.
            Assert.Equal(systemFiles, summary.Rows.Cast<DataRow>().Single(r => (string)r["Category"] == "SystemFile")["Files"]);

            await client.DeleteServerFileAsync(name);
            // Details for a deleted file return "-18" at index 0.
            Assert.Equal("-18", (await client.GetServerFileDetailsAsync(name))[0]);
        }

        [Fact]
        public async Task Messenger_MessagesAndARecordedResponse()
        {
            // The response is recorded before the read, so m-2 returns it as a fourth ™-separated
            // field.
            Assert.Equal("1", await client.UpdateMessageResponse(new List<string> { "m-2", "Thanks" }));
            var messages = await client.GetMessage(new List<string> { "u-1001" });
            // Each message is one string of id, sender and text joined by ™. The status "1" comes
            // first.
            Assert.Equal(new[] { "1", "m-1™LorraRo™Welcome to LorraRo™", "m-2™Support™Your backup is ready™Thanks" }, messages);
            Assert.Equal("-14", await client.UpdateMessageResponse(new List<string> { "m-404", "?" }));
            Assert.Equal("-14", (await client.GetMessage(new List<string> { "nobody" }))[0]);
        }

        [Fact]
        public async Task NewsTables_FilteredByTheRequest()
        {
            var providers = await client.GetActiveNewsProviders(new List<string> { "FR" });
            Assert.Equal("NewsItemProviders", providers.TableName);
            // The "FR" filter leaves exactly one provider row.
            Assert.Equal("Le Quotidien", providers.Rows.Cast<DataRow>().Single()["Name"]);
            Assert.Equal(2, (await client.GetActiveNewsLinks(new List<string> { "en" })).Rows.Count);
            Assert.Equal("French", (await client.GetNewsLanguages(new List<string>())).Rows[1]["Name"]);
            Assert.Equal(3, (await client.GetNewsCountries(new List<string>())).Rows.Count);
            Assert.Equal(new[] { "1", "Business", "Science" }, await client.GetCurrentNewsCategories(new List<string> { "en" }));

            ServerStandIn.Unavailable["services.lorraro.com"] = true;
            var failed = await client.GetNewsCountries(new List<string>());
            // A failed table request returns a DataTable with no columns rather than null.
            Assert.Empty(failed.Columns);
        }

        [Fact]
        public async Task NewsItems_ByFiltersLatestAndSearches()
        {
            // The first filter field is the category, and the empty fields leave the other filters
            // open.
            var science = Assert.Single(await client.GetNewsItems(new List<string> { "Science", "", "", "" }));
            Assert.Equal("Comet seen over the Alps", science.Title);
            Assert.Equal(new DateTime(2026, 12, 12, 21, 30, 0), science.PublishDate);
            Assert.Equal("https://ledger.example.com/v/n2.mp4", science.VideoUrl);
            Assert.Equal("Daily Ledger", science.PROVIDERNAME);

            // A request for "2" returns the items n-2 and n-3, in that order.
            Assert.Equal(new[] { "n-2", "n-3" }, (await client.GetLatestNewsItems(new List<string> { "2" })).Select(n => n.ID));
            Assert.Equal("n-1", Assert.Single(await client.SearchNewsItems(new List<string> { "STOCKS" })).ID);
            Assert.Equal(new[] { "n-1", "n-3" }, (await client.NewsItemsBroadSearch(new List<string> { "finale markets" })).Select(n => n.ID));
            // An empty broad search returns no items.
            Assert.Empty(await client.NewsItemsBroadSearch(new List<string> { "" }));
        }

        [Fact]
        public async Task CommuniqueAndLogin()
        {
            Assert.Equal("1", await client.Communique(new List<string> { "error", "Crash in sync" }));
            // The server records each communique as type and text joined by "|".
            Assert.Contains("error|Crash in sync", ServerStandIn.Communiques);

            // A good login returns status "1", the user id and the email. A wrong password gives
            // "-22", and an unknown email gives "-14".
            Assert.Equal(new[] { "1", "u-1001", "asha@example.com" }, await client.LorraRoUserLogin(new List<string> { "login", "asha@example.com", "s3cret-Pass" }));
            Assert.Equal("-22", (await client.LorraRoUserLogin(new List<string> { "login", "asha@example.com", "wrong" }))[0]);
            Assert.Equal("-14", (await client.LorraRoUserLogin(new List<string> { "login", "who@example.com", "s3cret-Pass" }))[0]);
        }
    }
}
