/*
 * A singleton asset holding the localized strings the code shows, created through its nested
 * resource creator. The strings are grouped into serializable containers for store waits, info
 * prompts and reward texts.
 */
using System;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using UnityEngine;

/// <summary>
/// The strings the game's code shows, loaded from Resources/GlobalLocalizationsManager.
/// </summary>
public class GlobalLocalizationsManager : MonoRSCSingleton<GlobalLocalizationsManager, GlobalLocalizationsManager.Creator>
{
	public class Creator : ResourceCreator<GlobalLocalizationsManager> { }

	[Serializable]
	public class IAPStrings
	{
		public LocalizedString WaitingForStore;
	}

	[Serializable]
	public class InfoStrings
	{
		public LocalizedString NewInGame;
		public LocalizedString RateGameMessage;
		public LocalizedString RateButton;
		public LocalizedString WelcomeBackMessage;
	}

	[Serializable]
	public class ItemStringsContainer
	{
		public LocalizedString CoinsReplacementName;
		public LocalizedString CoinsReplacementShortDescription;
		public LocalizedString CoinsReplacementLongDescription;
	}

	[Serializable]
	public class RewardStrings
	{
		/// <summary>
		/// Starts as an empty array rather than null, so its length is zero when no sets are given.
		/// </summary>
		public ItemStringsContainer[] StringSets = new ItemStringsContainer[0];

		public ItemStringsContainer GetRandomRewardStringSet()
		{
			// Picks uniformly among the sets: Random.Range with int bounds excludes the upper one,
			// so with 3 sets it returns index 0, 1 or 2. With no sets, index 0 is out of range.
			return StringSets[UnityEngine.Random.Range(0, StringSets.Length)];
		}
	}

	public LocalizedString BasicOK;
	public LocalizedString BasicClose;
	public LocalizedString DailyLoginBonus;
	public LocalizedString EggHatchHammerBonus;
	public LocalizedString EggHatchHammerBonusText;
	public LocalizedString EggHatchHammerNotification;
	public IAPStrings IAPS;
	public InfoStrings Info;
	public RewardStrings Rewards;
}
