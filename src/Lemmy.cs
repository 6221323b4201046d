using UnityEngine;

/// <summary>
/// The player character, in the level scene; Instance is null until one is there.
/// </summary>
public class Lemmy : MonoBehaviour
{
	public static Lemmy Instance { get; private set; }

	public HealthLogic healthLogic = new HealthLogic();

	private void Awake()
	{
		Instance = this;
	}
}
