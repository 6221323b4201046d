/*
 * Each LateUpdate shows the current level section's name and difficulty against the current
 * sprint's gameplay start duration plus total duration. It shows a notice instead when no section
 * is set.
 */
using ElvaRen.LevelSections;
using ElvaRen.Tentacles2Touch;
using System.Text;
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class LabelSectionInfo : MonoBehaviour
{
	private UILabel label;

	private string lastSection;

	private float lastDifficulty;

	private StringBuilder stringBuilder = new StringBuilder();

	private void Start()
	{
		label = base.GetComponent<UILabel>();
	}

	private void LateUpdate()
	{
		if (LevelSection.CurrentSection == null)
		{
			label.text = "Current section not set";
		}
		else
		{
			string name = LevelSection.CurrentSection.name;
			lastSection = name;
			lastDifficulty = LevelSection.CurrentSection.difficulty;
			// One StringBuilder is reset by setting Length to 0 and reused every frame. It
			// produces text such as "Sec: <name> diff: 2/90".
			stringBuilder.Length = 0;
			stringBuilder.Append("Sec: ");
			stringBuilder.Append(lastSection);
			stringBuilder.Append(" diff: ");
			stringBuilder.Append(lastDifficulty.ToString());
			stringBuilder.Append("/");
			stringBuilder.Append((GameFlow.currentSprint.GameplayStartDuration + GameFlow.currentSprint.totalDuration).ToString());
			label.text = stringBuilder.ToString();
		}
	}
}
