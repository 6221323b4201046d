/*
 * Item with effects that is granted for watching an ad; it exposes a gold amount, a watch length
 * that defaults to 30 seconds, and a message shown afterwards.
 */
using UnityEngine;
using ElvaRen.Framework.Localization;

public class ItemTypeAdReward : ItemTypeWithEffects {
	[SerializeField] private int _goldReward;
	[SerializeField] private LocalizedString _messageAfterWatching;
	[SerializeField] private int _secondsToWatch = 30;

	public int GoldReward { get { return _goldReward; } }
	public int SecondsToWatch { get { return _secondsToWatch; } }
	public LocalizedString MessageAfterWatching { get { return _messageAfterWatching; } }
}
