using System;
using ElvaRen.Framework.Localization;
using UnityEngine;

/// <summary>
/// A challenge that pays coins once its progress reaches the target; loaded from
/// Resources/Challenges.
/// </summary>
public class Challenge : ScriptableObject
{
	public LocalizedString challengeName;
	[SerializeField] private LocalizedString _description;
	public AtlasIcon icon;
	public CoinReward reward;
	public int target = 1;

	[NonSerialized] public int progress;

	public bool IsCompleted
	{
		get { return progress >= target; }
	}

	public string GetDescriptionString()
	{
		return _description.Text.Replace("{Target}", target.ToString());
	}

	public string GetProgressString()
	{
		return Math.Min(progress, target) + "/" + target;
	}
}
