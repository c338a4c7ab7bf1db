using System;

namespace NorraNex.Services
{
    /// <summary>
    /// Platform service that plays a sound file from the app's assets.
    /// </summary>
    public interface IAudioService
    {
        Action OnFinishedPlaying { get; set; }
        void Play(string pathToAudioFile);
        void Play();
        void Pause();
    }
}
