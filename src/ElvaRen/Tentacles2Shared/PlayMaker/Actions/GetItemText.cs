using HutongGames.PlayMaker;
using Tentacles2Shared;
using Tentacles2Shared.PlayMaker.Actions;


namespace ElvaRen.Tentacles2Shared.PlayMaker.Actions
{
    [ActionCategory("ElvaRen")]
    public class GetItemText : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        [RequiredField]
        public FsmObject item;

        [UIHint(UIHint.Variable)]
        public FsmString storeName;
        [UIHint(UIHint.Variable)]
        public FsmString storeDescription;
        [UIHint(UIHint.Variable)]
        public FsmString storeShortDescription;

        /// <summary>
        /// Fills an item's name and descriptions into whichever outputs are in use.
        /// </summary>
        public GetItemText()
        {
        }

        public override void Reset()
        {
            item = null;
            storeName = null;
            storeDescription = null;
            storeShortDescription = null;
        }

        public override void OnEnter()
        {
            var itemType = this.item.Value as ItemType;
            if (itemType != null)
            {
                // Only outputs whose current value is not null are written, so an output holding
                // null stays unfilled.
                if (storeName.Value != null)
                {
                    storeName.Value = itemType.Name;
                }

                if (storeDescription.Value != null)
                {
                    storeDescription.Value = itemType.Description;
                }

                if (storeShortDescription.Value != null)
                {
                    storeShortDescription.Value = itemType.ShortDescription;
                }
            }


            Finish();
        }

    }
}
