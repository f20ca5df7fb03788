using Newtonsoft.Json.Linq;

namespace LorraRo
{
    /// <summary>
    /// Reads the IP-location services for AppDatabase.
    /// </summary>
    public class HelpDB
    {
        /// <summary>
        /// Filled with the service's host and the IP to look up; an empty IP asks for the caller's own.
        /// </summary>
        public const string IPLOCATION_URL_FORMAT = "https://{0}/json/{1}";

        /// <summary>
        /// The key of this device's UserLocation row (droid_id).
        /// </summary>
        public static string SensorID => AppGlobal.GetDeviceID();

        public static HelpDB New() => new HelpDB();

        /// <summary>
        /// The service's JSON reply as text, or "" when it cannot be had.
        /// </summary>
        public async Task<string> GetTableFromURL(string url)
        {
            try
            {
                using var client = new HttpClient();
                return await client.GetStringAsync(url);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// One field of a reply by name, as text; "" when the reply or the field is missing.
        /// </summary>
        public static string DynamicCellValue(string table, string key)
        {
            try
            {
                return (string)JObject.Parse(table)[key] ?? "";
            }
            catch
            {
                return "";
            }
        }

        public static string CheckStringValue(string s) => s ?? "";
    }
}
