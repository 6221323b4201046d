/*
 * Shows how many of ItemType the identity's vault holds. It refreshes on enable, on VaultChanged,
 * on OnPanelUpdate and, when updateEveryFrame is set, every frame.
 */
using ElvaRen.Framework;
using static ElvaRen.Messages.CommerceMessages;
using System;
using System.Globalization;
using UnityEngine;

public class ItemTypeCountToLabel : MonoBehaviour
{
	public UILabel label;

	public bool updateEveryFrame;

	public ItemType ItemType;

	private void Start()
	{
		MessageSystem.Register<VaultChanged>(VaultChanged, gameObject);
	}

	private void VaultChanged(VaultChanged message)
	{
		SetLabel();
	}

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
		label.text = IdentityHandler.Vault.Count(ItemType.Key).ToString(CultureInfo.InvariantCulture);
	}

	private void Update()
	{
		if (updateEveryFrame)
		{
			SetLabel();
		}
	}
}
