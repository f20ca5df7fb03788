/*
 * Provides the services used when the platform hands in none: default settings, SkiaSharp picture
 * sizing, resizing and saving, and a device id kept in a file. The graphics and device services
 * are each built once in a static initialiser and shared.
 */
using LorraRo;
using SkiaSharp;
using ImageFormat = LorraRo.ImageFormat;

namespace Fallbacks
{
    /// <summary>
    /// Settings used when APPSETTINGS cannot be read.
    /// </summary>
    public static class SettingsHolder
    {
        /// <summary>
        /// Every read makes a fresh AppSettings, so changes to one copy never reach the next.
        /// </summary>
        public static AppSettings Settings => new AppSettings();
    }

    /// <summary>
    /// Picture work for platforms that hand in no IGraphicsServices.
    /// </summary>
    public static class GraphicsServicesHolder
    {
        public static IGraphicsServices GraphicsServices { get; } = new SkiaGraphicsServices();

        private sealed class SkiaGraphicsServices : IGraphicsServices
        {
            public Task<Size> GetImageSizeAsync(byte[] imageData)
            {
                // The codec reads the size from the encoded image without decoding its pixels.
                using var codec = SKCodec.Create(new MemoryStream(imageData));
                return Task.FromResult(new Size(codec.Info.Width, codec.Info.Height));
            }

            /// <summary>
            /// The whole file is read into memory before it is measured.
            /// </summary>
            public Task<Size> GetImageSizeAsync(string fileNameWithPath) => GetImageSizeAsync(File.ReadAllBytes(fileNameWithPath));

            /// <summary>
            /// A width or height of 0 or less keeps the picture as it is.
            /// </summary>
            public Task<byte[]> ResizeImageAsync(byte[] imageData, float width, float height)
            {
                if (width <= 0 || height <= 0)
                    return Task.FromResult(imageData);
                // The (int) casts truncate, so a width of 120.7 becomes 120.
                using var bitmap = Resized(imageData, (int)width, (int)height);
                // The output is always PNG at quality 100, whatever the input format.
                return Task.FromResult(bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray());
            }

            public Task<bool> SaveImageAsync(byte[] imageData, string fileNameWithPath, ImageFormat format, int width, int height, int quality = 100)
            {
                try
                {
                    using var bitmap = Resized(imageData, width, height);
                    // Any format other than JPEG or WEBP is saved as PNG.
                    var encoding = format switch
                    {
                        ImageFormat.JPEG => SKEncodedImageFormat.Jpeg,
                        ImageFormat.WEBP => SKEncodedImageFormat.Webp,
                        _ => SKEncodedImageFormat.Png
                    };
                    // Missing folders are made first so that the write does not fail on them.
                    Directory.CreateDirectory(Path.GetDirectoryName(fileNameWithPath)!);
                    File.WriteAllBytes(fileNameWithPath, bitmap.Encode(encoding, quality).ToArray());
                    return Task.FromResult(true);
                }
                catch
                {
                    // Any failure, such as undecodable data or an unwritable path, gives false
                    // rather than throwing.
                    return Task.FromResult(false);
                }
            }

            private static SKBitmap Resized(byte[] imageData, int width, int height)
            {
                var bitmap = SKBitmap.Decode(imageData);
                // The decoded bitmap is returned unchanged when the size matches or is not
                // positive. The aspect ratio is not kept, so 400x300 resized to 100x100 is
                // stretched.
                if (width <= 0 || height <= 0 || (bitmap.Width == width && bitmap.Height == height))
                    return bitmap;
                var resized = bitmap.Resize(new SKImageInfo(width, height), new SKSamplingOptions(SKFilterMode.Linear));
                // Only the resized copy goes back to the caller, so the original is disposed here.
                bitmap.Dispose();
                return resized;
            }
        }
    }

    /// <summary>
    /// A device id for platforms that hand in no IDeviceServices: made once, then kept in the app's data
    /// folder so that it stays the same across runs.
    /// </summary>
    public static class DeviceServicesHolder
    {
        public static IDeviceServices DeviceServices { get; } = new StoredDeviceServices();

        private sealed class StoredDeviceServices : IDeviceServices
        {
            public string GetDeviceID()
            {
                var path = AppGlobal.GetAppInternalDataPath(AppPathType.DefaultRoot, "device.id");
                // The lock stops two first calls from each writing a different id.
                lock (this)
                {
                    // The id is a Guid in "N" form: 32 hex digits without hyphens.
                    if (!File.Exists(path))
                        File.WriteAllText(path, Guid.NewGuid().ToString("N"));
                    return File.ReadAllText(path);
                }
            }
        }
    }
}
