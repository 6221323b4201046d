/*
 * Declares a required friend ID and hammer object for the FSM editor. On entry it finishes at once
 * without reading them or raising any event.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch
{
    [ActionCategory("ElvaRen")]
    public class GiveHammer : FsmStateAction
    {
        [RequiredField]
        public FsmString FriendID;
        [RequiredField]
        public FsmObject Hammer;

        public GiveHammer()
        {
        }

        public override void Reset()
        {
            FriendID = null;
            Hammer = null;
        }

        public override void OnEnter()
        {
            Finish();
        }

    }
}
