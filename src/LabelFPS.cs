/*
 * Shows the frame rate, truncated to a whole number, in the attached label.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class LabelFPS : MonoBehaviour
{
	private UILabel label;

	/// <summary>
	/// -1 cannot match a frame rate, so the first LateUpdate always writes.
	/// </summary>
	private int lastCount = -1;

	private void Start()
	{
		label = base.GetComponent<UILabel>();
	}

	private void LateUpdate()
	{
		int fps = (int)TimeUtils.fps;
		// Text is rewritten only when the whole number changes.
		if (fps != lastCount)
		{
			label.text = fps.ToString();
			lastCount = fps;
		}
	}
}
