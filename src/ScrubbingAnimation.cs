using UnityEngine;

/// <summary>
/// An animation shown at a set point, from 0 (start) to 1 (end).
/// </summary>
public class ScrubbingAnimation : MonoBehaviour
{
	public float Fraction { get; private set; }

	public void SetFraction(float fraction)
	{
		Fraction = Mathf.Clamp(fraction, 0f, 1f);
	}
}
