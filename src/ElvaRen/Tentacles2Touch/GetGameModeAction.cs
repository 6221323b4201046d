/*
 * Copies SessionHandler's current game mode into an enum variable and branches on it. Campaign
 * raises CampaingEvent, and any mode other than Campaign raises EndlessEvent.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;


namespace ElvaRen.Tentacles2Touch
{
    [ActionCategory("ElvaRen")]
    public class GetGameModeAction : FsmStateAction
    {
        [ObjectType(typeof(GameMode))]
        [UIHint(UIHint.Variable)]
        public FsmEnum outGameMode;
        public FsmEvent CampaingEvent;
        public FsmEvent EndlessEvent;

        public GetGameModeAction()
        {
        }

        public override void Reset()
        {
            outGameMode = null;
            CampaingEvent = null;
            EndlessEvent = null;
        }

        public override void OnEnter()
        {
            outGameMode.Value = SessionHandler.Instance.GameMode;
            if (SessionHandler.Instance.GameMode == GameMode.Campaign)
            {
                Fsm.Event(CampaingEvent);
            }
            else
            {
                Fsm.Event(EndlessEvent);
            }
            this.Finish();
        }
    }
}
