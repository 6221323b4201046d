using System.Linq;
using ElvaRen.Framework.Localization;
using UnityEngine;

/// <summary>
/// A tier ("sleep cycle") of the campaign, loaded from Resources/Tiers. The current tier follows
/// the save's ActiveTier, or is the endless tier in endless mode; it can be frozen while the pit
/// stop still shows the tier just finished.
/// </summary>
public class SprintTier : ScriptableObject
{
	private static SprintTier shownTier;

	public int TierIndex;
	public int TierNumber;
	[SerializeField] private LocalizedString _name;
	public int EyesRequiredToGetToThisTier;
	public int RequiredEyesToComplete;
	[SerializeField] private int _startEyes;

	public string Name { get { return _name.Text; } }
	public string TierNameAndNumber { get { return Name + " " + TierNumber; } }

	private static SprintTier[] Tiers
	{
		get { return Resources.LoadAll<SprintTier>("Tiers").OrderBy(t => t.TierIndex).ToArray(); }
	}

	public static SprintTier CurrentTier
	{
		get
		{
			if (shownTier != null) return shownTier;
			if (SessionHandler.Instance.GameMode == GameMode.EndlessRunner) return TweakableData.Instance.EndlessTier;
			return GetTierFromIndex(SessionHandler.Instance.SaveGame.ActiveTier);
		}
	}

	public static SprintTier HighestTierReached
	{
		get { return GetTierFromIndex(SessionHandler.Instance.SaveGame.HighestTierReached); }
	}

	/// <summary>
	/// The campaign tier at that index; an index out of range gives the first or last tier.
	/// </summary>
	public static SprintTier GetTierFromIndex(int index)
	{
		SprintTier[] tiers = Tiers;
		return tiers[Mathf.Clamp(index, 0, tiers.Length - 1)];
	}

	/// <summary>
	/// The highest tier whose required eyes the score reaches.
	/// </summary>
	public static SprintTier GetTierFromScore(long score)
	{
		SprintTier[] tiers = Tiers;
		return tiers.LastOrDefault(t => t.EyesRequiredToGetToThisTier <= score) ?? tiers[0];
	}

	public static void FreezeShownTier()
	{
		shownTier = CurrentTier;
	}

	public static void ReleaseShownTier()
	{
		shownTier = null;
	}

	/// <summary>
	/// The tier after this one, or null after the last.
	/// </summary>
	public SprintTier NextTier()
	{
		return Tiers.FirstOrDefault(t => t.TierIndex == TierIndex + 1);
	}

	public int GetStartEyes()
	{
		return _startEyes;
	}
}
