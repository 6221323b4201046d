using System;

/// <summary>
/// The player character's health; dead at zero.
/// </summary>
[Serializable]
public class HealthLogic
{
	public float Health = 1f;

	public bool isDead
	{
		get { return Health <= 0f; }
	}
}
