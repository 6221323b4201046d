// Stand-in for the engine (Unity): time, logging, application settings, player prefs and curves.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public enum LogType { Error, Warning, Log, Exception }

	public static class Debug
	{
		public static void Log(object message) { Write(LogType.Log, message); }
		/// <summary>
		/// The context object is ignored in this stub. Unity uses it to point at that object in the
		/// editor.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

		private static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			(type == LogType.Log ? Console.Out : Console.Error).WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.Report(text, type);
		}
	}

	public enum RuntimePlatform { LinuxPlayer }

	public static class Application
	{
		/// <summary>The folder for the save game and player prefs; the GAME_DATA_PATH setting points it elsewhere.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, "PersistentData");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		/// <summary>
		/// A fixed value here. Unity returns the version set in the project's player settings.
		/// </summary>
		public static string version { get { return "1.0"; } }

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;

		internal static void Report(string text, LogType type)
		{
			// The stack trace is always empty in this stub. Unity passes the trace of the logging
			// call.
			if (logMessageReceived != null) logMessageReceived(text, string.Empty, type);
		}

		/// <summary>No browser here: the address is logged.</summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	/// <summary>Kept in PlayerPrefs.json under persistentDataPath, so values last between runs.</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values;
		private static string loadedFrom;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		private static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = File.Exists(loadedFrom) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(loadedFrom)) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int value;
			return int.TryParse(GetString(key, null), out value) ? value : defaultValue;
		}

		/// <summary>
		/// Every set or delete writes the whole file at once. Unity keeps changes in memory until
		/// Save is called or the application quits.
		/// </summary>
		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values)); }
	}

	[Serializable]
	public struct Keyframe
	{
		public float time, value;

		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	/// <summary>A curve through its keys, read with straight lines between them and held flat outside.</summary>
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys = new Keyframe[0];

		public AnimationCurve() { }

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public float Evaluate(float time)
		{
			Keyframe[] k = keys.OrderBy(x => x.time).ToArray();
			if (k.Length == 0) return 0f;
			if (time <= k[0].time) return k[0].value;
			for (int i = 1; i < k.Length; i++)
				if (time <= k[i].time) return Mathf.Lerp(k[i - 1].value, k[i].value, (time - k[i - 1].time) / (k[i].time - k[i - 1].time));
			return k[k.Length - 1].value;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public enum LoadSceneMode { Single }

	public static class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		/// <summary>Scenes are not shipped: loading one removes every object not kept across loads, then tells the listeners.</summary>
		public static void LoadScene(string sceneName)
		{
			foreach (GameObject go in Engine.SceneObjects())
				if (go.transform.parent == null && !go.persistent) Object.DestroyImmediate(go);
			if (sceneLoaded != null) sceneLoaded(new Scene { name = sceneName }, LoadSceneMode.Single);
		}

		internal static void Reset() { sceneLoaded = null; }
	}
}
