/// <summary>
/// A hash of a text that stays the same between runs (32-bit FNV-1a), to store in the save game.
/// </summary>
public static class Hashing
{
	public static int GetHash(string text)
	{
		uint hash = 2166136261;
		foreach (char c in text)
		{
			hash = (hash ^ c) * 16777619;
		}
		return (int)hash;
	}
}
