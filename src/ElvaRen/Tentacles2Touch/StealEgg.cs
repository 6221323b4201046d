/*
 * Declares a required friend ID and egg object for the FSM editor. Entering the state finishes the
 * action at once without reading either input or raising an event.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch
{
    [ActionCategory("ElvaRen")]
    public class StealEgg : FsmStateAction
    {
        [RequiredField]
        public FsmString FriendID;
        [RequiredField]
        public FsmObject Egg;

        public StealEgg()
        {
        }

        public override void Reset()
        {
            FriendID = null;
            Egg = null;
        }

        public override void OnEnter()
        {
            Finish();
        }

    }
}
