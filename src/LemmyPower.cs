/// <summary>
/// Powers the player character can have: bomb, shield and auto claw.
/// </summary>
public enum LemmyPower
{
	PowerBomb,
	PowerShield,
	AutoClaw
}
