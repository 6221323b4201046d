/*
 * Binds a toggle to the save game's notifications flag. The flag is read on enable and written
 * back whenever the toggle changes.
 */
using ElvaRen.Framework;
using UnityEngine;

[RequireComponent(typeof(UIToggle))]
public class NotificationsToggle : MonoBehaviour
{
	public UIToggle checkbox;

	private void Start()
	{
		EventDelegate.Add(checkbox.onChange, OnStateChange);
	}

	private void OnEnable()
	{
		checkbox.value = SessionHandler.Instance.SaveGame.ToasNotificationsEnabled;
	}

	private void OnStateChange()
	{
		SessionHandler.Instance.SaveGame.ToasNotificationsEnabled = UIToggle.current.value;
	}
}
