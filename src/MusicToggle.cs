/*
 * Keeps a toggle in sync with the music setting. It reads MusicOn on enable, follows
 * MusicVolumeChanged messages and writes the user's change back to MusicOn.
 */
using ElvaRen.Framework;
using ElvaRen.Messages.Fabric.VolumeMessages;
using UnityEngine;

[RequireComponent(typeof(UIToggle))]
public class MusicToggle : MonoBehaviour
{
	public UIToggle checkbox;

	private void Start()
	{
		MessageSystem.Register<MusicVolumeChanged>(VolumeChanged);
		EventDelegate.Add(checkbox.onChange, OnStateChange);
	}

	private void VolumeChanged(MusicVolumeChanged message)
	{
		// Any volume above zero counts as music on.
		checkbox.value = (message.NewVolume > 0f);
	}

	private void OnEnable()
	{
		checkbox.value = FabricAudioManager.MusicOn;
	}

	private void OnStateChange()
	{
		FabricAudioManager.MusicOn = UIToggle.current.value;
	}
}
