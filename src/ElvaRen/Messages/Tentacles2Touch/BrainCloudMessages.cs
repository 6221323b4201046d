/*
 * One message, naming by key the egg that is to be cracked.
 */
using ElvaRen.Framework;

namespace ElvaRen.Messages.Tentacles2Touch.BrainCloudMessages
{
    public struct CrackEgg : Message
    {
        public readonly string EggKey;

        public CrackEgg(string eggKey)
        {
            EggKey = eggKey;
        }
    }
}
