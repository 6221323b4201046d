/*
 * Copies an item's name, description and short description into FSM string variables. The action
 * finishes in the same frame whether or not anything was written.
 */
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
            // The as-cast yields null both for an empty variable and for an object that is not an
            // ItemType. Both cases skip straight to Finish and leave every output unchanged.
            var itemType = this.item.Value as ItemType;
            if (itemType != null)
            {
                // Only outputs that are set are written, whatever value they hold now.
                if (storeName != null)
                {
                    storeName.Value = itemType.Name;
                }

                if (storeDescription != null)
                {
                    storeDescription.Value = itemType.Description;
                }

                if (storeShortDescription != null)
                {
                    storeShortDescription.Value = itemType.ShortDescription;
                }
            }


            Finish();
        }

    }
}
