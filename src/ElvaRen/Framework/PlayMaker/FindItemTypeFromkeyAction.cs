/*
 * Maps an item type to a game object through an editor-filled table of key/value pairs. On entry
 * it scans the table in order, writes the first match's game object to storeResult and raises
 * FoundMatch. If nothing matches, or KeyToFind is not an ItemType, it clears storeResult and
 * raises NoMatch. Either way it finishes in the same frame.
 */
using System;
using ElvaRen.Framework;
using HutongGames.PlayMaker;


namespace ElvaRen.Framework.PlayMaker
{
    [ActionCategory("ElvaRen")]
    public class FindItemTypeFromkeyAction : FsmStateAction
    {
        public KeyValuePair[] LookupTable;
        [RequiredField]
        [ObjectType(typeof(ItemType))]
        public FsmObject KeyToFind;

        public FsmEvent FoundMatch;
        public FsmEvent NoMatch;

        [RequiredField]
        public FsmGameObject storeResult;

        public FindItemTypeFromkeyAction()
        {
        }

        public override void Reset()
        {
            LookupTable = null;
            storeResult = null;

            KeyToFind = null;
            FoundMatch = null;
            NoMatch = null;
        }

        public override void OnEnter()
        {
            var itemType = KeyToFind.Value as ItemType;
            if (itemType != null)
            {
                for (int i = 0; i < LookupTable.Length; i++)
	            {
                    var entry = LookupTable[i];
                    // Keys are compared by BrainCloudKey rather than by object identity, so two
                    // distinct ItemType assets sharing a key count as a match, and the earliest
                    // such entry wins.
                    if ((entry.Key.Value as ItemType).BrainCloudKey == itemType.BrainCloudKey)
                    {
                        storeResult.Value = entry.Value.Value;
                        Fsm.Event(FoundMatch);
                        Finish();
                        return;
                    }
	            }
            }
            storeResult.Value = null;
            Fsm.Event(NoMatch);
            this.Finish();
        }

        [Serializable]
        public class KeyValuePair
        {
            public FsmGameObject Value;
            [ObjectType(typeof(ItemType))]
            public FsmObject Key;
        }
    }
}
