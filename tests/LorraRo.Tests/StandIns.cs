using LorraRo.Stubs;
using Microsoft.Maui.ApplicationModel;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace LorraRo.Tests
{
    /// <summary>
    /// Starts the device and server stand-ins once for the test run; every test class derives from it.
    /// </summary>
    public abstract class StandInTest
    {
        protected static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "lorraro-tests-" + Environment.ProcessId);

        /// <summary>A file left in TEMP before AppGlobal is first used.</summary>
        protected static readonly string LeftInTemp;

        static StandInTest()
        {
            DeviceStandIn.Start(DataFolder);
            LeftInTemp = Path.Combine(Microsoft.Maui.Storage.FileSystem.AppDataDirectory, "TEMP", "left.tmp");
            Directory.CreateDirectory(Path.GetDirectoryName(LeftInTemp));
            File.WriteAllText(LeftInTemp, "from the last run");
            ServerStandIn.Start();
        }

        protected StandInTest()
        {
            DeviceStandIn.NetworkOn = true;
            ServerStandIn.Unavailable.Clear();
            AppGlobal.ActiveServiceServerCode = LorraRoServers.services_lorraro_com;
        }

        /// <summary>Waits until the condition holds, for work the library leaves running in the background.</summary>
        protected static async Task Until(Func<bool> condition, int seconds = 10)
        {
            for (var waited = 0; !condition(); waited += 50)
            {
                Assert.True(waited < seconds * 1000, "timed out");
                await Task.Delay(50);
            }
        }

        protected static Task<T> OnUi<T>(Func<T> read) => MainThread.InvokeOnMainThreadAsync(read);

        protected static byte[] ServedFile(string name) => File.ReadAllBytes(Path.Combine(ServerStandIn.Folder, "files", name));

        protected static string TempFile(string name, string content)
        {
            var path = Path.Combine(DataFolder, name);
            File.WriteAllText(path, content);
            return path;
        }
    }
}
