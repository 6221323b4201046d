/*
 * Formats the VIP multiplier of a gold item's first effect, read as a ScoreEffect, as a
 * whole-number percentage string in storeVIPEffect.
 */
using HutongGames.PlayMaker;
using Tentacles2Shared;
using Tentacles2Shared.PlayMaker.Actions;


namespace Tentacles2Shared.PlayMaker.Actions
{
    [ActionCategory("ElvaRen")]
    public class GetGoldItemVIPEffect : FsmStateAction
    {
        [RequiredField]
        [ObjectType(typeof(ItemType))]
        public FsmObject ItemType;
        [UIHint(UIHint.Variable)]
        public FsmString storeVIPEffect;   

        public GetGoldItemVIPEffect()
        {
        }

        public override void OnEnter()
        {
            var itemType = this.ItemType.Value as ItemTypeGold;
            if (itemType != null && itemType.ItemEffects.Length > 0)
            {
                var score = itemType.ItemEffects[0] as ScoreEffect;
                // The multiplier is scaled by 100 and formatted with "##0", which rounds to a
                // whole number with at least one digit. For example, 1.5 becomes "150" and 0.004
                // becomes "0".
                storeVIPEffect.Value = (score.VIPMultiplier * 100f).ToString("##0");
            }
            else
            {
                // An item that is not an ItemTypeGold, or a gold item with no effects, yields an
                // empty string.
                storeVIPEffect.Value = string.Empty;
            }

            Finish();
        }

    }
}
