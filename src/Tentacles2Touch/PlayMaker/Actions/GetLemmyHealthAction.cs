/*
 * Reads the health of Lemmy.Instance into storeHealth once on entry and, when everyFrame is true,
 * again on every update. While Lemmy.Instance is null, no value is written. In a one-shot run the
 * action still finishes. In every-frame mode it keeps polling until an instance appears.
 */
using HutongGames.PlayMaker;
using Tentacles2Touch;


namespace Tentacles2Touch.PlayMaker.Actions
{
    [ActionCategory("GameGUI")]
    public class GetLemmyHealthAction : FsmStateAction
    {
        [RequiredField]
        public FsmFloat storeHealth;
        public FsmBool everyFrame;

        public GetLemmyHealthAction()
        {
        }

        public override void OnUpdate()
        {
            if (Lemmy.Instance == null)
            {
                return;
            }

            storeHealth.Value = Lemmy.Instance.healthLogic.Health;
            
        }

        public override void OnEnter()
        {
            if (Lemmy.Instance == null)
            {
                if (!everyFrame.Value)
                {
                    this.Finish();
                }

                return;
            }

            storeHealth.Value = Lemmy.Instance.healthLogic.Health;

            if (!everyFrame.Value)
            {
                this.Finish();
            }
        }

    }
}
