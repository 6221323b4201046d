/*
 * Looks up a friend by FriendID through Person.GetPerson and stores the friend's name. When no
 * person is found, an error is logged and the name output is left unchanged.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;
using Assets.Code.Framework.Social;

namespace ElvaRen.Tentacles2Touch
{
    [ActionCategory("ElvaRen")]
    public class GetFriendInfo : FsmStateAction
    {
        [RequiredField]
        public FsmString FriendID;
        [UIHint(UIHint.Variable)]
        public FsmTexture storeFriendFaceTexture;
        [UIHint(UIHint.Variable)]
        public FsmString storeFriendName;

        public GetFriendInfo()
        {
        }

        public override void Reset()
        {
            FriendID = null;
            storeFriendFaceTexture = null;
            storeFriendName = null;
        }

        public override void OnEnter()
        {
            // The texture is cleared before the lookup, so it ends up null whether or not the
            // friend is found.
            storeFriendFaceTexture.Value = null;
            var person = Person.GetPerson(FriendID.Value);
            var socialId = IdentityHandler.Instance.GetSocialId(SocialAccount.Facebook);
            if (person != null)
            {
                storeFriendName.Value = person.Name;
            }
            else
            {
                this.LogError("Friend was null");
            }
            this.Finish();
        }

    }
}
