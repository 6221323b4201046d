using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using ElvaRen.Messages.Tentacles2Touch.SprintFlow;
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The bootstrap component the first scene holds: starts Facebook and the session, then the
/// singletons that live as long as the game, and keeps the global game state.
/// </summary>
public class Core : MonoBehaviour
{
	public enum State
	{
		Booting,
		InGameplay,
		InPitstop
	}

	public static class ConfigurationOverride
	{
		/// <summary>
		/// Kiosk (shop demo) builds report everything unlocked; off in this build.
		/// </summary>
		public static bool KioskMode;
	}

	public static State GlobalState { get; private set; }

	private void Awake()
	{
		GlobalState = State.Booting;
		OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);
		MessageSystem.Register<EnterPitStop>(message => GlobalState = State.InPitstop, gameObject);
		MessageSystem.Register<ExitPitStop>(message => GlobalState = State.InGameplay, gameObject);
	}

	private void Start()
	{
		StartCoroutine(FacebookHelper.CreateAsync(null));
		StartCoroutine(SessionHandler.CreateAsync(OnSessionCreated));
	}

	private void OnSessionCreated()
	{
		Component[] permanent =
		{
			MonoSingleton<FacebookHelper>.Instance,
			MonoSingleton<GooglePlayHelper>.Instance,
			MonoSingleton<BrainCloudHelper>.Instance,
			MonoSingleton<ServerTime>.Instance,
			MonoSingleton<IdentityHandler>.Instance,
			MonoSingleton<CampaignFlow>.Instance,
			MonoSingleton<PitStopFlow>.Instance,
			MonoSingleton<StoreHandler>.Instance,
			MonoSingleton<AdHandler>.Instance,
			MonoSingleton<FyberHandler>.Instance,
			MonoSingleton<T2Telemetry>.Instance,
			MonoRSCSingleton<ItemEffectManager, ItemEffectManager.Creator>.Instance,
			MonoRSCSingleton<ScoreMultiplierHandler, ScoreMultiplierHandler.Creator>.Instance
		};
		foreach (Component singleton in permanent)
		{
			OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(singleton.gameObject);
		}
		EggsAndHammers.Create();
		InfoMessageHandler.Create();
		MessageSystem.Register<BeforeSave>(ChallengeHandler.ConsolidateSavegame, gameObject);

		// Logs in once the server's time is known (or known to be out of reach).
		MonoSingleton<ServerTime>.Instance.UpdateServerTime((success, time) => MonoSingleton<IdentityHandler>.Instance.AttemptAuthenticate(false));
	}

	/// <summary>
	/// Loads the level afresh and starts its sprint flow at the given tier.
	/// </summary>
	public static void RestartLevel(SprintTier tier)
	{
		GlobalState = State.InGameplay;
		SceneManager.LoadScene("Level");
		MessageSystem.Send(new ResetSprintFlow(tier));
	}
}
