/*
 * Plays one of three bundled sound files for a scan outcome. Sounds stay on unless the app's
 * PlaySounds property is stored and converts to false; a missing property leaves them on.
 */
using NorraNex.Services;
using System;
using Xamarin.Forms;

namespace NorraNex.Helpers
{
    public static class AudioHelper
    {
        public static void PlayAudio(Sounds whichSound)
        {
            if (Application.Current.Properties.ContainsKey(ScannerConstants.PlaySounds))
            {
                if (!Convert.ToBoolean(Application.Current.Properties[ScannerConstants.PlaySounds]))
                {
                    return;
                }
            }

            // A null service, or a Sounds value without a case, plays nothing. An exception from
            // resolving the service or playing a sound is swallowed.
            try
            {
                var audio = DependencyService.Get<IAudioService>();
                if (audio != null)
                {
                    switch (whichSound)
                    {
                        case Sounds.Found:
                            audio.Play("found.mp3");
                            break;
                        case Sounds.NotFound:
                            audio.Play("notfound.mp3");
                            break;
                        case Sounds.Scanner:
                            audio.Play("scannerbeep.mp3");
                            break;
                    }
                }
            }
            catch (Exception)
            {
                // Eliminate problems throwing so sound is just supplemental
            }
        }
    }
}
