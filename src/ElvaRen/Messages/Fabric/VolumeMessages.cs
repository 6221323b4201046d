/*
 * Tells listeners the music volume has changed, carrying the new value.
 */
using ElvaRen.Framework;

namespace ElvaRen.Messages.Fabric.VolumeMessages
{
    public struct MusicVolumeChanged : Message
    {
        public readonly float NewVolume;

        public MusicVolumeChanged(float newVolume)
        {
            NewVolume = newVolume;
        }
    }
}
