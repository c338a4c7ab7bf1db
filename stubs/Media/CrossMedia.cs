// Stand-in for Plugin.Media (not served here; a camera): CrossMedia.Current.TakePhotoAsync
// "takes" the picture at the phone's setting env NORRANEX_CAMERA_IMAGE (unset or empty: the
// person cancels, null is returned) by copying it to the app's external Pictures folder,
// $NORRANEX_DEVICE_DIR/files/Pictures/<options.Directory>/<options.Name>. An existing name gets
// a numeric suffix ("name_1.jpg", "name_2.jpg", ...).
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new MediaImplementation();
    }

    class MediaImplementation : IMedia
    {
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            var picture = Environment.GetEnvironmentVariable("NORRANEX_CAMERA_IMAGE");
            if (string.IsNullOrEmpty(picture))
                return Task.FromResult<MediaFile>(null);

            var deviceDir = Environment.GetEnvironmentVariable("NORRANEX_DEVICE_DIR");
            if (string.IsNullOrEmpty(deviceDir))
                deviceDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".norranex-phone");
            var folder = Path.Combine(deviceDir, "files", "Pictures", options.Directory ?? string.Empty);
            Directory.CreateDirectory(folder);

            var name = options.Name;
            var path = Path.Combine(folder, name);
            for (var n = 1; File.Exists(path); n++)
                path = Path.Combine(folder, Path.GetFileNameWithoutExtension(name) + "_" + n + Path.GetExtension(name));

            File.Copy(picture, path);
            return Task.FromResult(new MediaFile(path));
        }
    }
}
