/*
 * Shows ItemType's price as an invariant-culture string. It refreshes on enable, on OnPanelUpdate
 * and optionally every frame.
 */
using System.Globalization;
using UnityEngine;

public class ItemTypePriceToLabel : MonoBehaviour
{
	public UILabel label;

	public bool updateEveryFrame;

	public ItemType ItemType;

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
		label.text = ItemType.Price.ToString(CultureInfo.InvariantCulture);
	}

	private void Update()
	{
		if (updateEveryFrame)
		{
			SetLabel();
		}
	}
}
