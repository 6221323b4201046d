/*
 * Reads the default effect value of an item's first effect, as a string, into storeEffect. An
 * empty string is stored instead when item is not an ItemTypeWithEffects, has no effects, or its
 * first effect is null. Effects after the first are never read.
 */
using HutongGames.PlayMaker;
using Tentacles2Shared;
using Tentacles2Shared.PlayMaker.Actions;


namespace ElvaRen.Tentacles2Touch
{
    [ActionCategory("ElvaRen")]
    public class GetItemEffect : FsmStateAction
    {
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [ObjectType(typeof(ItemTypeWithEffects))]
        public FsmObject item;

        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmString storeEffect;

        public GetItemEffect()
        {
        }

        public override void OnEnter()
        {
            var itemType = this.item.Value as ItemTypeWithEffects;
            if (itemType != null && itemType.ItemEffects.Length > 0 && itemType.ItemEffects[0] != null)
            {
                storeEffect.Value = itemType.ItemEffects[0].GetDefaultEffectValue();
            }
            else
            {
                storeEffect.Value = string.Empty;
            }

            Finish();
        }

    }
}
