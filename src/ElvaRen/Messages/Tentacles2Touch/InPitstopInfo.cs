/*
 * Wraps a ShopkeeperMessage with an integer priority so it can travel through MessageSystem to the
 * in-pitstop speech bubble queue.
 */
using ElvaRen.Framework;

namespace ElvaRen.Messages.Tentacles2Touch
{
    public struct InPitstopInfo
    {
        public struct InPitstopMessage : Message
        {

            public ShopkeeperMessage Message;

            public int Priority;

            /// <summary>
            /// Priority defaults to 0, so a queued message of this kind is replaced only by a later
            /// message with a higher priority.
            /// </summary>
            public InPitstopMessage(ShopkeeperMessage message)
            {
                this.Message = message;
                Priority = 0;
            }

            public InPitstopMessage(ShopkeeperMessage message, int priority)
            {
                this.Message = message;
                this.Priority = priority;
            }
        }
    }
}
