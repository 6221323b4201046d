/*
 * Adds a "GamePause" stop-time entry while this component is enabled and removes it when disabled.
 */
using UnityEngine;

public class PauseGame : MonoBehaviour
{
	private void OnEnable()
	{
		Pause();
	}

	private void OnDisable()
	{
		UnPause();
	}

	private void Pause()
	{
		TimeUtils.AddStopTime("GamePause");
	}

	private void UnPause()
	{
		TimeUtils.RemoveStopTime("GamePause");
	}
}
