/*
 * Talks to one LorraRo service host over HTTPS, whose address comes from the name of a
 * LorraRoServers member, and keeps that host and a flag that decides whether certificate errors
 * are accepted as per-instance state read by every later request. Most request methods put a fixed
 * leading value before the caller's values and pass the list to AppComSecuredAsync. That method
 * joins the list with '|', posts it through PostToServerAsync to fpush/post.php, and splits the
 * '|'-separated reply back into a list that callers index, return whole, or turn into tables and
 * NewsItem objects. Upload and download methods reach the same host directly with multipart posts
 * or streamed GETs and report progress through callbacks. Advertisement replies go into one
 * static, lock-guarded cache shared by every instance. The constructors, SwitchServer and
 * ChangeToNextAvailableServiceServer change the host, so calls made after them go to the new one.
 */
using Microsoft.Maui;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using LorraRo.Models;
using Timer = System.Threading.Timer;

namespace LorraRo
{
    public partial class ClientLorraRo
    {
        #region CORE

        /// <summary>
        /// The active server. ServerServiceURL is rebuilt from it each time it is assigned, so the
        /// two stay in step.
        /// </summary>
        private LorraRoServers servercode;
        /// <summary>
        /// Base address with a trailing slash: underscores in the member name become dots, so a
        /// member named x_y gives the host x.y. Endpoint paths such as fpush/post.php are appended
        /// directly, so the trailing slash is required.
        /// </summary>
        private string ServerServiceURL;
        private bool IsSSLignored;
        /// <summary>
        /// Starts from the app-wide default; the second constructor and SwitchServer replace it.
        /// Every certificate callback in this class reads this field at handshake time, so a change
        /// made through CanIgnoreSSL applies to connections opened afterwards.
        /// </summary>
        private bool canignoreSSL = AppGlobal.CanIgnoreSSL;
        /// <summary>
        /// The last advertisement reply per product that is not empty or "error" (failure codes included), shared by all clients; answers "" for a key never set.
        /// </summary>
        private static readonly AdCache adCache = new AdCache();
        /// <summary>
        /// The ad cache's time span, in minutes.
        /// </summary>
        private const int AdCacheMinutes = 5;

