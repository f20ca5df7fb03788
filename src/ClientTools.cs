using System.Data;
using System.Text;

namespace LorraRo
{
    /// <summary>
    /// Form-encoded request bodies.
    /// </summary>
    public class FormBuilder
    {
        public byte[] GetBytes(IDictionary<string, string> fields) => new FormUrlEncodedContent(fields).ReadAsByteArrayAsync().Result;
    }

    /// <summary>
    /// Table replies: field 0 the status ("1"), field 1 the column names, then one field per row, names and
    /// values '™'-separated. A reply with any other status gives an empty table.
    /// </summary>
    public static class Converter
    {
        public static DataTable ToDataTable(List<string> reply, string tableName)
        {
            var table = new DataTable(tableName);
            if (reply.Count < 2 || reply[0] != "1")
                return table;
            foreach (var column in reply[1].Split('™'))
                table.Columns.Add(column);
            foreach (var row in reply.Skip(2))
                table.Rows.Add(row.Split('™').Take(table.Columns.Count).ToArray());
            return table;
        }
    }

    public static class AppTools
    {
        /// <summary>
        /// The other service hosts, to try when one fails a download.
        /// </summary>
        public static List<string> GeneratePSDomainURLs(string host) =>
            Enum.GetValues<LorraRoServers>().Select(s => s.ToString().Replace("_", ".")).Where(h => h != host).ToList();
    }

    public static class ClientExtensions
    {
        public static byte[] ConvertToBytes(this string text) => Encoding.UTF8.GetBytes(text);

        public static string ToText(this byte[] bytes) => Encoding.UTF8.GetString(bytes);

        /// <summary>
        /// Copies the content into the stream, reporting (bytes copied, total); header[4] holds the total.
        /// </summary>
        public static async Task CopyToAsync(this HttpContent content, List<string> header, Stream stream, CancellationToken token, Action<long, long> DownProgress)
        {
            var total = long.Parse(header[4]);
            using var source = await content.ReadAsStreamAsync(token);
            var buffer = new byte[81920];
            long copied = 0;
            int read;
            DownProgress?.Invoke(0, total);
            while ((read = await source.ReadAsync(buffer, token)) > 0)
            {
                await stream.WriteAsync(buffer.AsMemory(0, read), token);
                copied += read;
                DownProgress?.Invoke(copied, total);
            }
        }
    }
}
