/*
 * Sends a ForfeitRevive message through MessageSystem as soon as the state is entered, then
 * finishes at once; it has no inputs, outputs or events.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch.UIMessages;

namespace ElvaRen.Framework.PlayMaker
{
    [ActionCategory("ElvaRen")]
    public class ForfeitReviveMessageAction : FsmStateAction
    {
        public ForfeitReviveMessageAction()
        {
        }

        public override void Reset() 
        {
        }


        public override void OnEnter() 
        {
            MessageSystem.Send<ForfeitRevive>(new ForfeitRevive());
            Finish();
        }
    }
}