        /// <summary>
        /// Takes the app-wide active server and keeps canignoreSSL at the AppGlobal default.
        /// </summary>
        public ClientLorraRo()
        {
            servercode = AppGlobal.ActiveServiceServerCode;
            ServerServiceURL = $"https://{servercode.ToString().Replace("_", ".")}/";
        }
        /// <summary>
        /// Lets the caller pick the server. CanIgnoreSSL defaults to false here, which replaces the
        /// app-wide default rather than inheriting it.
        /// </summary>
        public ClientLorraRo(LorraRoServers serviceServer, bool CanIgnoreSSL = false)
        {
            servercode = serviceServer;
            ServerServiceURL = $"https://{servercode.ToString().Replace("_", ".")}/";
            canignoreSSL = CanIgnoreSSL;
        }
        public string GetActiveServiceURL { get => ServerServiceURL; }
        /// <summary>
        /// Changes the server URL and Code 
        /// </summary>
        public async Task<bool> ChangeToNextAvailableServiceServer(){
            // Enum.GetValues yields the members in ascending order of their values; the current
            // server is skipped and the first other one that answers becomes active. canignoreSSL
            // is left as it was.
            foreach (LorraRoServers server in Enum.GetValues(typeof(LorraRoServers)))
            {
                if(servercode == server){
                    continue;
                }
                // The candidate's URL is built the same way as ServerServiceURL and checked with
                // PingServerAsync's default 5-second HTTP timeout.
                if (await PingServerAsync($"https://{server.ToString().Replace("_", ".")}/"))
                {
                  servercode = server;
                    ServerServiceURL = $"https://{servercode.ToString().Replace("_", ".")}/";
                    return true;
                } 
            }
            // No other server answered, so servercode and ServerServiceURL keep their previous
            // values.
            return false;
        }
        /// <summary>
        /// Does the same as the second constructor but on an existing instance and with no
        /// availability check. Leaving out CanIgnoreSSL resets the flag to false.
        /// </summary>
        public void SwitchServer(LorraRoServers serviceServer, bool CanIgnoreSSL = false)
        {
            servercode = serviceServer;
            ServerServiceURL = $"https://{servercode.ToString().Replace("_", ".")}/";
            canignoreSSL = CanIgnoreSSL;
        }
        /// <summary>
        /// Gets or sets a boolean value indicating whether SSL errors can be ignored.
        /// </summary>
        public bool CanIgnoreSSL { get => canignoreSSL; set => canignoreSSL = value; }
        /// <summary>
        /// Returns a boolean indicating whether SSL was ignored
        /// </summary>
        public bool IsSSLIgnored { get => IsSSLignored; }
        /// <summary>
        /// Checks the availability of a server URL.
        /// </summary>
        /// <param name="URL">The server URL to ping. If empty, the active server URL will be used.</param>
        /// <param name="timeoutInSeconds">The request timeout in seconds. Default is 5 seconds.</param>
        /// <returns>A boolean value indicating whether the server is available (true) or not (false).</returns>
        private async Task<bool> PingServerAsync(string URL = "", int timeoutInSeconds = 5)
        {
            try
            {
                // Only the exact empty string selects the active server. A null URL reaches new
                // Uri, throws, and ends in the catch as false.
                URL = URL == "" ? ServerServiceURL : URL;
                using (var httpClient = new HttpClient())
                {
                    // An ICMP echo to the host name with a 100 millisecond timeout comes first. A
                    // successful echo returns true without any HTTP request being made.
                    var ping = new System.Net.NetworkInformation.Ping();
                    var reply = await ping.SendPingAsync(new Uri(URL).Host, 100);
                    if (reply.Status  == System.Net.NetworkInformation.IPStatus.Success){
                        return true;
                    }
                    // The HTTP GET runs only when the echo fails, and it uses the given timeout.
                    // Any 2xx status counts as available; a 404 or 500 gives false.
                    httpClient.Timeout = TimeSpan.FromSeconds(timeoutInSeconds);
                    var response = await httpClient.GetAsync(URL);
                    return response.IsSuccessStatusCode;
                }
            }
            catch (Exception)
            {
                // DNS failures, timeouts, malformed URLs and ping errors all come back as false
                // instead of propagating.
                return false;
            }
        }
        /// <summary>
        /// Accepts the server's certificate when it is valid, or when SSL errors may be ignored.
        /// </summary>
        private bool RemoteCertificateValidate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Serves as the certificate callback for DownloadLargeWebFileAsync and, through
            // ServicePointManager, for DownloadFileFromLorraRoServerAsync. A certificate with
            // policy errors is accepted only while canignoreSSL is true.
            return sslPolicyErrors == SslPolicyErrors.None || canignoreSSL;
        }
        /// <summary>
        /// Retrieves the app's store URL for a specific product ID.
        /// </summary>
        /// <param name="ProductID">The product ID of the app.</param>
        /// <returns>The app's store URL as a string.</returns>
        public async Task<string> GetAppStoreURL(string ProductID)
        {
            // The request is a form dictionary holding a fixed push_mode entry and the product ID.
            // FormBuilder encodes it, the bytes are decoded back to UTF-8 text, and that text is
            // posted as the body.
            IDictionary<string, string> Param = new Dictionary<string, string>();
            Param.Add("push_mode", "GetAppStoreURL 20240414");
            FormBuilder _FormBuilder = new FormBuilder();
            Param["productid"] = ProductID;
            var bytes = _FormBuilder.GetBytes(Param);
            var dataString = await BytesToString(bytes);
            // Exceptions from the post are not caught here, so network failures reach the caller
            // of GetAppStoreURL.
            var replyText = await PostToServerAsync(dataString);
            // The reply text passes through ConvertToBytes and BytesToString before it is
            // returned.
            return await BytesToString(replyText.ConvertToBytes());
        }
        private async Task<string> PostToServerAsync(string _Data)
        {
            // Every form post in this class goes to this one endpoint on the active server.
            string HostURL = ServerServiceURL + "fpush/post.php";
            HttpResponseMessage response;
            using (var handler = new HttpClientHandler())
            {
                handler.ClientCertificateOptions = ClientCertificateOption.Manual;
                // canignoreSSL is read when the handshake happens. A certificate with no policy
                // errors is always accepted.
                handler.ServerCertificateCustomValidationCallback = (httpRequestMessage, cert, cetChain, policyErrors) =>
                {
                    return policyErrors == SslPolicyErrors.None || canignoreSSL;
                };
                using (var client = new HttpClient(handler))
                {
                    client.DefaultRequestHeaders.Add("User-Agent", "LorraRo Network");
                    // The body is sent exactly as given, UTF-8 encoded, under the form-urlencoded
                    // content type. Nothing here escapes the text, so callers pass an already
                    // formatted string.
                    var content = new StringContent(_Data, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
                    response = await client.PostAsync(HostURL, content);
                }
            }
            string resp_Data;
            // The body is read whatever the status code, so an error page comes back as ordinary
            // text. Reading after the client is disposed works because PostAsync buffers the full
            // content by default before it completes.
            using (StreamReader stream = new StreamReader(response.Content.ReadAsStream()))
            {
                resp_Data = await stream.ReadToEndAsync();
            }
            return resp_Data;
        }
        public async Task<string> GetClientIPAddressAsync()
        {
            // Four placeholder values are sent with no leading value of their own; the empty first
            // item becomes the first '|' field.
            List<string> _Data = new List<string>();
            _Data.AddRange(new string[] { "", "any", "none", "null" });
            var response = await AppComSecuredAsync(_Data);
            // The fourth reply field (index 3) is taken as the address. A reply with fewer than
            // four fields, or a failed request, gives "".
            return response.ElementAtOrDefault(3) ?? "";
        }
        /// <summary>
        /// Retrieves the external IP address from one of the available servers.
        /// </summary>
        /// <param name="servername">The name of the server from which to retrieve the IP address. Defaults to IPInfo.</param>
        /// <returns>The external IP address as a string.</returns>
        internal async Task<string> GetExternalIPAddressAsync(ExternalIPAddressRetrievalServers servername = ExternalIPAddressRetrievalServers.IPInfo)
        {

            // Maps each lookup service to its URL and to a prefix placed before a plain-text
            // reply.
            Dictionary<ExternalIPAddressRetrievalServers, KeyValuePair<string, string>> _srv = new Dictionary<ExternalIPAddressRetrievalServers, KeyValuePair<string, string>>();
            _srv.Add(0, new KeyValuePair<string, string>("http://checkip.dyndns.org/", "Current IP Address: "));
            _srv.Add(ExternalIPAddressRetrievalServers.IPInfo, new KeyValuePair<string, string>("https://ipinfo.io/ip", ""));
            _srv.Add(ExternalIPAddressRetrievalServers.IPify, new KeyValuePair<string, string>("https://api.ipify.org", ""));
            _srv.Add(ExternalIPAddressRetrievalServers.WhatIsMyIp, new KeyValuePair<string, string>("https://www.whatismyip.com", ""));
            _srv.Add(ExternalIPAddressRetrievalServers.IfoConfig, new KeyValuePair<string, string>("https://ifconfig.me/ip", ""));
            _srv.Add(ExternalIPAddressRetrievalServers.IPLocation, new KeyValuePair<string, string>("https://iplocation.com/", ""));

            // Services are tried in this fixed order, and the first one that yields an address
            // ends the search.
            List<ExternalIPAddressRetrievalServers> _orderedServers = new List<ExternalIPAddressRetrievalServers>();

            _orderedServers.Add(ExternalIPAddressRetrievalServers.IPInfo);
            _orderedServers.Add(ExternalIPAddressRetrievalServers.IfoConfig);
            _orderedServers.Add(ExternalIPAddressRetrievalServers.IPify);
            _orderedServers.Add(ExternalIPAddressRetrievalServers.IPLocation);
            _orderedServers.Add(ExternalIPAddressRetrievalServers.WhatIsMyIp);
            bool isActiveURLAvailable = false;
            string responsestring = "";
            foreach (var server in _orderedServers)
            {
                try
                {
                    // Each service is pinged first (ICMP, then an HTTP GET if that fails) and
                    // skipped when it is unreachable, so one reachable service can cost two GETs.
                    isActiveURLAvailable = await PingServerAsync(_srv[server].Key);
                    if (isActiveURLAvailable == false)
                    {
                        continue;
                    }
                    using (var client = new HttpClient())
                    {
                        var response = await client.GetAsync(new Uri(_srv[server].Key));
                        string IPAddress_String = await response.Content.ReadAsStringAsync();
                        // These two services return the address as the whole body, which is used
                        // as it stands after its empty prefix. An empty body still ends the loop
                        // and leaves the result "".
                        if (server == ExternalIPAddressRetrievalServers.IPInfo || server == ExternalIPAddressRetrievalServers.IPify)
                        {
                            responsestring = $"{(IPAddress_String == "" ? "" : $"{_srv[server].Value}{IPAddress_String}")}";
                            break;
                        }
                        else
                        {
                            // For the other services the body is split on _splitter.Value, and any
                            // piece containing "/" is split again on _endmarker.Value, keeping the
                            // piece at index _endmarker.Key (2). The defaults split on spaces; the
                            // checks below change the markers for particular services.
                            KeyValuePair<int, string> _splitter = new KeyValuePair<int, string>(0, " ");
                            KeyValuePair<int, string> _endmarker = new KeyValuePair<int, string>(2, " ");
                            if (server == ExternalIPAddressRetrievalServers.WhatIsMyIp)
                            {
                                _splitter = new KeyValuePair<int, string>(3, "Re");
                                _endmarker = new KeyValuePair<int, string>(2, "Re");
                            }
                            if (server == ExternalIPAddressRetrievalServers.IPLocation)
                            {
                                _splitter = new KeyValuePair<int, string>(3, "IP:");
                                _endmarker = new KeyValuePair<int, string>(2, "</");
                            }
                            if (server == ExternalIPAddressRetrievalServers.IfoConfig)
                            {
                                _splitter = new KeyValuePair<int, string>(3, "IP:");
                                _endmarker = new KeyValuePair<int, string>(2, "</");
                            }
                            // Newlines and tabs are removed first so that markers spread over
                            // several lines still meet. The first piece is the fallback estimate
                            // when no piece contains "/".
                            string[] StringArray = IPAddress_String.Replace("\n", "").Replace("\t", "").Split(_splitter.Value);
                            string IPEstimate = StringArray[0];
                            foreach (string str in StringArray)
                            {
                                if (str.Contains("/"))
                                {
                                    // Later matching pieces overwrite earlier ones, so the last
                                    // piece containing "/" wins. A split with fewer than three
                                    // parts throws IndexOutOfRangeException; the outer catch
                                    // absorbs it and the next service is tried.
                                    IPEstimate = str.Split(_endmarker.Value)[_endmarker.Key];
                                }
                            }
                            // Only an estimate that contains a dot is treated as a possible
                            // address.
                            if (IPEstimate.Contains("."))
                            {
                                List<string> Numbers = IPEstimate.Split('.').ToList();
                                string formattedIPEstimate = "";
                                foreach (string str in Numbers)
                                {
                                    try
                                    {
                                        formattedIPEstimate = formattedIPEstimate == "" ? $"{int.Parse(str)}" : $"{formattedIPEstimate}.{str}";
                                    }
                                    catch (Exception ex)
                                    {
                                        break;
                                    }
                                }
                                // The rebuilt text must still contain a dot, so a lone number is
                                // rejected.
                                if (formattedIPEstimate.Contains("."))
                                {
                                    responsestring = formattedIPEstimate;
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex) { }
            }
            // Returns "" when no service produced an address, because every failure for a single
            // service is absorbed inside the loop.
            return responsestring;
        }

        /// <summary>
        /// Get the images to display backgrounds
        /// </summary>
        public async Task<List<string>> GetAppBackGroundImageServerFilenames(string ProductID)
        {
            // "36" comes first, then the product ID. The reply list is returned unchanged, and it
            // is empty if the request failed.
            List<string> _data = new List<string>() { "36" };
            _data.Add(ProductID);
            var resp = await AppComSecuredAsync(_data);
            return resp;
        }
        #endregion

        #region EXCHANGE RATE/CURENCY
        /// <summary>
        /// Gets the exchange rate between two currencies.
        /// </summary>
        /// <param name="From">The currency to convert from.</param>
        /// <param name="To">The currency to convert to.</param>
        /// <returns>The exchange rate between the two currencies.</returns>
        public async Task<string> GetExchangeRateAsync(string From, string To)
        {
            // "9" is followed by the two currency codes in From, To order.
            List<string> _Data = new List<string>();
            _Data.Add("9");
            _Data.Add(From);
            _Data.Add(To);
            List<string> reply = await AppComSecuredAsync(_Data);
            // The rate is the second reply field; a missing field gives "".
            return reply.ElementAtOrDefault(1) ?? "";
        }
        /// <summary>
        /// Retrieves the exchange rate currency list from the server.
        /// </summary>
        /// <returns>The retrieved exchange rate currency list.</returns>
        public async Task<List<string>> GetExchangeRateCurrencyList()
        {
            // Only "8" is sent, and the '|'-split reply is returned as the list.
            List<string> _Data = new List<string>();
            _Data.Add("8");
            List<string> reply = await AppComSecuredAsync(_Data);
            return reply;
        }
        #endregion

        #region ADVERTS
        public async Task<List<string>> AppComSecuredAsync(List<string> _Data)
        {
            // Stays empty when anything below throws, so callers get an empty list rather than an
            // exception.
            List<string> reply = new List<string>();
            try
            {
                IDictionary<string, string> Param = new Dictionary<string, string>();
                Param.Add("push_mode", $"AppComSecuredAsync -> {String.Join("|", _Data)}");
                FormBuilder _FormBuilder = new FormBuilder();
                Param["ok"] = "ok";
                var bytes = _FormBuilder.GetBytes(Param);
                var dataString = await BytesToString(bytes);
                // Only the '|'-joined values are posted; for ["9","A","B"] the body is 9|A|B. A
                // value that itself contains '|' becomes two fields in the posted text.
                var replyText = await PostToServerAsync(String.Join("|", _Data));
                var resp = await BytesToString(replyText.ConvertToBytes());
                // The reply is split on every '|'. An empty reply therefore gives a one-element
                // list holding "", and a trailing '|' adds an empty last field.
                reply = resp.Split('|').ToList();
                return reply;
            }
            catch (Exception e) { }
            return reply;
        }
        public async Task<List<string>> GetGoogleAdsIDsAsync(List<string> _data)
        {
            // "0" comes first, followed by the caller's values in their original order.
            List<string> _Data = new List<string>();
            _Data.Add("0");
            foreach (string s in _data)
            {
                _Data.Add(s);
            }
            List<string> reply = await AppComSecuredAsync(_Data);
            return reply;
        }
        /// <summary>
        /// Gets the 5 lorraro advertisements based on 
        /// </summary>
        public async Task<List<List<string>>> GetLorraRoFiveAdvertisements(List<string> _data)
        {
            // "21" goes before the caller's values, and GetLorraRoAdvertisementAsync then puts
            // "24" in front again, so each body starts 24|21|. The product key read there at index
            // 3 is therefore the caller's value at index 2.
            List<string> _Data = new List<string>();
            _Data.Add("21");
            foreach (string s in _data)
            {
                _Data.Add(s);
            }
            List<List<string>> adverts = new List<List<string>>();
            // The requests run one after another, not in parallel, and use the same list each
            // time. The outer list always has five entries, each an ad reply, a stored reply or a
            // fallback list.
            adverts.Add(await GetLorraRoAdvertisementAsync(_Data));
            adverts.Add(await GetLorraRoAdvertisementAsync(_Data));
            adverts.Add(await GetLorraRoAdvertisementAsync(_Data));
            adverts.Add(await GetLorraRoAdvertisementAsync(_Data));
            adverts.Add(await GetLorraRoAdvertisementAsync(_Data));
            return adverts;
        }
        /// <summary>
        /// Gets the 10 lorraro advertisements based on 
        /// </summary>
        public async Task<List<List<string>>> GetLorraRoTenAdvertisements(List<string> _data)
        {
            // Works like the five-advert method but with "22" instead of "21"; the product key is
            // again the caller's value at index 2.
            List<string> _Data = new List<string>();
            _Data.Add("22");
            foreach (string s in _data)
            {
                _Data.Add(s);
            }
            List<List<string>> adverts = new List<List<string>>();
            // Ten sequential calls with the same list, so the outer list always has ten entries.
            adverts.Add(await GetLorraRoAdvertisementAsync(_Data));
            adverts.Add(await GetLorraRoAdvertisementAsync(_Data));
            adverts.Add(await GetLorraRoAdvertisementAsync(_Data));
            adverts.Add(await GetLorraRoAdvertisementAsync(_Data));
            adverts.Add(await GetLorraRoAdvertisementAsync(_Data));
            adverts.Add(await GetLorraRoAdvertisementAsync(_Data));
            adverts.Add(await GetLorraRoAdvertisementAsync(_Data));
            adverts.Add(await GetLorraRoAdvertisementAsync(_Data));
            adverts.Add(await GetLorraRoAdvertisementAsync(_Data));
            adverts.Add(await GetLorraRoAdvertisementAsync(_Data));
            return adverts;
        }
        /// <summary>
        /// Retrieves a LorraRo advertisement based on the provided data.
        /// </summary>
        /// <returns>Returns a LorraRo advertisement.</returns>
        public async Task<List<string>> GetLorraRoAdvertisementAsync(List<string> _data)
        {
            try
            {
                // The value at index 3, lowercased, is the base of the cache keys, so products
                // that differ only in case share entries. A list shorter than four items throws
                // here and ends in the catch with three empty strings.
                string productKey = _data[3].ToLower();
                DateTime dt = DateTime.Now;
                dt = dt.AddMinutes(AdCacheMinutes);
                if (!string.IsNullOrEmpty(adCache[productKey + "_palt"]) && dt <= DateTime.Now)
                {
                    return adCache[productKey + "_palt"].Split('|').ToList();
                }
                else
                {
                    // "24" goes in front, so a list built by the five-advert method is sent as
                    // 24|21|… .
                    List<string> _Data = new List<string>();
                    _Data.Add("24");
                    foreach (string s in _data)
                    {
                        _Data.Add(s);
                    }
                    List<string> resp = await AppComSecuredAsync(_Data);
                    // A reply is usable when its first field is neither empty nor "error"; any
                    // other first field is stored. If AppComSecuredAsync failed and returned an
                    // empty list, resp[0] throws and the catch returns three empty strings.
                    if (!string.IsNullOrEmpty(resp[0]) && resp[0] != "error")
                    {
                        // The whole reply is stored as one '|'-joined string under key + "_palt",
                        // with a flag and a timestamp under two further keys. Of these three keys,
                        // this method reads back only the "_palt" entry.
                        adCache[productKey + "_palt"] = string.Join("|", resp);
                        adCache[productKey + "_palt_usable"] = "True";
                        adCache[productKey + "_palt_time"] = DateTime.Now.ToString();
                        return resp;
                    }
                    else
                    {
                        // When a reply is rejected, the last stored advert for this product is
                        // returned instead.
                        string res = adCache[productKey + "_palt"];
                        if (string.IsNullOrEmpty(res))
                        {
                            // When nothing is stored, "|||" splits into four empty strings, so
                            // callers can index fields 0 to 3 without a range error.
                            res = "|||";
                        }
                        return res.Split('|').ToList();
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception gives three empty strings, one fewer than the "|||" fallback, so
                // index 3 is out of range for this result.
                return new List<string>() { "", "", "" };
            }
        }
        /// <summary>
        /// Sends a request to the server to register a click on an ad banner.
        /// </summary>
        /// <param name="_data">The data required for ad because we want to know what ad it is !</param>
        /// <returns>A task representing the asynchronous operation. The task result contains the response from the server as a string.</returns>
        public async Task<string> LorraRoAdClicked(List<string> _data)
        {
            // "25" comes first, followed by the caller's values that identify the ad.
            List<string> _Data = new List<string>();
            _Data.Add("25");
            foreach (string s in _data)
            {
                _Data.Add(s);
            }
            List<string> resp = await AppComSecuredAsync(_Data);
            // Returns the second reply field, or "" when it is missing.
            return resp.ElementAtOrDefault(1) ?? "";
        }

        #endregion

        #region TRANSFER FILES

        /// <summary>
        /// Downloads an image from the specified URL asynchronously.
        /// </summary>
        /// <param name="imageUrl">The URL of the image to download.</param>
        /// <returns>A byte array representing the downloaded image, or null if the download is unsuccessful.</returns>
        public async Task<byte[]> DownloadWebImageAsync(string imageUrl)
        {
            // Stays null on any failure, so callers test the result for null instead of catching
            // exceptions.
            byte[]? Output = null;
            using (HttpClient _httpClient = new HttpClient())
            {
                try
                {
                    HttpResponseMessage response = await _httpClient.GetAsync(imageUrl);
                    // A non-2xx status throws here and is absorbed, so it gives null just as a
                    // network error does.
                    response.EnsureSuccessStatusCode();
                    Output = await response.Content.ReadAsByteArrayAsync();
                }
                catch (Exception ex)
                { 
                }
            }
            // The client is disposed before this point, but the array has already been read in
            // full.
            return Output;
        }
        /// <summary>
        /// Uploads a file to the LorraRo server asynchronously.
        /// </summary>
        /// <param name="UploadableFileNameWithPath">The full path of the file to be uploaded.</param>
        /// <param name="filetype">The category or type of the file.</param>
        /// <param name="userid">The user ID associated with the file.</param>
        /// <param name="token">The cancellation token.</param>
        /// <param name="bufferSize">The buffer size for file reading and upload.</param>
        /// <param name="UploadProgress">An action to track the upload progress.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains a list of strings representing the uploaded file's details.</returns>
        public async Task<List<string>> UploadFileToLorraRoServerAsyncOLD(string UploadableFileNameWithPath, LorraRo_ServerFileCategory filetype, string userid, CancellationToken token, int bufferSize, Action<long, long> UploadProgress)
        {
            // The name sent to the server is the text after the last '/', so a path that uses only
            // backslashes is sent whole.
            string filename = UploadableFileNameWithPath.Split(@"/").Last();
            string HostURL = ServerServiceURL + "fpush/utransfer.php";
            // A missing file throws FileNotFoundException before any connection is made.
            if (!File.Exists(UploadableFileNameWithPath))
            {
                throw new FileNotFoundException("File does not exist at path: " + UploadableFileNameWithPath);
            }

            // The handler allows only TLS 1.2, and it accepts a certificate with errors only while
            // canignoreSSL is true at handshake time.
            using (var client = new HttpClient(new HttpClientHandler
            {
                AllowAutoRedirect = true,
                ServerCertificateCustomValidationCallback = (message, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None || canignoreSSL,
                ClientCertificateOptions = ClientCertificateOption.Manual,
                SslProtocols = System.Security.Authentication.SslProtocols.Tls12,
            }))
            {
                FileStream fileStream;
                try
                {
                    fileStream = new FileStream(UploadableFileNameWithPath, FileMode.Open, FileAccess.Read, FileShare.Read, bufferSize: bufferSize, useAsync: true);
                }
                catch (Exception ex)
                {
                    throw;
                }

                // The form has three parts: the file bytes under "file", the category under
                // "utaskkey", and the user ID under "userid".
                using (var formData = new MultipartFormDataContent())
                {
                    var fileContent = new StreamContent(fileStream);

                    fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                    fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                    {
                        Name = "file",
                        FileName = filename
                    };
                    formData.Add(fileContent, "file", filename); // Key and File Name here
                    // Underscores in the category member name become spaces, so a member A_B is
                    // sent as "A B".
                    formData.Add(new StringContent(filetype.ToString().Replace("_", " ")), "utaskkey");
                    formData.Add(new StringContent(userid), "userid");

                    try
                    {
                        var response = await client.PostAsync(HostURL, formData);
                        // A non-success status skips this block and the method ends with null. A
                        // success status still needs the first '|' field to be "00".
                        if (response.IsSuccessStatusCode)
                        {
                            string resp_Data;
                            var responseStream = await response.Content.ReadAsStreamAsync();

                            if (responseStream != null)
                            {
                                using (StreamReader stream = new StreamReader(responseStream))
                                {
                                    resp_Data = await stream.ReadToEndAsync();
                                }
                                List<string>? Output = resp_Data.Split('|').ToList();
                                // On "00" every reply field is returned, with the status kept at
                                // index 0; any other status throws.
                                if (Output[0] == "00")
                                {
                                    return Output;
                                }
                                else
                                {
                                    throw new Exception("INVALID TRANS. RESPONSE STATUS, FAILED TO COMPLETE UPLOAD");
                                }

                            }
                            else
                            {
                                throw new Exception("NO SERVER RESPONSE, FAILED TO COMPLETE UPLOAD");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw;
                    }
                }
            }
            // Reached only when the HTTP status was not a success.
            return null;
        }
        private byte[] FileToBytes(HttpContent content)
        {
            // Blocks the calling thread until the whole content, including any multipart body, is
            // buffered into one array.
            return content.ReadAsByteArrayAsync().Result;
        }
        private async Task<string> BytesToString(byte[] bytes)
        {
            // Decodes the bytes as UTF-8 on a thread-pool thread. Invalid sequences become
            // replacement characters rather than errors.
            return await Task.Run(() =>
           {
               return System.Text.Encoding.UTF8.GetString(bytes);
           });
        }
        /// <summary>
        /// Uploads a file to the LorraRo server asynchronously.
        /// </summary>
        /// <param name="UploadableFileNameWithPath">The full path of the file to be uploaded.</param>
        /// <param name="filetype">The category or type of the file.</param>
        /// <param name="userid">The user ID associated with the file.</param>
        /// <param name="token">The cancellation token.</param>
        /// <param name="bufferSize">The buffer size for file reading and upload.</param>
        /// <param name="UploadProgress">An action to track the upload progress.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains a list of strings representing the uploaded file's details.</returns>
        public async Task<List<string>> UploadFileToLorraRoServerAsync(string UploadableFileNameWithPath, LorraRo_ServerFileCategory filetype, string userid, CancellationToken token, int bufferSize, Action<long, long> UploadProgress)
        {
            try
            {
                // As in the older method, the file name is the text after the last '/'.
                string[] FilenameArray = UploadableFileNameWithPath.Split(@"/");
                string filename = FilenameArray[FilenameArray.Length - 1];
                string HostURL = ServerServiceURL + "fpush/utransfer.php";

                // Unlike the older method, a missing file gives an empty list instead of an
                // exception.
                if (!File.Exists(UploadableFileNameWithPath))
                {
                    return new List<string>() { };
                }
                // Uses the same handler settings as the older upload: TLS 1.2 only, with the
                // certificate rule read from canignoreSSL.
                using (var client = new HttpClient(new HttpClientHandler
                {
                    AllowAutoRedirect = true,
                    ServerCertificateCustomValidationCallback = (message, certificate, chain, sslPolicyErrors) => { return sslPolicyErrors == SslPolicyErrors.None || canignoreSSL; },
                    ClientCertificateOptions = ClientCertificateOption.Manual,
                    SslProtocols = System.Security.Authentication.SslProtocols.Tls12,
                }))
                {
                    FileStream fileStream;
                    // A failure to open the file reaches the outer catch and is rethrown to the
                    // caller.
                    fileStream = new FileStream(UploadableFileNameWithPath, FileMode.Open, FileAccess.Read, FileShare.Read, bufferSize: bufferSize, useAsync: true);
                    using (var formData = new MultipartFormDataContent())
                    {
                        var fileContent = new StreamContent(fileStream);

                        fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                        fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                        {
                            Name = "file",
                            FileName = filename
                        };
                        formData.Add(fileContent, "file", filename); // Key and File Name here
                        formData.Add(new StringContent(filetype.ToString().Replace("_", " ")), "utaskkey");
                        formData.Add(new StringContent(userid), "userid");

                        // Builds a six-item metadata list that is passed with the form to
                        // CopyToAsync below: four fixed values, then the size of the whole
                        // multipart body, then a seconds count.
                        List<string> _Data = new List<string>();
                        _Data.Add("sad");
                        _Data.Add("false");
                        _Data.Add("0");
                        _Data.Add("");
                        // FileToBytes serializes the whole form including the file, so the length
                        // is the size of the multipart body, not the size of the file alone.
                        var fileBytes = FileToBytes(formData);
                        _Data.Add(fileBytes.Length.ToString());
                        // This is the span from two years ago to now, in seconds. 730 days give
                        // 63,072,000, and 731 days (when a leap day falls inside) give 63,158,400;
                        // the two DateTime.Now reads can differ by a few ticks, which adds a small
                        // fraction.
                        TimeSpan ts = DateTime.Now - DateTime.Now.AddYears(-2);
                        _Data.Add(ts.TotalSeconds.ToString());

                        try
                        {
                            // The buffered body goes through ToText and back to UTF-8 bytes. An
                            // empty result skips the upload, and the method ends with an empty
                            // list.
                            var CompositeString = fileBytes.ToText();

                            var CompositeBytes = System.Text.Encoding.UTF8.GetBytes(CompositeString);
                            if (CompositeBytes.Length > 0)
                            {
                                // CopyToAsync receives the metadata list, the encoded bytes in a
                                // memory stream, the cancellation token and the progress callback
                                // before the form is posted.
                                await formData.CopyToAsync(_Data, stream: new System.IO.MemoryStream(CompositeBytes), token, DownProgress: UploadProgress);
                                // The post honours the token. A cancellation raises an exception,
                                // and the inner catch turns it into an empty list.
                                var responseStream = (await client.PostAsync(HostURL, formData, token)).Content.ReadAsStreamAsync();
                                if (responseStream != null)
                                {
                                    string resp_Data;

                                    // .Result waits for the stream task to finish before reading
                                    // begins.
                                    using (StreamReader stream = new StreamReader(responseStream.Result))
                                    {
                                        resp_Data = await stream.ReadToEndAsync();
                                    }
                                    List<string>? Output = resp_Data.Split('|').ToList();
                                    // Only a first field of "00" returns the reply fields;
                                    // anything else gives an empty list.
                                    if (Output[0] == "00")
                                    {
                                        return Output;
                                    }
                                    else
                                    {
                                        return new List<string>() { };
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Failures after the form is built become an empty list rather than an
                            // exception.
                            return new List<string>() { };
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors raised before the inner try, such as the file failing to open, are
                // rethrown unchanged.
                throw;
            }
            // Reached when the encoded body was empty.
            return new List<string>() { };
        }
        /// <summary>
        /// Downloads a file from the LorraRo server and saves it locally.
        /// </summary>
        /// <param name="LorraRoServerFileName">The name of the file on the LorraRo server.</param>
        /// <param name="clientDestinationPath">The local path where the file will be saved.</param>
        /// <param name="token">The cancellation token for the download operation.</param>
        /// <param name="bufferSize">The buffer size for reading/writing data during the download.</param>
        /// <param name="DownloadProgress">An action to track the download progress.</param>
        /// <param name="forcedownload">Indicates whether to force the download even if the file already exists locally.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains an integer value indicating the status of the download operation:
        /// 0 - The file already exists locally and the download was not forced.
        /// 1 - The file was successfully downloaded or already exists locally.
        /// -1 - Failed to download the file.</returns>
        public async Task<int> DownloadFileFromLorraRoServerAsync(string LorraRoServerFileName, string clientDestinationPath, CancellationToken token, int bufferSize, Action<long, long> DownloadProgress, bool forcedownload = false)
        {
            // An existing file is kept and 0 is returned unless forcedownload is true. When it is
            // true, the file is deleted first so that the later File.Exists check does not end the
            // method early.
            if (File.Exists(clientDestinationPath) && forcedownload == false)
            {
                return 0;
            }
            else if (File.Exists(clientDestinationPath))
            {
                File.Delete(clientDestinationPath);
            }

            using var client = new HttpClient();
            // These static ServicePointManager settings apply to the whole process, not only to
            // this client.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls;
            ServicePointManager.ServerCertificateValidationCallback = RemoteCertificateValidate;

            string contentType = "data";
            // Set when the probe GET fails with a 500 status or throws. In that case the file is
            // fetched through DownloadWebImageAsync instead of the streamed path below.
            bool reDownload = false;
            try{
                string ApiLink = ServerServiceURL + $"fpush/{contentType}/{LorraRoServerFileName}";
                // When the probe succeeds, the file is requested again below for streaming.
                var probe = await client.GetAsync(ApiLink);
                if (probe.IsSuccessStatusCode)
                {
                }
                else
                {
                    // Other failure statuses leave reDownload false, and the second GET below then
                    // returns -1.
                    switch (probe.StatusCode)
                    {
                        case HttpStatusCode.InternalServerError:
                            reDownload = true;
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                reDownload = true;
            }

            if (reDownload)
            {
                var bytes = await DownloadWebImageAsync(ServerServiceURL + $"fpush/{contentType}/{LorraRoServerFileName}");
                if (bytes == null)
                {
                    // Alternative host names are derived from the bare active host, with the
                    // scheme and slashes removed from ServerServiceURL. Each one is tried over
                    // HTTPS on the same path until one of them returns bytes.
                    var Urls = AppTools.GeneratePSDomainURLs(ServerServiceURL.Replace("https://", "").Replace("/",""));
                    foreach(string url in Urls)
                    {
                        bytes = await DownloadWebImageAsync($"https://{url}/fpush/{contentType}/{LorraRoServerFileName}");
                        if (bytes != null)
                        {
                            break;
                        }
                    }
                }
                // Returns -1 when neither the active host nor any alternative produced the file.
                // Otherwise the bytes are written in one call and 1 is returned.
                if (bytes == null)
                {
                    return -1;
                }
                File.WriteAllBytes(clientDestinationPath, bytes);
                return 1;
            }

            HttpResponseMessage response = await client.GetAsync(ServerServiceURL + $"fpush/{contentType}/{LorraRoServerFileName}");
            if (!response.IsSuccessStatusCode)
            {
                // A 500 status here triggers one more download attempt. If that download returns
                // null, WriteAllBytes throws and the catch turns it into -1.
                if (response.StatusCode == HttpStatusCode.InternalServerError)
                {
                        try
                        {
                            var bytes = await DownloadWebImageAsync(ServerServiceURL + $"fpush/{contentType}/{LorraRoServerFileName}");
                            File.WriteAllBytes(clientDestinationPath, bytes);
                            try
                            {
                                File.WriteAllBytes(clientDestinationPath, bytes);
                            }
                            catch { }
                            return 1;
                        }
                        catch (Exception ex)
                        {
                        return -1;
                    }
                }
                // Any other non-success status counts as failure.
                return -1;
            }
            // A file that appeared at this path after the start counts as done, and nothing is
            // streamed.
            if (File.Exists(clientDestinationPath))
            {
                return 1;
            }

            clientDestinationPath = Path.GetFullPath(clientDestinationPath);
            using var fileStream = new FileStream(clientDestinationPath, FileMode.Create, FileAccess.Write, FileShare.None, bufferSize, useAsync: true);
            var responseStream = response.Content.ReadAsStreamAsync();
            StreamReader stream = new StreamReader(responseStream.Result);

            // Progress is reported as (bytes so far, total). The total is 0 when the server sends
            // no Content-Length.
            DownloadProgress(0, response.Content.Headers.ContentLength ?? 0);
            long totalBytesRead = 0;
            while (true)
            {
                // A new buffer is allocated on every pass through the loop.
                var buffer = new byte[bufferSize];
                var bytesRead = await stream.BaseStream.ReadAsync(buffer, 0, buffer.Length, token);
                totalBytesRead += bytesRead;

                // Progress is reported before the end test, so the final zero-byte read repeats
                // the last total once more.
                DownloadProgress(totalBytesRead, response.Content.Headers.ContentLength ?? 0);

                if (bytesRead == 0)
                {
                    break;
                }

                await fileStream.WriteAsync(buffer, 0, bytesRead, token);
            }

            // The token only affects reads and writes here. A cancellation propagates as an
            // exception because this part has no catch.
            return 1;
        }
        /// <summary>
        /// Streams a web file to a local path, reporting (bytes read, total) as it goes.
        /// </summary>
        /// <returns>0 - the file exists and the download was not forced; 1 - downloaded; -1 - failed.</returns>
        public async Task<int> DownloadLargeWebFileAsync(string fileURL, string clientDestinationPath, CancellationToken token, int bufferSize, Action<long, long> DownloadProgress, bool forcedownload = false)
        {
            // Only the existing-file check is made. With forcedownload true the file is not
            // deleted but overwritten through FileMode.Create below.
            if (File.Exists(clientDestinationPath) && forcedownload == false)
            {
                return 0;
            }
            try
            {
                // Certificates are accepted by RemoteCertificateValidate, which allows errors only
                // while canignoreSSL is true.
                using var client = new HttpClient(new HttpClientHandler { ServerCertificateCustomValidationCallback = RemoteCertificateValidate });
                // ResponseHeadersRead makes the call return once the headers arrive, so the body
                // is streamed to disk instead of being buffered in memory first.
                using var response = await client.GetAsync(fileURL, HttpCompletionOption.ResponseHeadersRead, token);
                if (!response.IsSuccessStatusCode)
                {
                    return -1;
                }
                // 0 when Content-Length is missing, so progress then has no known total.
                long total = response.Content.Headers.ContentLength ?? 0;
                long totalBytesRead = 0;
                using var responseStream = await response.Content.ReadAsStreamAsync(token);
                using var fileStream = new FileStream(clientDestinationPath, FileMode.Create, FileAccess.Write, FileShare.None, bufferSize, useAsync: true);
                var buffer = new byte[bufferSize];
                int bytesRead;
                DownloadProgress(0, total);
                // The loop ends on the zero-byte read at the end of the stream. Progress is
                // reported after each written chunk, so the last report equals the bytes written.
                while ((bytesRead = await responseStream.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                {
                    await fileStream.WriteAsync(buffer, 0, bytesRead, token);
                    totalBytesRead += bytesRead;
                    DownloadProgress(totalBytesRead, total);
                }
                return 1;
            }
            catch (Exception)
            {
                // Network errors, cancellation and file errors all give -1; whatever part of the
                // file was already written stays on disk.
                return -1;
            }
        }
        /// <summary>
        /// Retrieves the profile image of a user asynchronously.
        /// </summary>
        /// <param name="userid">The user ID of the profile image.</param>
        /// <returns>A byte array containing the profile image data.</returns>
        public async Task<byte[]> GetProfileImageAsync(string userid)
        {
            // Returns null when the download fails, as DownloadWebImageAsync does.
            return await DownloadWebImageAsync(ServerServiceURL + $"getprofile.php?userid={userid}");
        }
        /// <summary>
        /// Retrieves an image from the LorraRo server asynchronously.
        /// </summary>
        /// <param name="filename">The filename of the image to retrieve.</param>
        /// <returns>A byte array containing the image data.</returns>
        public async Task<byte[]> GetImageFromServerAsync(string filename)
        {
            // Images are fetched from fpush/img under the active host; the result is null on
            // failure.
            return await DownloadWebImageAsync(ServerServiceURL + $"fpush/img/{filename}");
        }
        #endregion
        #region MESSENGER
        /// <summary>
        /// Generates a passcode based on the current UTC date and time.
        /// </summary>
        /// <returns>The generated passcode as a string.</returns>
        private string GetPASSCODE()
        {
            // Converted to UTC so that every device produces the same text for the same instant.
            DateTime NOW = DateTime.Now.ToUniversalTime();

            // Builds day/month/year hour:minute:second and pads single-digit parts with a leading
            // zero, so hour 9, minute 7, second 3 give 09:07:03. Hours use the 0–23 range of
            // DateTime.Hour.
            string PassCode = "";
            if (NOW.Day < 10)
            {
                PassCode += $"0{NOW.Day}";
            }
            else
            {
                PassCode += $"{NOW.Day}";
            }
            PassCode += $"/";
            if (NOW.Month < 10)
            {
                PassCode += $"0{NOW.Month}";
            }
            else
            {
                PassCode += $"{NOW.Month}";
            }
            PassCode += $"/";
            PassCode += $"{NOW.Year}";

            PassCode += $" ";
            if (NOW.Hour < 10)
            {
                PassCode += $"0{NOW.Hour}";
            }
            else
            {
                PassCode += $"{NOW.Hour}";
            }

            PassCode += $":";
            if (NOW.Minute < 10)
            {
                PassCode += $"0{NOW.Minute}";
            }
            else
            {
                PassCode += $"{NOW.Minute}";
            }

            PassCode += $":";
            if (NOW.Second < 10)
            {
                PassCode += $"0{NOW.Second}";
            }
            else
            {
                PassCode += $"{NOW.Second}";
            }
            return PassCode;
        }
        /// <summary>
        /// Retrieves a message from the messenger service.
        /// </summary>
        /// <param name="_data">A list of strings containing the input parameters.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains a list of strings representing the retrieved messages.</returns>
        public async Task<List<string>> GetMessage(List<string> _data)
        {
            // "11" comes first, then the caller's values; the reply list is returned whole.
            List<string> _Data = new List<string>();
            _Data.Add("11");
            foreach (string s in _data)
            {
                _Data.Add(s);
            }
            List<string> resp = await AppComSecuredAsync(_Data);
            return resp;
        }
        /// <summary>
        /// Sends a message response to the LorraRo server
        /// </summary>
        public async Task<string> UpdateMessageResponse(List<string> _data)
        {
            List<string> _Data = new List<string>();
            _Data.Add("12");
            foreach (string s in _data)
            {
                _Data.Add(s);
            }
            List<string> resp = await AppComSecuredAsync(_Data);
            // Only the first reply field is returned, or "" when the request failed.
            return resp.ElementAtOrDefault(0) ?? "";
        }
        #endregion
        #region NEWS TRANSPORT

        /// <summary>
        /// Retrieves server file details associated with the provided server file name.
        /// </summary>
        public async Task<List<string>> GetServerFileDetailsAsync(string serverfilename)
        {
            // Sends "39" and the file name, and returns the whole reply list.
            List<string> _data = new List<string>() { "39" };
            _data.Add(serverfilename);
            var resp = await AppComSecuredAsync(_data);
            return resp;
        }
        /// <summary>
        /// Deletes a server file associated with the provided server file name asynchronously.
        /// </summary>
        public async Task<string> DeleteServerFileAsync(string serverfilename)
        {
            // Sends "44" and the file name.
            List<string> _data = new List<string>() { "44" };
            _data.Add(serverfilename);
            var resp = await AppComSecuredAsync(_data);
            // When the first field is "response", a follow-up request ("41","guide") asks about
            // the "guide" file. If the last field of that reply is "active", this method calls
            // itself for "guide".
            if(resp.ElementAtOrDefault(0) == "response")
            {
                var resp2 = await AppComSecuredAsync(new List<string> { "41", "guide" });
                // An empty reply list makes Last throw InvalidOperationException, and nothing here
                // catches it.
                if (resp2.Last() == "active")
                {
                    await DeleteServerFileAsync("guide");
                }
            }
            // Returns "" whatever the server answered.
            return "";
        }
        /// <summary>
        /// Retrieves a table containing server file information asynchronously.
        /// </summary>
        public async Task<DataTable> GetServerFileTableAsync(int rowlimits = 10, int rowoffset = 0)
        {
            // Sends "41", "ALL", the row limit and the offset, so the default arguments post
            // 41|ALL|10|0.
            List<string> _data = new List<string>() { "41" };
            _data.Add("ALL");
            _data.Add(rowlimits.ToString());
            _data.Add(rowoffset.ToString());
            var resp = await AppComSecuredAsync(_data);
            // Converter.ToDataTable receives the split reply and a table name.
            return Converter.ToDataTable(resp, "ServerFileTableValues");
        }
        /// <summary>
        /// Retrieves a table containing server file information asynchronously.
        /// </summary>
        public async Task<DataTable> GetServerFileSummaryAsync()
        {
            // Only "43" is sent.
            List<string> _data = new List<string>() { "43" };
            var resp = await AppComSecuredAsync(_data);
            return Converter.ToDataTable(resp, "ServerFileSummary");
        }

        /// <summary>
        /// Retrieves active news providers
        /// </summary>
        public async Task<DataTable> GetActiveNewsProviders(List<string> data)
        {
            // "26" comes first, then the caller's values; the reply is turned into a table named
            // NewsItemProviders.
            List<string> _data = new List<string>() { "26" };
            foreach(string d in data)
            {
                _data.Add(d);
            }
            var resp = await AppComSecuredAsync(_data);
            return Converter.ToDataTable(resp, "NewsItemProviders");
        }
        /// <summary>
        /// Retrieves active news links based on the provided data.
        /// </summary>
        public async Task<DataTable> GetActiveNewsLinks(List<string> data)
        {
            // "13" comes first, then the caller's values; the reply becomes the NewsLinks table.
            List<string> _data = new List<string>() { "13" };
            foreach (string d in data)
            {
                _data.Add(d);
            }
            var resp = await AppComSecuredAsync(_data);
            return Converter.ToDataTable(resp, "NewsLinks");
        }
        /// <summary>
        /// Retrieves news languages based on the provided data.
        /// </summary>
        public async Task<DataTable> GetNewsLanguages(List<string> data)
        {
            // "15" comes first, then the caller's values; the reply becomes the NewsLanguages
            // table.
            List<string> _data = new List<string>() { "15" };
            foreach (string d in data)
            {
                _data.Add(d);
            }
            var resp = await AppComSecuredAsync(_data);
            return Converter.ToDataTable(resp, "NewsLanguages");
        }
        /// <summary>
        /// Retrieves news countries.
        /// </summary>
        public async Task<DataTable> GetNewsCountries(List<string> data)
        {
            // "16" comes first, then the caller's values; the reply becomes the NewsCountries
            // table.
            List<string> _data = new List<string>() { "16" };
            foreach (string d in data)
            {
                _data.Add(d);
            }
            var resp = await AppComSecuredAsync(_data);
            return Converter.ToDataTable(resp, "NewsCountries");
        }
        /// <summary>
        /// Retrieves a list of news items based on the provided data.
        /// </summary>
        public async Task<IList<NewsItem>> GetNewsItems(List<string> data)
        {
            // "35" comes first, then the caller's values.
            List<string> _data = new List<string>() { "35" };
            foreach (string d in data)
            {
                _data.Add(d);
            }
            var resp = await AppComSecuredAsync(_data);
            IList<NewsItem> newsitems = new List<NewsItem>();
            foreach (string s in resp)
            {
                // Each reply field is one news item, and its own fields are separated by '™'.
                var e = s.Split('™');
                // Entries with fewer than 17 fields are skipped, and fields after the 17th are
                // ignored.
                if (e.Length >= 17)
                {
                    // The first 17 fields go to NewsItem in order, and the last argument is always
                    // 0.
                    NewsItem _item = new NewsItem(e[0], e[1], e[2], e[3], e[4], e[5], e[6], e[7], e[8], e[9], e[10], e[11], e[12], e[13], e[14], e[15], e[16], 0);
                    newsitems.Add(_item);
                }
                else { continue; }
            }
            return newsitems;
        }
        /// <summary>
        /// Retrieves the latest news items.
        /// </summary>
        public async Task<IList<NewsItem>> GetLatestNewsItems(List<string> data)
        {
            // "17" comes first; the reply is parsed the same way as in GetNewsItems.
            List<string> _data = new List<string>() { "17" };
            foreach (string d in data)
            {
                _data.Add(d);
            }
            var resp = await AppComSecuredAsync(_data);
            IList<NewsItem> newsitems = new List<NewsItem>();
            foreach (string s in resp)
            {
                var e = s.Split('™');
                if (e.Length >= 17)
                {
                    NewsItem _item = new NewsItem(e[0], e[1], e[2], e[3], e[4], e[5], e[6], e[7], e[8], e[9], e[10], e[11], e[12], e[13], e[14], e[15], e[16],0);
                        newsitems.Add(_item);
                }
                else { continue; }
            }
            return newsitems;
        }
        /// <summary>
        /// Searches for news items asynchronously.
        /// </summary>
        public async Task<IList<NewsItem>> SearchNewsItems(List<string> data)
        {
            // "27" comes first; the reply is parsed the same way as in GetNewsItems.
            List<string> _data = new List<string>();
            _data.Add("27");
            foreach (string d in data)
            {
                _data.Add(d);
            }
            var resp = await AppComSecuredAsync(_data);
            IList<NewsItem> newsitems = new List<NewsItem>();
            foreach (string s in resp)
            {
                var e = s.Split('™');
                if (e.Length >= 17)
                {
                    NewsItem _item = new NewsItem(e[0], e[1], e[2], e[3], e[4], e[5], e[6], e[7], e[8], e[9], e[10], e[11], e[12], e[13], e[14], e[15], e[16],0);
                        newsitems.Add(_item);
                }
                else { continue; }
            }
            return newsitems;

        }
        /// <summary>
        /// Performs a broad search for news items.
        /// </summary>
        public async Task<IList<NewsItem>> NewsItemsBroadSearch(List<string> data)
        {
            // "33" comes first; the reply is parsed the same way as in GetNewsItems.
            List<string> _data = new List<string>();
            _data.Add("33");
            foreach (string d in data)
            {
                _data.Add(d);
            }
            var resp = await AppComSecuredAsync(_data);
            IList<NewsItem> newsitems = new List<NewsItem>();
            foreach (string s in resp)
            {
                var e = s.Split('™');
                if (e.Length >= 17)
                {
                    NewsItem _item = new NewsItem(e[0], e[1], e[2], e[3], e[4], e[5], e[6], e[7], e[8], e[9], e[10], e[11], e[12], e[13], e[14], e[15], e[16],0);
                        newsitems.Add(_item);
                }
                else { continue; }
            }
            return newsitems;
        } 

        /// <summary>
        /// Sends a log or error message payload to LorraRo Server.
        /// </summary>
        public async Task<string> Communique(List<string> _Data)
        {
            // "37" comes first, then the caller's payload; only the first reply field is returned.
            List<string> _data = new List<string>();
            _data.Add("37");
            foreach (string s in _Data)
            {
                _data.Add(s);
            }
            var response = await AppComSecuredAsync(_data);
            return response.ElementAtOrDefault(0) ?? "";
        }
        /// <summary>
        /// Gets a list of currently available news categories.
        /// </summary>
        public async Task<List<string>> GetCurrentNewsCategories(List<string> _Data)
        {
            // "5" comes first, then the caller's values; the whole reply list is returned.
            List<string> _data = new List<string>();
            _data.Add("5");
            foreach (string s in _Data)
            {
                _data.Add(s);
            }
            var response = await AppComSecuredAsync(_data);
            return response;
        }

        #endregion

        /// <summary>
        /// Sends the user's login data to the server and returns its response.
        /// </summary>
        public async Task<List<string>> LorraRoUserLogin(List<string> _Data)
        {
            // The list is sent as given with no leading value added, so the caller's list supplies
            // its own.
            var response = await AppComSecuredAsync(_Data);
            return response;
        }

        /// <summary>
        /// A string dictionary guarded by a lock on itself. A missing key reads as "", and entries
        /// are never removed, so each key stays for as long as the static adCache does.
        /// </summary>
        private sealed class AdCache
        {
            private readonly Dictionary<string, string> values = new Dictionary<string, string>();

            public string this[string key]
            {
                // Concurrent reads and writes from different instances wait for each other. A
                // missing key returns "" instead of throwing, so one IsNullOrEmpty check covers
                // both unset and empty entries.
                get { lock (values) return values.TryGetValue(key, out var value) ? value : ""; }
                // Adds the key or overwrites its existing value.
                set { lock (values) values[key] = value; }
            }
        }

    }
}
