// STAND-IN for the servers the library calls, none of which can be reached here: the LorraRo service
// hosts (services.lorraro.*), the LorraRo web sites (lorraro.*), the public external-IP services and
// the five IP-location services. One ASP.NET Core app answers for all of them on 127.0.0.1:80 and :443,
// routed by host name; stubs/setup.sh maps the names to 127.0.0.1 and makes the certificate. It works
// from what the client sends, on state seeded from standin-data.json and the pictures in files/.
// The advertisement part is a plain stand-in for an ad service: ads come from the data file, clicks
// are counted.
//
// WIRE FORMAT shared with ClientLorraRo (POST fpush/post.php):
// - A request is its fields joined by '|'; field 0 is the command. A reply is fields joined by '|';
//   field 0 is the status: "1", or a negative ExecutionResult code. A failure is that code in both of
//   the first two fields ("-14|-14"), so callers that read field 0 and those that read field 1 both see it.
// - Lists: "1|item|item...".
// - Tables (Converter.ToDataTable): "1|<column names>|<row>|<row>...", names and values '™'-separated.
// - News items: "1|<item>|<item>...", each item the 17 '™'-separated fields ID, Title, ImageUrl, Content,
//   Link, description, PublishDate (yyyy-MM-dd HH:mm:ss, UTC), VideoUrl, provider logo, provider name,
//   category, language, country, provider id, author, keywords, fetched on (UTC).
// - Commands: "" caller's address at field 3 ("1|host|utc|ip"); 0 product -> 5 ad unit ids;
//   5 [language] -> categories; 8 -> currencies; 9 from to -> rate; 11 userid -> messages (id™from™text™response);
//   12 messageid response; 13 [language] -> news links table; 15 -> languages table; 16 -> countries table;
//   17 [count] -> latest news; 24 <caller's ad request> -> an ad; 25 displayid -> click counted;
//   26 [country] -> providers table; 27 text -> news search; 33 words -> broad news search;
//   35 [category] [language] [country] [provider] -> news by filters; 36 product -> background images;
//   37 ... -> communique stored; 39 name -> file details; 41 ALL|name [limit] [offset] -> files table;
//   43 -> files summary table; 44 name -> file deleted; a request the server fails on answers "error";
//   login email password -> "1|userid|email", -22 wrong password, -14 unknown user.
// - An ad reply: 1, link, picture URL, other image, title, promo (these five encrypted with
//   TextEncryption and the app's password), product types, display type, country, served on, clicks,
//   ad id, provider logo file, display id, rating.
// A form body "push_mode=GetAppStoreURL...&productid=X" answers the product's store URL alone.
using System.Collections.Concurrent;
using System.Net;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using Microsoft.AspNetCore.WebUtilities;

namespace LorraRo.Stubs
{
    public static class ServerStandIn
    {
        static readonly string[] Tlds = { "com", "in", "us", "ca", "uk", "jp", "au" };
        static readonly string[] IpEchoHosts = { "ipinfo.io", "api.ipify.org", "ifconfig.me", "iplocation.com", "www.whatismyip.com" };
        static readonly string[] LocationHosts = { "ipapi.co", "extreme-ip-lookup.com", "ipwho.is", "iplocate.io", "freeipapi.com" };

        /// <summary>
        /// Hosts that are out of service: a service host answers -11 to every API request; any other
        /// host drops the connection.
        /// </summary>
        public static readonly ConcurrentDictionary<string, bool> Unavailable = new ConcurrentDictionary<string, bool>();

        /// <summary>Every communique received, its fields joined by '|'.</summary>
        public static readonly ConcurrentQueue<string> Communiques = new ConcurrentQueue<string>();

        public static string Folder => typeof(ServerStandIn).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "StandInFolder").Value;

        /// <summary>Every host name the stand-in answers for (stubs/setup.sh maps them to this machine).</summary>
        public static IEnumerable<string> HostNames =>
            Tlds.Select(t => "services.lorraro." + t).Concat(Tlds.Select(t => "lorraro." + t)).Concat(IpEchoHosts).Concat(LocationHosts);

        static State state;

        public static void Main(string[] args)
        {
            if (args.Contains("--hosts"))
            {
                Console.WriteLine(string.Join(" ", HostNames));
                return;
            }
            Start().WaitForShutdown();
        }

