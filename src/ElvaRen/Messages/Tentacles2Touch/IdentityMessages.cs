using ElvaRen.Framework;

namespace ElvaRen.Messages.Tentacles2Touch.IdentityMessages
{
    /// <summary>
    /// Sent when the game server log-in is over, with how it went.
    /// </summary>
    public struct LiftLoginDone : Message
    {
        public readonly IdentityHandler.LoginStatus Status;

        public LiftLoginDone(IdentityHandler.LoginStatus status)
        {
            Status = status;
        }
    }

    /// <summary>
    /// Sent once the player's identity is set up; FirstTimeLogin when the server made a new profile.
    /// </summary>
    public struct IdentityInitDone : Message
    {
        public readonly bool FirstTimeLogin;

        public IdentityInitDone(bool firstTimeLogin)
        {
            FirstTimeLogin = firstTimeLogin;
        }
    }
}
