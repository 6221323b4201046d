/*
 * Picks an egg for the egg-and-hammer flow from the player's vault in two passes over the
 * library's eggs. The first pass looks for an owned egg whose hammer is also owned and raises
 * HasMatch. The second settles for any owned egg and raises HasEggGetTheHammer. If neither pass
 * finds one, storeEgg is cleared and NoMatch is raised. storeHasMatch is true only in the first
 * case.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using Tentacles2Shared;

namespace ElvaRen.Tentacles2Shared
{
    [ActionCategory("ElvaRen")]
    public class HasEggHammerMatchAction : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        public FsmBool storeHasMatch;
        public FsmEvent HasEggGetTheHammer;
        public FsmEvent HasMatch;
        public FsmEvent NoMatch;
        [UIHint(UIHint.Variable)]
        [ObjectType(typeof(ItemTypeEgg))]
        public FsmObject storeEgg;

        public HasEggHammerMatchAction()
        {
        }

        public override void Reset()
        {
            storeHasMatch = null;
            HasMatch = null;
            NoMatch = null;
            storeEgg = null;
        }

        public override void OnEnter()
        {
            // The eggs are copied into a list so they can be indexed from the end. Both loops run
            // from last to first, so when several eggs qualify, the one latest in library order is
            // chosen.
            var allEggs = new List<ItemType>();
            allEggs.AddRange(ElvaRen.Framework.MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.Eggs);
            for (int i = allEggs.Count - 1; i >= 0; i--)
            {
                var egg = allEggs[i] as ItemTypeEgg;
                if (IdentityHandler.Vault.Has(egg.Key) && IdentityHandler.Vault.Has(egg.HammerKeyBC))
                {
                    storeHasMatch.Value = true;
                    storeEgg.Value = egg;
                    this.Fsm.Event(HasMatch);
                    this.Finish();
                    return;
                }
            }
            for (int i = allEggs.Count - 1; i >= 0; i--)
            {
                var egg = allEggs[i] as ItemTypeEgg;
                if (IdentityHandler.Vault.Has(egg.Key))
                {
                    storeHasMatch.Value = false;
                    storeEgg.Value = egg;
                    this.Fsm.Event(HasEggGetTheHammer);
                    this.Finish();
                    return;
                }
            }
            storeHasMatch.Value = false;
            storeEgg.Value = null;
            this.Fsm.Event(NoMatch);
            Finish();
        }

    }
}
