/*
 * Raises the NoFriends event and finishes as soon as the state is entered, so an FSM using this
 * action follows its no-friends transition every time.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Shared;

namespace ElvaRen.Tentacles2Shared
{
    [ActionCategory("ElvaRen")]
    public class RequestRandomFriendWithEgg : FsmStateAction
    {
        public FsmString storeName;
        public FsmString storeID;
        public FsmTexture storeTexture;
        public FsmEvent FoundFriend;
        public FsmEvent NoFriends;

        public RequestRandomFriendWithEgg()
        {
        }

        public override void OnEnter()
        {
            this.Fsm.Event(NoFriends);
            this.Finish();
        }

    }

}
