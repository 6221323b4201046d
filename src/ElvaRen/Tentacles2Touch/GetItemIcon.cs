/*
 * Stores an item's atlas icon in storeIcon, or null when item does not hold an ItemType, so an
 * icon from an earlier item is not kept. The action finishes in the same frame.
 */
using HutongGames.PlayMaker;
using Tentacles2Shared;
using Tentacles2Shared.PlayMaker.Actions;


namespace ElvaRen.Tentacles2Touch
{
    [ActionCategory("ElvaRen")]
    public class GetItemIcon : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        [RequiredField]
        [ObjectType(typeof(ItemType))]
        public FsmObject item;

        [ObjectType(typeof(AtlasIcon))]
        [UIHint(UIHint.Variable)]
        [RequiredField]
        public FsmObject storeIcon;     

        public GetItemIcon()
        {
        }

        public override void OnEnter()
        {
            var itemType = this.item.Value as ItemType;
            if (itemType != null)
            {
                storeIcon.Value = itemType.icon;
            }
            else
            {
                storeIcon.Value = null;
            }

            Finish();
        }

    }
}
