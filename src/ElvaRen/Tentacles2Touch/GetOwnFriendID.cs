/*
 * Writes the Id of IdentityHandler's Me into storeFriendID. When Me is null nothing is written and
 * the variable keeps any earlier value; no event tells the two cases apart.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;
using Assets.Code.Framework.Social;

namespace ElvaRen.Tentacles2Touch
{
    [ActionCategory("ElvaRen")]
    public class GetOwnFriendID : FsmStateAction
    {
        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmString storeFriendID;

        public GetOwnFriendID()
        {
        }

        public override void Reset()
        {
            storeFriendID = null;
        }

        public override void OnEnter()
        {
            if (IdentityHandler.Instance.Me != null)
            {
                storeFriendID.Value = IdentityHandler.Instance.Me.Id;
            }
            Finish();
        }

    }
}
