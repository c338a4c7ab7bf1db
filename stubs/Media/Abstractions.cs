// Stand-in for Plugin.Media (not served here; a camera): the Plugin.Media.Abstractions types
// the app uses with CrossMedia.Current.
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        // null when the person cancels.
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }

    public class StoreCameraMediaOptions
    {
        // Sub-folder of the app's Pictures folder.
        public string Directory { get; set; }

        // File name of the photo.
        public string Name { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        // Where the photo is stored.
        public string Path { get; }
    }
}
