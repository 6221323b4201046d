/*
 * Shows the local identity's name, refreshed on enable and on OnPanelUpdate.
 */
using ElvaRen.Framework;
using UnityEngine;

public class NameToLabel : MonoBehaviour
{
	public UILabel label;

	private void OnEnable()
	{
		SetLabel();
	}

	private void OnPanelUpdate()
	{
		SetLabel();
	}

	private void SetLabel()
	{
		label.text = IdentityHandler.Instance.Me.Name;
	}
}
