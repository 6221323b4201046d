/*
 * When the panel finishes opening, sends its hint as an in-pitstop message with priority 0 for the
 * speech bubble queue.
 */
using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch;
using UnityEngine;

public class OpenPanelHints : MonoBehaviour
{
	public AnimatedPanel panel;

	public ShopkeeperMessage hint;

	private void Awake()
	{
		panel.OpenEndEvent += Panel_OpenEndEvent;
	}

	private void Panel_OpenEndEvent()
	{
		MessageSystem.Send<InPitstopInfo.InPitstopMessage>(new InPitstopInfo.InPitstopMessage(hint));
	}
}
