// Stand-in for the engine (Unity): loads the game's data assets, shipped as JSON under Resources/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	/// <summary>
	/// One file per asset: {"script": "&lt;class&gt;", &lt;fields&gt;}. Fields are what the engine
	/// serializes (public or [SerializeField]); a field holding an engine object names that asset's
	/// path. A component script loads as a prefab game object carrying it. A file without "script"
	/// is a TextAsset.
	/// </summary>
	public static class Resources
	{
		private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		private static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type type)
		{
			Object asset = Asset(path);
			GameObject prefab = asset as GameObject;
			if (prefab != null && typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		public static T[] LoadAll<T>(string folder) where T : Object
		{
			string dir = Path.Combine(Root, folder);
			if (!Directory.Exists(dir)) return new T[0];
			return Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => Load<T>(Path.ChangeExtension(Path.GetRelativePath(Root, f), null).Replace('\\', '/')))
				.Where(a => a != null).ToArray();
		}

		/// <summary>
		/// A test hook with no Unity counterpart. Afterwards every load builds fresh objects, so
		/// changes made to assets loaded earlier no longer show; the resolved script types stay
		/// cached.
		/// </summary>
		internal static void Reset()
		{
			cache.Clear();
		}

		private static Object Asset(string path)
		{
			Object asset;
			if (cache.TryGetValue(path, out asset)) return asset;
			string file = Path.Combine(Root, path + ".json");
			if (!File.Exists(file)) return null;
			string text = File.ReadAllText(file);
			JObject json = text.TrimStart().StartsWith("{") ? JObject.Parse(text) : null;
			if (json == null || json["script"] == null)
			{
				cache[path] = asset = new TextAsset { text = text, name = Path.GetFileName(path) };
				return asset;
			}
			Type type = FindType((string)json["script"]);
			object target;
			if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
			{
				GameObject go = new GameObject(Path.GetFileName(path));
				go.inScene = false;
				asset = go;
				target = type == typeof(GameObject) ? null : go.AddComponent(type);
			}
			else
			{
				asset = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
				asset.name = Path.GetFileName(path);
				target = asset;
			}
			cache[path] = asset;
			if (target != null) Populate(target, json);
			return asset;
		}

		private static Type FindType(string name)
		{
			Type type;
			if (!types.TryGetValue(name, out type))
			{
				type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.FullName == name)
					?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).First(t => t.Name == name);
				types[name] = type;
			}
			return type;
		}

		private static void Populate(object target, JObject json)
		{
			for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					JToken token;
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					if (json.TryGetValue(f.Name, out token)) f.SetValue(target, Convert(token, f.FieldType));
				}
			}
		}

		private static object Convert(JToken token, Type type)
		{
			if (token.Type == JTokenType.Null) return null;
			if (typeof(Object).IsAssignableFrom(type)) return Load((string)token, type);
			if (type.IsArray)
			{
				Array array = Array.CreateInstance(type.GetElementType(), token.Count());
				int i = 0;
				foreach (JToken item in token) array.SetValue(Convert(item, type.GetElementType()), i++);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JToken item in token) list.Add(Convert(item, type.GetGenericArguments()[0]));
				return list;
			}
			// Dictionary fields are filled from the JSON here. Unity's serializer does not
			// serialize dictionaries.
			if (token.Type != JTokenType.Object || typeof(IDictionary).IsAssignableFrom(type)) return token.ToObject(type);
			object value = Activator.CreateInstance(type, true);
			Populate(value, (JObject)token);
			return value;
		}
	}
}
