/*
 * Fills FSM variables from ChallengeHandler's current global challenge: its name, description,
 * coin reward, progress text, icon and completion flag. It then raises Completed or NotCompleted
 * based on that flag. When there is no current challenge, no variable is written and no event is
 * raised from here.
 */
using System;
using HutongGames.PlayMaker;
using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch
{
    [ActionCategory("ElvaRen")]
    public class GetChallengeInfoAction : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        public FsmString Name;

        [UIHint(UIHint.Variable)]
        public FsmString Description;

        [UIHint(UIHint.Variable)]
        public FsmString Reward;

        [UIHint(UIHint.Variable)]
        public FsmString Progress;

        [UIHint(UIHint.Variable)]
        [ObjectType(typeof(AtlasIcon))]
        public FsmObject Icon;

        [UIHint(UIHint.Variable)]
        public FsmBool IsComplete;

        public FsmEvent Completed;
        public FsmEvent NotCompleted;

        public GetChallengeInfoAction()
        {
        }

        public override void Reset()
        {
            Name = null;
            Reward = null;
            Progress = null;
            Icon = null;
            IsComplete = null;
            Completed = null;
            NotCompleted = null;
        }

        public override void OnEnter()
        {
           
            var challenge = ChallengeHandler.CurrentGlobalChallenge;
            if (challenge != null)
            {
                Name.Value = challenge.challengeName.Text;
                Description.Value = challenge.GetDescriptionString();
                // The reward is shown as the coin count with a leading plus sign, so a reward of
                // 25 coins becomes "+25".
                Reward.Value = "+"+challenge.reward.coins.ToString();
                Progress.Value = challenge.GetProgressString();
                Icon.Value = challenge.icon;
                IsComplete.Value = challenge.IsCompleted;

                // The event is chosen from the same IsCompleted value that was just written to
                // IsComplete.
                if (challenge.IsCompleted)
                {
                    this.Fsm.Event(Completed);
                }
                else
                {
                    this.Fsm.Event(NotCompleted);
                }
            }

            Finish();
        }
    }
}
