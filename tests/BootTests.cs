/*
 * Checks that, before any test step runs, the GameTest setup leaves a loaded session with a save
 * game while the core is still booting.
 */
using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void CoreStartsTheSessionWithASaveGame()
	{
		Assert.True(SessionHandler.IsLoaded);
		Assert.NotNull(SessionHandler.Instance.SaveGame);
		Assert.Equal(Core.State.Booting, Core.GlobalState);
	}
}
