/*
 * Stores the player's own display names for the Facebook and Xbox Live accounts, each read from
 * IdentityHandler.GetSocialId for that account. Each name is written only when its lookup returns
 * a value. When a lookup returns null, that variable keeps its earlier value.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;
using Assets.Code.Framework.Social;
namespace ElvaRen.Tentacles2Touch
{
    [ActionCategory("ElvaRen")]
    public class GetOwnFriendInfo : FsmStateAction
    {

        [UIHint(UIHint.Variable)]
        public FsmTexture storeFriendFaceTexture;

        [UIHint(UIHint.Variable)]
        public FsmString storeFriendNameFacebook;
        [UIHint(UIHint.Variable)]
        public FsmString storeFriendNameXBoxLive;

        public GetOwnFriendInfo()
        {
        }

        public override void Reset()
        {
            storeFriendFaceTexture = null;
            storeFriendNameFacebook = null;
            storeFriendNameXBoxLive = null;
        }

        public override void OnEnter()
        {
            // The face texture output is cleared on every entry and is not set later in this
            // action.
            storeFriendFaceTexture.Value = null;

            var person = IdentityHandler.Instance.GetSocialId(SocialAccount.Facebook);
            if (person != null)
            {
                storeFriendNameFacebook.Value = person.Name;
            }

            person = IdentityHandler.Instance.GetSocialId(SocialAccount.XBoxLive);
            if (person != null)
            {
                storeFriendNameXBoxLive.Value = person.Name;
            }
            this.Finish();
        }

    }
}
