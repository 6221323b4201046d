/*
 * Reads how many revive tokens the player's vault holds, counted by the key of ItemLibrary's
 * ReviveToken item, into an FSM int variable and finishes in the same frame.
 */
using System;
using Tentacles2Shared;
using HutongGames.PlayMaker;

namespace ElvaRen.Framework.PlayMaker
{
    [ActionCategory("ElvaRen")]
    public class GetReviveTokensAction : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        public FsmInt outReviveTokenCount;

        public GetReviveTokensAction()
        {
        }

        public override void Reset()
        {
            outReviveTokenCount = null;
        }

        public override void OnEnter()
        {
            outReviveTokenCount.Value = IdentityHandler.Vault.Count(ItemLibrary.Instance.ReviveToken.Key);
            Finish();
        }
    }
}
