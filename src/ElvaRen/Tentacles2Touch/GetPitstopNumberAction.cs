/*
 * Copies GameFlow.PitstopExitCounter into storePitstopNumber when the state is entered and
 * finishes in the same frame.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using Tentacles2Touch;


namespace ElvaRen.Tentacles2Touch
{
    [ActionCategory("ElvaRen")]
    public class GetPitstopNumberAction : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        public FsmInt storePitstopNumber;

        public GetPitstopNumberAction()
        {
        }

        public override void OnEnter()
        {
            storePitstopNumber.Value = GameFlow.PitstopExitCounter;

            Finish();
        }

    }
}
