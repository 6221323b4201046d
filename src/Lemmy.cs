using ElvaRen.Framework;

/// <summary>
/// The player character.
/// </summary>
public class Lemmy : MonoSingleton<Lemmy>
{
	public HealthLogic healthLogic = new HealthLogic();
}
