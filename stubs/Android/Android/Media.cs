// Stand-in for Mono.Android (Android.Media): a MediaPlayer that "plays" a file of the app's
// Assets/ folder by printing its name on the phone's screen; Prepared and Completion are raised
// on the main thread as a real player raises them.
using System;
using System.IO;

namespace Android.Media
{
    public class MediaPlayer : Java.Lang.Object
    {
        string source;
        bool prepared;

        public event EventHandler Prepared;

        public event EventHandler Completion;

        public void Reset()
        {
            source = null;
            prepared = false;
        }

        public void SetVolume(float leftVolume, float rightVolume)
        {
        }

        public void SetDataSource(Java.IO.FileDescriptor fd, long offset, long length) => source = fd.FilePath;

        public void PrepareAsync()
        {
            var preparing = source;
            StandIn.Looper.Post(() =>
            {
                if (preparing != source)
                    return;
                prepared = true;
                Prepared?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Start()
        {
            if (!prepared)
                return;
            var playing = source;
            Console.WriteLine("sound: " + Path.GetFileName(playing));
            StandIn.Looper.Post(() =>
            {
                if (playing == source && prepared)
                    Completion?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Pause()
        {
        }

        public void Stop() => prepared = false;
    }
}
