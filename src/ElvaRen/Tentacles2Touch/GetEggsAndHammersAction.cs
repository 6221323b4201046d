/*
 * Fills arrays of FSM object variables with the eggs and hammers from ItemLibrary in enumeration
 * order, slot i taking the i-th item. It also picks one egg and one hammer at position
 * SingleIndex. When an array is empty, the single item is fetched directly with ElementAt instead.
 */
using System.Linq;
using HutongGames.PlayMaker;
using ElvaRen.Framework;
using ElvaRen.Framework.PlayMaker;

namespace ElvaRen.Tentacles2Touch
{
    public class GetEggsAndHammersAction : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        public FsmObject[] Eggs;
        [UIHint(UIHint.Variable)]
        public FsmObject[] Hammers;

        [UIHint(UIHint.Variable)]
        public FsmObject SingleHammer;
        [UIHint(UIHint.Variable)]
        public FsmObject SingleEgg;
        public FsmInt SingleIndex;

        public GetEggsAndHammersAction()
        {
        }

        public override void Reset()
        {
            Eggs = null;
            Hammers = null;

            SingleHammer = null;
            SingleEgg = null;
            SingleIndex = null;
        }

        public override void OnEnter()
        {
            if (Eggs.Length > 0)
            {
                var eggEnum = ItemLibrary.Instance.Eggs.GetEnumerator();
                for (int i = 0; i < Eggs.Length; i++)
                {
                    eggEnum.MoveNext();
                    Eggs[i].Value = eggEnum.Current;
                    // SingleEgg is set only when SingleIndex falls inside the array. For example,
                    // with 3 slots and SingleIndex 5, SingleEgg keeps its previous value.
                    if (i == this.SingleIndex.Value)
                    {
                        SingleEgg.Value = eggEnum.Current;
                    }
               }
            }
            else
            {
                // With no egg slots, ElementAt walks the library's eggs to position SingleIndex,
                // so SingleIndex 2 gives the third egg.
                SingleEgg.Value = ItemLibrary.Instance.Eggs.ElementAt(SingleIndex.Value);
            }

            if (Hammers.Length > 0)
            {
                var hammerEnum = ItemLibrary.Instance.Hammers.GetEnumerator();
                for (int i = 0; i < Hammers.Length; i++)
                {
                    hammerEnum.MoveNext();
                    Hammers[i].Value = hammerEnum.Current;
                    if (i == this.SingleIndex.Value)
                    {
                        SingleHammer.Value = hammerEnum.Current;
                    }
                }
            }
            else
            {
                SingleHammer.Value = ItemLibrary.Instance.Hammers.ElementAt(SingleIndex.Value);
            }
            Finish();
        }

    }
}
