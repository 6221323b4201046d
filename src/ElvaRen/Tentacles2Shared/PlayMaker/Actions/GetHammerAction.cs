/*
 * Obtains a hammer item for the player in one of two ways. When the hammer's OnlyBuyWithRealMoney
 * flag is set, it is bought through the vault. Otherwise it is earned by watching an ad through
 * AdHandler. Both paths report back through a callback that raises Success or Failed.
 */
using HutongGames.PlayMaker;
using Tentacles2Shared;
using Tentacles2Touch;
using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Shared.PlayMaker.Actions
{
    [ActionCategory("ElvaRen")]
    public class GetHammerAction : FsmStateAction
    {
        [ObjectType(typeof(ItemTypeHammer))]
        [RequiredField]
        public FsmObject HammerItem;

        public FsmEvent Success;
        public FsmEvent Failed;

        public GetHammerAction()
        {
        }

        public override void OnEnter()
        {
            if ((HammerItem.Value as ItemTypeHammer).OnlyBuyWithRealMoney)
            {
                IdentityHandler.Vault.Buy(HammerItem.Value as ItemTypeHammer, (bool succes) =>
                    {
			            if (succes)
			            {
                            this.Fsm.Event(Success);
			            }
			            else
			            {
                            this.Fsm.Event(Failed);
			            }
                    });
            }
            else
            {
                MonoSingleton<ElvaRen.Tentacles2Touch.AdHandler>.Instance.WatchAdForReward((HammerItem.Value as ItemTypeHammer), (bool succes) =>
                {
                    if (succes)
			        {
                        this.Fsm.Event(Success);
			        }
			        else
			        {
                        this.Fsm.Event(Failed);
			        }
                });
            }

            // Finish is called right after the purchase or ad is started, so the callback may
            // raise its event after the action has already finished.
            Finish();
        }

    }
}
