using ElvaRen.Tentacles2Touch;
using UnityEngine;

/// <summary>
/// A power's button on the HUD, with the ammo the vault holds for it.
/// </summary>
public class PowerHUDButton : MonoBehaviour
{
	public ItemTypePowerResource power;
	public UILabel ammoLabel;

	/// <summary>
	/// Shown, unlocked and with ammo.
	/// </summary>
	public bool IsReady
	{
		get { return gameObject.activeSelf && power.IsUnlocked() && IdentityHandler.Vault.Count(power.BrainCloudKey) > 0; }
	}

	public void ReInit()
	{
		transform.localScale = Vector3.one;
		UpdateHUDData();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void SwipePosition(float scale)
	{
		transform.localScale = Vector3.one * scale;
	}

	public void UpdateHUDData()
	{
		ammoLabel.text = IdentityHandler.Vault.Count(power.BrainCloudKey).ToString();
	}
}
