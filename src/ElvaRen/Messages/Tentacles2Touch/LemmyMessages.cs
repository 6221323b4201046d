/*
 * Signals without data for Lemmy's death, limbo and spawning.
 */
using ElvaRen.Framework;

namespace ElvaRen.Messages.Tentacles2Touch.LemmyMessages
{
    public struct LemmyDeath : Message
    {
    }

    public struct LemmyInLimbo : Message
    {
    }

    public struct LemmySpawned : Message
    {
    }
}
