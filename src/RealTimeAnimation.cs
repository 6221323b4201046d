using UnityEngine;

/// <summary>
/// Plays UI animation clips in real time, so they run while the game is paused.
/// </summary>
public class RealTimeAnimation : MonoBehaviour
{
	public AnimationClip CurrentClip { get; private set; }

	public void PlayClip(AnimationClip clip)
	{
		CurrentClip = clip;
	}
}
