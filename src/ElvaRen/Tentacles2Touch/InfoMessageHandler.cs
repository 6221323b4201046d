/*
 * Reacts to login and pitstop-entry messages and keeps its state in the session's save game. On a
 * first-time login it records a hash of the current new-in-game text. On each pitstop entry with
 * known server time, it grants the daily login bonus at most once per local calendar day, tracks
 * the consecutive-day streak and refreshes server time before checking egg timers. Without server
 * time, it may instead offer a one-time rate-game prompt.
 */
using Assets.Code.Framework.Social;

using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using ElvaRen.Messages.Tentacles2Touch.IdentityMessages;
using ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using ElvaRen.Messages.Tentacles2Touch.SocialMessages;
using ElvaRen.Messages.Tentacles2Touch.UIMessages;
using ElvaRen.Tentacles2Touch;

using System;

using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
    public class InfoMessageHandler : MonoSingleton<InfoMessageHandler>
    {
        protected override void Awake()
        {
            base.Awake();

            MessageSystem.Register<EnterPitStop>(EnterPitstop, gameObject);
            MessageSystem.Register<IdentityInitDone>(LoginDone, gameObject);

            OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);
        }

        private void LoginDone(IdentityInitDone message)
        {
            if (message.FirstTimeLogin)
            {
                // A fresh account stores the hash of the text that is current now.
                SessionHandler.Instance.SaveGame.LastNewInGameTextHash = Hashing.GetHash(GlobalLocalizationsManager.Instance.Info.NewInGame.Text);
            }
        }

        private void EnterPitstop(EnterPitStop message)
        {
            GlobalLocalizationsManager info = GlobalLocalizationsManager.Instance;
            SaveGame save = SessionHandler.Instance.SaveGame;

            if (ServerTime.Instance.HasServerTime)
            {
                DateTime serverTime = ServerTime.Instance.LastServerTime;
                DateTime serverTimeLocal = serverTime.ToLocalTime();
                DateTime lastBonusServerTimeLocal = save.LastServerTimeWelcomeBonus.ToLocalTime();
                // Only local calendar dates are compared, not elapsed hours: a last bonus at 23:50
                // and a server time of 00:10 on the next day give span.Days == 1.
                TimeSpan span = serverTimeLocal.Date.Subtract(lastBonusServerTimeLocal.Date);
                // A span of 0 (same day) or a negative span (stored bonus later than now) grants
                // nothing.
                if (span.Days > 0)
                {
                    // Exactly one day extends the streak. A gap of two or more days restarts it at
                    // 1, which counts today.
                    if (span.Days == 1)
                    {
                        save.daysPlayedInARow++;
                    }
                    else if (span.Days > 1)
                    {
                        save.daysPlayedInARow = 1;
                    }

                    LocalizedString welcomeMessage = info.Info.WelcomeBackMessage;
                    // The raw server time is stored, and it is converted to local time again at
                    // the next comparison.
                    save.LastServerTimeWelcomeBonus = serverTime;
                    var days = save.daysPlayedInARow;
                    MessageSystem.Send(new ShowDailyLoginBonus(info.DailyLoginBonus, welcomeMessage, info.BasicOK, days));
                }
                // This refresh runs on every entry that has server time, whether or not a bonus
                // was given. Eggs are checked only when the refresh succeeds, and they use the
                // time it returned.
                ServerTime.Instance.UpdateServerTime(
                    (success, actualServerTime) =>
                    {
                        if (success)
                        {
                            foreach (ItemTypeEgg itemTypeEgg in ItemLibrary.Instance.Eggs)
                            {
                                EggsAndHammers.Instance.CheckEggTimerAndAward(itemTypeEgg, actualServerTime);
                            }
                        }
                    }
                );
            }
            else
            {
                // The flag is set before the dialog is sent, so the prompt appears at most once,
                // and only after the session's ripped eyes exceed the tweakable threshold.
                if (!save.HasGottenRateRequest && SessionHandler.GameSession.RippedEyes > TweakableData.Instance.EyesBeforeRateRequest)
                {
                    save.HasGottenRateRequest = true;
                    MessageSystem.Send(new ShowChoiceDialouge(info.Info.RateGameMessage, info.Info.RateButton, info.BasicClose, RateGame));
                }
            }
        }

        private void ConnectXbox()
        {
            MessageSystem.Send(new Connect(SocialAccount.XBoxLive));
        }

        private void LikeGame()
        {
            Application.OpenURL("http://www.facebook.com/examplestudiogames");
        }

        private void RateGame()
        {
            RateAppHelper.RateApp("YOUR_APP_STORE_ID");
        }
    }
}
