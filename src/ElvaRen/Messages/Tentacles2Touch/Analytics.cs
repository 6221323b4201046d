/*
 * Messages that mark where a layer begins and ends; the end also says how long it lasted and
 * whether it was completed.
 */
using ElvaRen.Framework;

namespace ElvaRen.Messages.Tentacles2Touch.Analytics
{
    public struct BeginLayer : Message
    {
        public readonly int Layer;

        public BeginLayer(int layer)
        {
            Layer = layer;
        }
    }

    public struct EndLayer : Message
    {
        public readonly int Duration;
        public readonly bool Completed;

        public EndLayer(int duration, bool completed)
        {
            Duration = duration;
            Completed = completed;
        }
    }
}
