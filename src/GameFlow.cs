/// <summary>
/// The state of the level flow that the UI reads.
/// </summary>
public static class GameFlow
{
	public static int PitstopExitCounter;
	public static Sprint currentSprint = new Sprint();
}
