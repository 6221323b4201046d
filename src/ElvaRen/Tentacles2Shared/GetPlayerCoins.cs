/*
 * Copies the coin balance from the player's vault into outCoins on entry and finishes immediately.
 */
using HutongGames.PlayMaker;
using Tentacles2Touch;

namespace ElvaRen.Tentacles2Shared
{
    [ActionCategory("ElvaRen")]
    public class GetPlayerCoins : FsmStateAction
    {
        public FsmInt outCoins;

        public GetPlayerCoins()
        {
        }

        public override void OnEnter()
        {
            outCoins.Value = IdentityHandler.Vault.Coins;
            Finish();
        }

    }
}
