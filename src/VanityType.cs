/// <summary>
/// The slots of gear the player character wears.
/// </summary>
public enum VanityType
{
	Body,
	Eye,
	Tentacle,
	Trail
}
