using UnityEngine;

/// <summary>
/// Draws attention to a UI element for a while, then removes itself.
/// </summary>
public class HighlightUIElement : MonoBehaviour
{
	public float TimeLeft { get; private set; }

	public static void StartHighlight(GameObject element, float duration)
	{
		HighlightUIElement highlight = element.GetComponent<HighlightUIElement>() ?? element.AddComponent<HighlightUIElement>();
		highlight.TimeLeft = duration;
	}

	private void Update()
	{
		TimeLeft -= TimeUtils.deltaTimeIgnoreTimescale;
		if (TimeLeft <= 0f) Destroy(this);
	}
}
