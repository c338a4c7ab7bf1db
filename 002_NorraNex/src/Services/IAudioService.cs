namespace NorraNex.Services
{
    /// <summary>
    /// Platform service that plays a sound file from the app's assets.
    /// </summary>
    public interface IAudioService
    {
        void Play(string pathToAudioFile);
    }
}
