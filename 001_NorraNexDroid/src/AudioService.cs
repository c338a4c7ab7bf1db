/*
 * Plays asset sounds through a single reused Android MediaPlayer and raises OnFinishedPlaying when
 * each one ends. Play(path) stops the current sound, loads the asset and prepares it
 * asynchronously; the Prepared handler then starts playback and hooks completion. Pause and Play()
 * act on that same player and do nothing before the first load.
 */
using Android.Content.Res;
using Android.Media;
using NorraNex.Services;
using System;

[assembly: Xamarin.Forms.Dependency(typeof(NorraNex.Droid.AudioService))]
namespace NorraNex.Droid
{
    public class AudioService : IAudioService
    {
        private MediaPlayer mediaPlayer;

        public Action OnFinishedPlaying { get; set; }

        public void Pause() => mediaPlayer?.Pause();

        public void Play() => mediaPlayer?.Start();

        public void Play(string pathToAudioFile)
        {
            if (mediaPlayer != null)
            {
                // Prepared subscribes the completion handler on every load, so it is removed here
                // first to keep at most one subscription live.
                mediaPlayer.Completion -= MediaPlayer_Completion;
                mediaPlayer.Stop();
            }

            // Get the sound from the app's Assets folder
            string path = pathToAudioFile;

            AssetFileDescriptor fileDescriptor = null;
            try
            {
                fileDescriptor = MainApplication.ActivityContext.Assets.OpenFd(path);
            }
            catch (Exception) { }

            // A failed OpenFd is swallowed above and nothing new plays, though any earlier sound
            // has already been stopped.
            if (fileDescriptor != null)
            {
                if (mediaPlayer == null)
                {
                    mediaPlayer = new MediaPlayer();
                    mediaPlayer.Prepared += (sender, args) =>
                    {
                        mediaPlayer.Start();
                        mediaPlayer.Completion += MediaPlayer_Completion;
                    }; 
                }
                mediaPlayer.Reset();
                mediaPlayer.SetVolume(0.75f, 0.75f);
                mediaPlayer.SetDataSource(fileDescriptor.FileDescriptor, fileDescriptor.StartOffset, fileDescriptor.Length);
                // The player keeps its own copy of the descriptor, so this one is closed now.
                fileDescriptor.Close();
                mediaPlayer.PrepareAsync();
            }
        }

        private void MediaPlayer_Completion(object sender, EventArgs e)
        {
            OnFinishedPlaying?.Invoke();
        }
    }
}
