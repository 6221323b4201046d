// Stand-in for the engine (Unity): the frame driver that runs the scripts' magic methods. Only this
// stand-in has it; the engine does the same from its player loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		private static List<Object> tracked = new List<Object>();
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static void Track(Object o)
		{
			tracked.Add(o);
		}

		internal static List<GameObject> SceneObjects()
		{
			tracked.RemoveAll(o => o.destroyed);
			return tracked.OfType<GameObject>().Where(g => g.inScene).ToList();
		}

		private static List<Behaviour> LiveBehaviours()
		{
			return SceneObjects().SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.live).ToList();
		}

		/// <summary>
		/// Runs frames: Start before a component's first Update, then Update, the coroutines that are
		/// due, and LateUpdate. Game time moves by deltaTime a frame, scaled by Time.timeScale.
		/// </summary>
		public static void RunFrames(int frames, float deltaTime = 1f / 30f)
		{
			for (int f = 0; f < frames; f++)
			{
				Time.frameCount++;
				Time.unscaledDeltaTime = deltaTime;
				Time.unscaledTime += deltaTime;
				Time.deltaTime = deltaTime * Time.timeScale;
				Time.time += Time.deltaTime;
				foreach (Behaviour b in LiveBehaviours())
				{
					if (b.started || !b.live) continue;
					b.started = true;
					Call(b, "Start");
				}
				foreach (Behaviour b in LiveBehaviours()) if (b.started && b.live) Call(b, "Update");
				foreach (MonoBehaviour mb in SceneObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
				{
					foreach (Coroutine c in mb.coroutines.ToList()) if (c.Ready) c.Step();
					mb.coroutines.RemoveAll(c => c.done);
				}
				foreach (Behaviour b in LiveBehaviours()) if (b.started && b.live) Call(b, "LateUpdate");
			}
		}

		/// <summary>The player quits: OnApplicationQuit on every live component.</summary>
		public static void Quit()
		{
			foreach (Behaviour b in LiveBehaviours()) Call(b, "OnApplicationQuit");
		}

		/// <summary>The player is sent to the background (true) or comes back (false).</summary>
		public static void Pause(bool paused)
		{
			foreach (Behaviour b in LiveBehaviours()) Call(b, "OnApplicationPause", paused);
		}

		/// <summary>Ends the running game: every object is destroyed and the clock starts again.</summary>
		public static void Reset()
		{
			foreach (GameObject go in SceneObjects()) if (go && go.transform.parent == null) Object.DestroyImmediate(go);
			foreach (Object o in tracked) o.destroyed = true;
			tracked = new List<Object>();
			Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = 0f;
			Time.timeScale = 1f;
			Resources.Reset();
			SceneManagement.SceneManager.Reset();
		}

		/// <summary>Calls a magic method by name, private ones too; what it throws is logged.</summary>
		internal static void Call(Behaviour target, string name, params object[] args)
		{
			Type type = target.GetType();
			string key = type.FullName + "." + name;
			MethodInfo method;
			if (!methods.TryGetValue(key, out method))
			{
				for (Type t = type; t != null && method == null; t = t.BaseType)
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
				methods[key] = method;
			}
			if (method == null) return;
			try { method.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}
	}
}
