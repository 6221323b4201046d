/*
 * Writes the build version name into the attached label once.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class LabelBuildVersion : MonoBehaviour
{
	private void Start()
	{
		base.GetComponent<UILabel>().text = BuildVersionInfo.GetName();
	}
}
