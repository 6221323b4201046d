/*
 * Listens for three message types (BeginLayer, EndLayer and SprintEnded) and sends each on to the
 * event manager as a named event, with the message as its payload. Before each event it sets a
 * default payload built from the session's save and state: the profile id, the active tier and the
 * game mode.
 */
using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch.Analytics;
using ElvaRen.Messages.Tentacles2Touch.SprintFlow;
using ElvaRen.Tentacles2Touch;

/// <summary>
/// Turns the game's analytics messages into analytics events, each with who and where the player
/// is.
/// </summary>
public class T2Telemetry : MonoSingleton<T2Telemetry>
{
	public struct DataSentWithEachEvent
	{
		public string ProfileId;
		public int Tier;
		public string GameMode;
	}

	private readonly UnityAnalyticsEventManager eventManager = new UnityAnalyticsEventManager();

	protected override void Awake()
	{
		base.Awake();
		MessageSystem.Register<BeginLayer>(message => Send("BeginLayer", message), gameObject);
		MessageSystem.Register<EndLayer>(message => Send("EndLayer", message), gameObject);
		MessageSystem.Register<SprintEnded>(message => Send("SprintEnded", message), gameObject);
	}

	private void Send(string eventName, object payload)
	{
		SaveGame save = MonoSingleton<SessionHandler>.Instance.SaveGame;
		// This payload is rebuilt on every send, so the tier and mode are read when each message
		// arrives, not once in Awake.
		eventManager.SetDefaultPayload(new DataSentWithEachEvent
		{
			ProfileId = save.ProfileIDBrainCloud,
			Tier = save.ActiveTier,
			GameMode = MonoSingleton<SessionHandler>.Instance.GameMode.ToString()
		});
		eventManager.Event(eventName, payload);
	}
}
