// Stand-in for PlayMaker (the state-machine runtime the UI is built with): actions, their
// variables and events. An Fsm records the events its actions send.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public enum UIHint { Variable }

	[AttributeUsage(AttributeTargets.Class)] public sealed class ActionCategoryAttribute : Attribute { public ActionCategoryAttribute(string category) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RequiredFieldAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class UIHintAttribute : Attribute { public UIHintAttribute(UIHint hint) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class ObjectTypeAttribute : Attribute { public ObjectTypeAttribute(Type type) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class CheckForComponentAttribute : Attribute { public CheckForComponentAttribute(Type type) { } }

	public class FsmEvent
	{
		public FsmEvent(string name) { Name = name; }
		public string Name { get; private set; }
	}

	public class Fsm
	{
		public readonly List<FsmEvent> SentEvents = new List<FsmEvent>();

		/// <summary>An event that is not set (null) is not sent.</summary>
		public void Event(FsmEvent fsmEvent)
		{
			if (fsmEvent != null) SentEvents.Add(fsmEvent);
		}
	}

	public abstract class FsmStateAction
	{
		public Fsm Fsm { get; set; } = new Fsm();
		public bool Finished { get; private set; }

		public virtual void Reset() { }
		public virtual void OnEnter() { }
		public virtual void OnUpdate() { }
		public void Finish() { Finished = true; }
		public void LogError(string text) { Debug.LogError(GetType().Name + ": " + text); }
	}

	public class FsmBool { public bool Value; }
	public class FsmInt { public int Value; }
	public class FsmFloat { public float Value; }
	public class FsmString { public string Value; }
	public class FsmEnum { public Enum Value; }
	public class FsmObject { public UnityEngine.Object Value; }
	public class FsmGameObject { public GameObject Value; }
	public class FsmTexture { public Texture Value; }
}

/// <summary>A state machine on a game object.</summary>
public class PlayMakerFSM : MonoBehaviour
{
	public HutongGames.PlayMaker.Fsm Fsm { get; } = new HutongGames.PlayMaker.Fsm();

	/// <summary>Sends the named event to every live state machine.</summary>
	public static void BroadcastEvent(string eventName)
	{
		foreach (PlayMakerFSM fsm in FindObjectsOfType(typeof(PlayMakerFSM)).Cast<PlayMakerFSM>().Where(f => f.isActiveAndEnabled))
			fsm.Fsm.Event(new HutongGames.PlayMaker.FsmEvent(eventName));
	}
}