        /// <summary>Starts the stand-in on 127.0.0.1:80 and :443 with fresh state from the data file.</summary>
        public static WebApplication Start()
        {
            state = new State(Path.Combine(Folder, "standin-data.json"), Path.Combine(Folder, "files"));
            var certificate = X509Certificate2.CreateFromPemFile(Path.Combine(Folder, "certs", "standin.crt"), Path.Combine(Folder, "certs", "standin.key"));
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = Folder });
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(k =>
            {
                k.Listen(IPAddress.Loopback, 80);
                k.Listen(IPAddress.Loopback, 443, l => l.UseHttps(certificate));
            });
            var app = builder.Build();
            app.Run(Answer);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        static async Task Answer(HttpContext ctx)
        {
            var host = ctx.Request.Host.Host.ToLowerInvariant();
            var path = ctx.Request.Path.Value ?? "/";
            bool service = host.StartsWith("services.lorraro.");
            if (Unavailable.ContainsKey(host))
            {
                if (service && path == "/fpush/post.php")
                    await ctx.Response.WriteAsync("-11|-11");
                else
                    ctx.Abort();
                return;
            }
            var ip = CallerIP(ctx);
            if (service)
                await Service(ctx, host, path, ip);
            else if (IpEchoHosts.Contains(host))
                await ctx.Response.WriteAsync(ip);
            else if (LocationHosts.Contains(host) && path.StartsWith("/json"))
                await Location(ctx, host, path, ip);
            else if (path == "/")
                await ctx.Response.WriteAsync("LorraRo");
            else
                ctx.Response.StatusCode = 404;
        }

        static string CallerIP(HttpContext ctx)
        {
            var address = ctx.Connection.RemoteIpAddress;
            return (address.IsIPv4MappedToIPv6 ? address.MapToIPv4() : address).ToString();
        }

        static async Task Service(HttpContext ctx, string host, string path, string ip)
        {
            var request = ctx.Request;
            if (request.Method == "POST" && path == "/fpush/post.php")
            {
                var body = await new StreamReader(request.Body).ReadToEndAsync();
                string reply;
                lock (state)
                {
                    try
                    {
                        reply = body.StartsWith("push_mode=") ? state.AppStoreUrl(QueryHelpers.ParseQuery(body)["productid"]) : state.Command(body.Split('|'), host, ip);
                    }
                    catch (Exception)
                    {
                        reply = "error";
                    }
                }
                await ctx.Response.WriteAsync(reply);
            }
            else if (request.Method == "POST" && path == "/fpush/utransfer.php")
            {
                var form = await request.ReadFormAsync();
                var file = form.Files["file"];
                if (file == null)
                {
                    await ctx.Response.WriteAsync("-2|-2");
                    return;
                }
                var name = $"{DateTime.UtcNow:yyyyMMddHHmmssfff}_{Path.GetFileName(file.FileName)}";
                var stored = state.Store(name, await Bytes(file), form["utaskkey"], form["userid"]);
                await ctx.Response.WriteAsync($"00|{name}|{stored.Bytes.Length}|{stored.Category}");
            }
            else if (request.Method == "POST" && path == "/api/assets/profileimageupload")
            {
                var form = await request.ReadFormAsync();
                var user = state.Data.Users.FirstOrDefault(u => u.Email == request.Query["useremail"]);
                var file = form.Files["files"];
                object reply = user == null ? new { ERROR = "Unknown user" }
                    : file == null ? new { ERROR = "No image" }
                    : new { PATH = $"https://{host}/getprofile.php?userid={user.Userid}", FILENAME = state.Store("profile_" + user.Userid, await Bytes(file), "ProfileImage", user.Userid).Name };
                await ctx.Response.WriteAsJsonAsync(reply);
            }
            else if (request.Method == "GET" && (path.StartsWith("/fpush/data/") || path.StartsWith("/fpush/img/")))
                await Serve(ctx, Path.GetFileName(path));
            else if (request.Method == "GET" && path == "/getprofile.php")
                await Serve(ctx, "profile_" + request.Query["userid"]);
            else if (request.Method == "GET" && path == "/api/assets/upgrade")
                await Serve(ctx, request.Query["file"]);
            else if (path == "/")
                await ctx.Response.WriteAsync("LorraRo services");
            else
                ctx.Response.StatusCode = 404;
        }

        static async Task<byte[]> Bytes(IFormFile file)
        {
            using var memory = new MemoryStream();
            await file.CopyToAsync(memory);
            return memory.ToArray();
        }

        static async Task Serve(HttpContext ctx, string name)
        {
            if (state.Files.TryGetValue(name ?? "", out var file))
            {
                ctx.Response.ContentLength = file.Bytes.Length;
                await ctx.Response.Body.WriteAsync(file.Bytes);
            }
            else
                ctx.Response.StatusCode = 404;
        }

        static async Task Location(HttpContext ctx, string host, string path, string callerIP)
        {
            var ip = path.Length > "/json/".Length ? path.Substring("/json/".Length).Trim('/') : callerIP;
            var l = state.Data.Locations.FirstOrDefault(l => InRange(ip, l.Range));
            if (l == null)
            {
                ctx.Response.StatusCode = 404;
                await ctx.Response.WriteAsJsonAsync(new { error = "No location for " + ip });
                return;
            }
            object reply = host switch
            {
                "ipapi.co" => new { ip, city = l.City, region = l.Region, postal = l.Zip, country = l.CountryCode, country_name = l.Country, timezone = l.Timezone, latitude = l.Lat, longitude = l.Lon },
                "extreme-ip-lookup.com" => new { query = ip, status = "success", city = l.City, region = l.Region, country = l.Country, countryCode = l.CountryCode, lat = l.Lat, lon = l.Lon },
                "ipwho.is" => new { ip, success = true, city = l.City, region = l.Region, postal = l.Zip, country = l.Country, country_code = l.CountryCode, latitude = l.Lat, longitude = l.Lon },
                "iplocate.io" => new { ip, city = l.City, subdivision = l.Region, postal_code = l.Zip, country = l.Country, country_code = l.CountryCode, time_zone = l.Timezone, latitude = l.Lat, longitude = l.Lon },
                _ => (object)new { ipAddress = ip, cityName = l.City, regionName = l.Region, zipCode = l.Zip, countryName = l.Country, countryCode = l.CountryCode, timeZone = l.Timezone, latitude = l.Lat, longitude = l.Lon }
            };
            await ctx.Response.WriteAsJsonAsync(reply);
        }

        static bool InRange(string ip, string range)
        {
            return IPAddress.TryParse(ip, out var address) && IPNetwork.Parse(range).Contains(address);
        }

        class State
        {
            public readonly StandInData Data;
            public readonly Dictionary<string, StoredFile> Files = new Dictionary<string, StoredFile>();
            readonly Dictionary<string, string> displayedAds = new Dictionary<string, string>();
            readonly Dictionary<string, int> clicks = new Dictionary<string, int>();
            int served;

            public State(string dataFile, string filesFolder)
            {
                Data = JsonSerializer.Deserialize<StandInData>(File.ReadAllText(dataFile), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                foreach (var file in Directory.GetFiles(filesFolder))
                    Store(Path.GetFileName(file), File.ReadAllBytes(file), "SystemFile", "system");
            }

            public StoredFile Store(string name, byte[] bytes, string category, string userid) =>
                Files[name] = new StoredFile(name, bytes, category, userid, DateTime.UtcNow);

            public string AppStoreUrl(string productid) => Data.Products.FirstOrDefault(p => p.Id == productid)?.AppStoreUrl ?? "-14";

            public string Command(string[] f, string host, string ip)
            {
                string Arg(int i) => i < f.Length ? f[i] : "";
                switch (f[0])
                {
                    case "":
                        return $"1|{host}|{DateTime.UtcNow:yyyy-MM-dd HH:mm:ss}|{ip}";
                    case "0":
                        return Found(Data.Products.FirstOrDefault(p => p.Id == Arg(1))?.AdMob);
                    case "36":
                        return Found(Data.Products.FirstOrDefault(p => p.Id == Arg(1))?.Backgrounds);
                    case "5":
                        return List(Data.News.Where(n => Arg(1) == "" || Provider(n).Language == Arg(1)).Select(n => n.Category).Distinct());
                    case "8":
                        return List(Data.Currencies.Keys);
                    case "9":
                        if (!Data.Currencies.TryGetValue(Arg(1), out var from) || !Data.Currencies.TryGetValue(Arg(2), out var to))
                            return Fail(-14);
                        return "1|" + (to / from).ToString("0.######", System.Globalization.CultureInfo.InvariantCulture);
                    case "11":
                        var user = Data.Users.FirstOrDefault(u => u.Userid == Arg(1));
                        return user == null ? Fail(-14) : List(user.Messages.Select(m => string.Join("™", m.Id, m.From, m.Text, m.Response ?? "")));
                    case "12":
                        var message = Data.Users.SelectMany(u => u.Messages).FirstOrDefault(m => m.Id == Arg(1));
                        if (message == null)
                            return Fail(-14);
                        message.Response = Arg(2);
                        return "1";
                    case "13":
                        return Table("ProviderID™Category™Link", Data.Providers.Where(p => Arg(1) == "" || p.Language == Arg(1)).SelectMany(p => p.Links.Select(l => Row(p.Id, l.Category, l.Url))));
                    case "15":
                        return Table("Code™Name", Data.Languages.Select(l => Row(l.Key, l.Value)));
                    case "16":
                        return Table("Code™Name", Data.Countries.Select(c => Row(c.Key, c.Value)));
                    case "26":
                        return Table("ID™Name™Logo™Country™Language", Data.Providers.Where(p => Arg(1) == "" || p.Country == Arg(1)).Select(p => Row(p.Id, p.Name, p.Logo, p.Country, p.Language)));
                    case "17":
                        return News(Data.News.OrderByDescending(n => n.Published).Take(int.TryParse(Arg(1), out var count) ? count : 10));
                    case "27":
                        return News(Data.News.Where(n => Has(n.Title, Arg(1)) || Has(n.Description, Arg(1)) || Has(n.Keywords, Arg(1))));
                    case "33":
                        var words = Arg(1).Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        return News(Data.News.Where(n => words.Any(w => new[] { n.Title, n.Content, n.Description, n.Keywords, n.Category, n.Author, Provider(n).Name }.Any(t => Has(t, w)))));
                    case "35":
                        return News(Data.News.Where(n => (Arg(1) == "" || n.Category == Arg(1)) && (Arg(2) == "" || Provider(n).Language == Arg(2))
                            && (Arg(3) == "" || Provider(n).Country == Arg(3)) && (Arg(4) == "" || n.Provider == Arg(4))));
                    case "24":
                        return Ad(Arg(1) == "21" || Arg(1) == "22" ? f.Skip(2).ToArray() : f.Skip(1).ToArray(), host);
                    case "25":
                        if (!displayedAds.TryGetValue(Arg(1), out var adid))
                            return Fail(-14);
                        clicks[adid] = clicks.GetValueOrDefault(adid) + 1;
                        return "1|" + clicks[adid];
                    case "37":
                        Communiques.Enqueue(string.Join("|", f.Skip(1)));
                        return "1|" + Communiques.Count;
                    case "39":
                        return Files.TryGetValue(Arg(1), out var file) ? "1|" + FileRow(file).Replace('™', '|') : Fail(-18);
                    case "41":
                        var files = Files.Values.Where(x => Arg(1) == "ALL" || x.Name == Arg(1)).OrderBy(x => x.Name)
                            .Skip(int.TryParse(Arg(3), out var offset) ? offset : 0).Take(int.TryParse(Arg(2), out var limit) ? limit : int.MaxValue);
                        return Table("Name™Category™UserID™Size™UploadedUtc", files.Select(FileRow));
                    case "43":
                        return Table("Category™Files™Bytes", Files.Values.GroupBy(x => x.Category).Select(g => Row(g.Key, g.Count().ToString(), g.Sum(x => x.Bytes.Length).ToString())));
                    case "44":
                        return Files.Remove(Arg(1)) ? "1" : Fail(-18);
                    case "login":
                        var login = Data.Users.FirstOrDefault(u => u.Email == Arg(1));
                        return login == null ? Fail(-14) : login.Password != Arg(2) ? Fail(-22) : $"1|{login.Userid}|{login.Email}";
                    default:
                        return Fail(-28);
                }
            }

            /// <summary>Caller's request: "", device, country, product, medium, product types, region, city, display type.</summary>
            string Ad(string[] request, string host)
            {
                var types = request.Length > 5 && request[5] != "" ? request[5].Split(',').Select(int.Parse).ToArray() : null;
                var ads = Data.Ads.Where(a => types == null || a.ProductTypes.Intersect(types).Any()).ToList();
                if (ads.Count == 0)
                    return Fail(-14);
                var ad = ads[served++ % ads.Count];
                var displayid = "d" + served;
                displayedAds[displayid] = ad.Id;
                string Encrypt(string s) => s == "" ? "" : TextEncryption.Encrypt(s, Data.AdPassword);
                return string.Join("|", "1", Encrypt(ad.Link), Encrypt($"https://{host}/fpush/img/{ad.Picture}"), Encrypt(ad.Other), Encrypt(ad.Title), Encrypt(ad.Promo),
                    string.Join(",", ad.ProductTypes), request.Length > 8 ? request[8] : "", request.Length > 2 ? request[2] : "", $"{DateTime.UtcNow:yyyy-MM-dd HH:mm:ss}", clicks.GetValueOrDefault(ad.Id),
                    ad.Id, ad.ProviderLogo, displayid, ad.Rating);
            }

            Provider Provider(NewsStory n) => Data.Providers.First(p => p.Id == n.Provider);

            string News(IEnumerable<NewsStory> stories) => List(stories.Select(n =>
            {
                var p = Provider(n);
                return Row(n.Id, n.Title, n.Image, n.Content, n.Link, n.Description, n.Published, n.Video, p.Logo, p.Name,
                    n.Category, p.Language, p.Country, p.Id, n.Author, n.Keywords, $"{DateTime.UtcNow:yyyy-MM-dd HH:mm:ss}");
            }));

            static string FileRow(StoredFile x) => Row(x.Name, x.Category, x.UserID, x.Bytes.Length.ToString(), $"{x.UploadedUtc:yyyy-MM-dd HH:mm:ss}");
            static bool Has(string text, string part) => part != "" && text.Contains(part, StringComparison.OrdinalIgnoreCase);
            static string Row(params string[] values) => string.Join("™", values);
            static string List(IEnumerable<string> items) => string.Join("|", new[] { "1" }.Concat(items));
            static string Table(string columns, IEnumerable<string> rows) => string.Join("|", new[] { "1", columns }.Concat(rows));
            static string Found(IEnumerable<string> items) => items == null ? Fail(-14) : List(items);
            static string Fail(int code) => $"{code}|{code}";
        }

        record StoredFile(string Name, byte[] Bytes, string Category, string UserID, DateTime UploadedUtc);

        class StandInData
        {
            public string AdPassword { get; set; }
            public List<Product> Products { get; set; }
            public Dictionary<string, double> Currencies { get; set; }
            public List<User> Users { get; set; }
            public Dictionary<string, string> Languages { get; set; }
            public Dictionary<string, string> Countries { get; set; }
            public List<Provider> Providers { get; set; }
            public List<NewsStory> News { get; set; }
            public List<Advert> Ads { get; set; }
            public List<Place> Locations { get; set; }
        }

        record Product(string Id, string AppStoreUrl, string[] AdMob, string[] Backgrounds);
        record User(string Userid, string Email, string Password, List<Message> Messages);
        class Message
        {
            public string Id { get; set; }
            public string From { get; set; }
            public string Text { get; set; }
            public string Response { get; set; }
        }
        record Provider(string Id, string Name, string Logo, string Country, string Language, FeedLink[] Links);
        record FeedLink(string Category, string Url);
        record NewsStory(string Id, string Title, string Image, string Content, string Link, string Description, string Published, string Video, string Provider, string Category, string Author, string Keywords);
        record Advert(string Id, int[] ProductTypes, string Link, string Picture, string Other, string Title, string Promo, string ProviderLogo, string Rating);
        record Place(string Range, string City, string Region, string Zip, string Country, string CountryCode, string Timezone, double Lat, double Lon);
    }
}
