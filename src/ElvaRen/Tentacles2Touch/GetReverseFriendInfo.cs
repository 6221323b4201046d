/*
 * Passes FriendName to Person.GetPerson. When a person comes back, it stores that person's Id in
 * storeFriendID and clears the face texture. When null comes back, an error is logged and both
 * outputs keep their earlier values.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;
using Assets.Code.Framework.Social;

namespace ElvaRen.Tentacles2Touch
{
    [ActionCategory("ElvaRen")]
    public class GetReverseFriendInfo : FsmStateAction
    {
        [RequiredField]
        public FsmString FriendName;
        [UIHint(UIHint.Variable)]
        public FsmTexture storeFriendFaceTexture;
        [UIHint(UIHint.Variable)]
        public FsmString storeFriendID;

        public GetReverseFriendInfo()
        {
        }

        public override void Reset()
        {
            FriendName = null;
            storeFriendFaceTexture = null;
            storeFriendID = null;
        }

        public override void OnEnter()
        {
            var person = Person.GetPerson(FriendName.Value);
            if (person != null)
            {
                storeFriendFaceTexture.Value = null;
                storeFriendID.Value = person.Id;
            }
            else
            {
                this.LogError("Friend was null");
            }
            this.Finish();
        }

    }
}
