/*
 * Resolves the item chosen by a PowerSelector through its GetPower call and stores whatever it
 * returns in storePower without any check, finishing in the same frame.
 */
using HutongGames.PlayMaker;
using Tentacles2Shared;
using Tentacles2Shared.PlayMaker;
using Tentacles2Shared.PlayMaker.Actions;


namespace ElvaRen.Tentacles2Shared.PlayMaker.Actions
{
    [ActionCategory("ElvaRen")]
    public class GetItemType : FsmStateAction
    {
        [RequiredField]
        public PowerSelector power;
        [UIHint(UIHint.Variable)]
        [RequiredField]
        public FsmObject storePower;

        public GetItemType()
        {
        }

        public override void Reset()
        {
            power = null;
            storePower = null;
        }

        public override void OnEnter()
        {
            storePower.Value = power.GetPower();
            Finish();
        }

    }
}
