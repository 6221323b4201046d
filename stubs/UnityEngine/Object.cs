// Stand-in for the engine (Unity), not the engine itself: the object model the game's scripts run on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Base of every engine object. A destroyed object compares equal to null and converts to false,
	/// as the engine's own objects do.
	/// </summary>
	public class Object
	{
		internal bool destroyed;

		public Object()
		{
			Engine.Track(this);
		}

		public virtual string name { get; set; }

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (ReferenceEquals(o, null) && other != null) return false;
			return this == o;
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject;
			if (go != null) return go.Clone(null);
			Component component = original as Component;
			if (component != null) return component.gameObject.Clone(null).GetComponent(component.GetType());
			Material material = original as Material;
			Object copy = material != null ? new Material(material) : (Object)original.MemberwiseClone();
			if (material == null) Engine.Track(copy);
			copy.name = original.name + "(Clone)";
			return copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform t = copy is GameObject ? ((GameObject)copy).transform : copy is Component ? ((Component)copy).transform : null;
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return copy;
		}

		public static void Destroy(Object obj)
		{
			// Destruction happens at once in this stub, unlike Unity, which puts Destroy off until
			// the end of the current frame.
			DestroyImmediate(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!obj) return;
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (go != null) go.DestroyObject();
			else if (component != null) component.gameObject.RemoveComponent(component);
			else obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
			if (go != null) go.transform.root.gameObject.persistent = true;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			// SceneObjects keeps inactive objects, so matches on inactive game objects are found
			// too, unlike Unity's FindObjectsOfType, which skips them.
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			return (ScriptableObject)Activator.CreateInstance(type, true);
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Texture : Object { }
	public class AnimationClip : Object { }

	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			Shader shader;
			// Any name gives a shader here, made on first use, unlike Unity, where Shader.Find
			// returns null for a shader it does not know.
			if (!shaders.TryGetValue(name, out shader) || !shader)
				shaders[name] = shader = new Shader { name = name };
			return shader;
		}
	}

	public class Material : Object
	{
		private Dictionary<string, string> tags = new Dictionary<string, string>();
		private readonly HashSet<string> keywords = new HashSet<string>();

		public Material() : this(Shader.Find("Standard")) { }

		public Material(Shader shader)
		{
			this.shader = shader;
			color = Color.white;
			mainTextureScale = new Vector2(1, 1);
			renderQueue = 2000;
		}

		public Material(Material source) : this(source.shader)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureScale = source.mainTextureScale;
			renderQueue = source.renderQueue;
			tags = new Dictionary<string, string>(source.tags);
			keywords.UnionWith(source.keywords);
		}

		public Shader shader { get; set; }
		public Color color { get; set; }
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureScale { get; set; }
		public int renderQueue { get; set; }

		public string GetTag(string tag, bool searchFallbacks, string defaultValue = "")
		{
			string value;
			// Only tags set through SetOverrideTag are found and searchFallbacks is ignored,
			// unlike Unity, which also reads tags from the shader.
			return tags.TryGetValue(tag, out value) ? value : defaultValue;
		}

		public void SetOverrideTag(string tag, string value)
		{
			tags[tag] = value;
		}

		public void EnableKeyword(string keyword)
		{
			keywords.Add(keyword);
		}

		public bool IsKeywordEnabled(string keyword)
		{
			return keywords.Contains(keyword);
		}
	}
}
