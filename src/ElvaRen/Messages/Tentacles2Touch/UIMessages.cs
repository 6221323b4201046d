/*
 * Requests to the UI: changing the shopkeeper's state, forfeiting a revive, a choice dialog with
 * accept and decline buttons, and the daily login and egg-hatch bonus popups. Their texts travel
 * as LocalizedString, whose Text falls back to the key itself when the game's strings have no
 * entry for it.
 */
using System;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;

namespace ElvaRen.Messages.Tentacles2Touch.UIMessages
{
    public struct ChangeShopKeeperState : Message
    {
        public readonly string State;

        public ChangeShopKeeperState(string state)
        {
            State = state;
        }
    }

    public struct ForfeitRevive : Message
    {
    }

    public struct ShowChoiceDialouge : Message
    {
        public readonly LocalizedString Message;
        public readonly LocalizedString AcceptText;
        public readonly LocalizedString DeclineText;
        /// <summary>
        /// The only callback; the message carries no action for declining.
        /// </summary>
        public readonly Action OnAccept;

        public ShowChoiceDialouge(LocalizedString message, LocalizedString acceptText, LocalizedString declineText, Action onAccept)
        {
            Message = message;
            AcceptText = acceptText;
            DeclineText = declineText;
            OnAccept = onAccept;
        }
    }

    public struct ShowDailyLoginBonus : Message
    {
        public readonly LocalizedString Title;
        public readonly LocalizedString Message;
        public readonly LocalizedString ButtonText;
        public readonly int DaysInARow;

        public ShowDailyLoginBonus(LocalizedString title, LocalizedString message, LocalizedString buttonText, int daysInARow)
        {
            Title = title;
            Message = message;
            ButtonText = buttonText;
            DaysInARow = daysInARow;
        }
    }

    public struct ShowEggHatchHammerBonus : Message
    {
        public readonly LocalizedString Title;
        public readonly LocalizedString Message;
        public readonly LocalizedString ButtonText;
        /// <summary>
        /// The egg and hammer item types the bonus shows, passed as objects rather than as keys,
        /// unlike AwardEgg and AwardHammer.
        /// </summary>
        public readonly ItemTypeEgg Egg;
        public readonly ItemTypeHammer Hammer;

        public ShowEggHatchHammerBonus(LocalizedString title, LocalizedString message, LocalizedString buttonText, ItemTypeEgg egg, ItemTypeHammer hammer)
        {
            Title = title;
            Message = message;
            ButtonText = buttonText;
            Egg = egg;
            Hammer = hammer;
        }
    }
}
