/// <summary>
/// Two modes of play: the campaign and the endless runner.
/// </summary>
public enum GameMode
{
	Campaign,
	EndlessRunner
}
