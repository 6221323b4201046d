using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using ElvaRen.Messages.Tentacles2Touch.SprintFlow;

/// <summary>
/// Counts the pit stops of the campaign run and keeps the count in the save game.
/// </summary>
public class CampaignFlow : MonoSingleton<CampaignFlow>
{
	protected override void Awake()
	{
		base.Awake();
		GameFlow.PitstopExitCounter = MonoSingleton<SessionHandler>.Instance.SaveGame.CurrentPistops;
		MessageSystem.Register<ExitPitStop>(message => GameFlow.PitstopExitCounter++, gameObject);
		MessageSystem.Register<ResetSprintFlow>(message => GameFlow.PitstopExitCounter = 0, gameObject);
		MessageSystem.Register<BeforeSave>(OnBeforeSave, gameObject);
	}

	public void OnBeforeSave(BeforeSave message)
	{
		MonoSingleton<SessionHandler>.Instance.SaveGame.CurrentPistops = GameFlow.PitstopExitCounter;
	}
}
