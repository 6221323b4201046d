/*
 * Looks up the hammer item paired with an egg: when ItemEgg holds an ItemTypeEgg, its HammerKeyBC
 * is resolved through ItemLibrary.Item<ItemTypeHammer> and stored in storeHammer.
 */
using HutongGames.PlayMaker;
using Tentacles2Shared;

namespace ElvaRen.Tentacles2Shared
{
    [ActionCategory("ElvaRen")]
    public class GetHammerForEgg : FsmStateAction
    {
        [RequiredField]
        [ObjectType(typeof(ItemTypeEgg))]
        public FsmObject ItemEgg;
        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmObject storeHammer;

        public GetHammerForEgg()
        {
        }

        public override void Reset()
        {
            ItemEgg = null;
            storeHammer = null;
        }

        public override void OnEnter()
        {
            // If ItemEgg is empty or not an egg, storeHammer keeps whatever value it already held,
            // and the action still finishes without raising any event.
            if (ItemEgg.Value != null)
            {
                var item = ItemEgg.Value as ItemTypeEgg;
                if (item != null)
                {
                    storeHammer.Value = ItemLibrary.Item<ItemTypeHammer>(item.HammerKeyBC);
                }
            }

            Finish();
        }

    }
}
