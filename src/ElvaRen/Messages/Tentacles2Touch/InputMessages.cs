/*
 * Reports the power swipe's state as three fractions, one each for the bomb, shield and bezerk
 * powers.
 */
using ElvaRen.Framework;

namespace ElvaRen.Messages.Tentacles2Touch.InputMessages
{
    public struct PowerSwipeUpdated : Message
    {
        public readonly float bombFraction;
        public readonly float shieldFraction;
        public readonly float bezerkFraction;

        public PowerSwipeUpdated(float bombFraction, float shieldFraction, float bezerkFraction)
        {
            this.bombFraction = bombFraction;
            this.shieldFraction = shieldFraction;
            this.bezerkFraction = bezerkFraction;
        }
    }
}
