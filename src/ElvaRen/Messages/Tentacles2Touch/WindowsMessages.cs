/*
 * Message structs: one carries whether the network is now online; the other, empty, asks for that
 * status.
 */
using ElvaRen.Framework;

namespace ElvaRen.Messages.Tentacles2Touch.WindowsMessages
{
    public struct NetworkStatusChanged : Message
    {
        public readonly bool IsOnline;

        public NetworkStatusChanged(bool isOnline)
        {
            IsOnline = isOnline;
        }
    }

    public struct RequestNetworkStatusChanged : Message
    {
    }
}
