using ElvaRen.Framework.Localization;
using UnityEngine;

/// <summary>
/// What owning an item does for the player. Description is the effect's text with {Value} filled
/// in by its default value.
/// </summary>
public abstract class ItemEffect : ScriptableObject
{
	[SerializeField] private LocalizedString _description;
	[SerializeField] private bool _restricted;

	public string Description
	{
		get { return _description.Text.Replace("{Value}", GetDefaultEffectValue()); }
	}

	/// <summary>
	/// A restricted effect keeps its item out of the shop.
	/// </summary>
	public bool IsRestricted()
	{
		return _restricted;
	}

	public abstract string GetDefaultEffectValue();
}
