// Stand-in for the engine (Unity): game objects, components and their life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene = true;
		internal bool persistent;
		private bool active = true;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Transform t = new Transform();
			t.gameObject = this;
			this.components.Add(t);
			foreach (Type type in components) AddComponent(type);
		}

		public bool isStatic { get; set; }
		public Transform transform { get { return (Transform)components[0]; } }

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public bool activeSelf { get { return active; } }

		public void SetActive(bool value)
		{
			if (value == active) return;
			if (!value) ForHierarchy(c => { if (c is Behaviour) ((Behaviour)c).SetLive(false); });
			active = value;
			if (value && activeInHierarchy) WakeHierarchy();
		}

		internal void WakeHierarchy()
		{
			if (!inScene) return;
			List<Component> all = new List<Component>();
			ForHierarchy(all.Add);
			foreach (Component c in all)
				if (c is Behaviour && c.gameObject.activeInHierarchy) ((Behaviour)c).SetLive(true);
		}

		internal void ForHierarchy(Action<Component> action)
		{
			foreach (Component c in components.ToArray()) action(c);
			foreach (Transform child in transform.children.ToArray()) child.gameObject.ForHierarchy(action);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(required.type) == null) AddComponent(required.type);
			Component component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			if (inScene && activeInHierarchy && component is Behaviour) ((Behaviour)component).SetLive(true);
			return component;
		}

		internal void RemoveComponent(Component component)
		{
			Behaviour b = component as Behaviour;
			if (b != null) b.Kill();
			components.Remove(component);
			component.destroyed = true;
		}

		public T GetComponent<T>() where T : class
		{
			return GetComponent(typeof(T)) as T;
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c));
		}

		public T[] GetComponents<T>() where T : class
		{
			return components.OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>() where T : class
		{
			return GetComponentsInChildren<T>(false).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
		{
			List<T> found = new List<T>();
			ForHierarchy(c => { if (c is T && (includeInactive || c.gameObject.activeInHierarchy)) found.Add(c as T); });
			return found.ToArray();
		}

		internal void DestroyObject()
		{
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyObject();
			foreach (Component c in components.ToArray().Reverse())
			{
				if (c is Behaviour) ((Behaviour)c).Kill();
				c.destroyed = true;
			}
			transform.SetParentRaw(null);
			destroyed = true;
		}

		/// <summary>
		/// Copies this object with its components and children; references between the copied
		/// parts point at the copies, as in the engine.
		/// </summary>
		internal GameObject Clone(Transform parent)
		{
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = CloneTree(parent, map, name + "(Clone)");
			foreach (object o in map.Values)
				if (o is Component && !(o is Transform)) Remap(o, map);
			copy.WakeHierarchy();
			return copy;
		}

		private GameObject CloneTree(Transform parent, Dictionary<object, object> map, string copyName)
		{
			GameObject copy = new GameObject(copyName);
			copy.inScene = false;
			copy.active = active;
			copy.isStatic = isStatic;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			copy.transform.SetParentRaw(parent);
			map[this] = copy;
			map[transform] = copy.transform;
			foreach (Component c in components.Skip(1))
			{
				Component cc = c.CloneComponent();
				cc.gameObject = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in transform.children) child.gameObject.CloneTree(copy.transform, map, child.name);
			copy.inScene = true;
			return copy;
		}

		private static void Remap(object target, Dictionary<object, object> map)
		{
			for (Type t = target.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.GetValue(target);
					if (value == null || f.IsInitOnly && !(value is IList)) continue;
					object mapped;
					if (map.TryGetValue(value, out mapped)) f.SetValue(target, mapped);
					else if (value is Array) f.SetValue(target, CopyList((IList)((Array)value).Clone(), map));
					else if (value is IList && value.GetType().IsGenericType)
					{
						IList copy = (IList)Activator.CreateInstance(value.GetType());
						foreach (object item in (IList)value) copy.Add(item);
						if (!f.IsInitOnly) f.SetValue(target, CopyList(copy, map));
					}
				}
			}
		}

		private static IList CopyList(IList list, Dictionary<object, object> map)
		{
			for (int i = 0; i < list.Count; i++)
			{
				object mapped;
				if (list[i] != null && map.TryGetValue(list[i], out mapped)) list[i] = mapped;
			}
			return list;
		}
	}

	public class Component : Object
	{
		private GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
			internal set { owner = value; }
		}

		public Transform transform { get { return owner.transform; } }

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		public T GetComponent<T>() where T : class { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponentInChildren<T>() where T : class { return owner.GetComponentInChildren<T>(); }

		internal virtual Component CloneComponent()
		{
			// MemberwiseClone copies every field, private ones without SerializeField too, and the
			// copy shares any dictionary or other reference the original holds, unlike Unity's
			// Instantiate, which copies only serialized fields and gives the rest their initial
			// values.
			Component copy = (Component)MemberwiseClone();
			copy.destroyed = false;
			Engine.Track(copy);
			return copy;
		}
	}

	public class Behaviour : Component
	{
		private bool enabledSelf = true;
		internal bool awoken, started, live;

		public bool enabled
		{
			get { return enabledSelf; }
			set
			{
				if (enabledSelf == value) return;
				enabledSelf = value;
				if (gameObject.inScene && gameObject.activeInHierarchy) SetLive(value);
			}
		}

		public bool isActiveAndEnabled { get { return live; } }

		internal void SetLive(bool value)
		{
			if (destroyed) return;
			if (value && !awoken)
			{
				awoken = true;
				Engine.Call(this, "Awake");
				if (destroyed || !gameObject.activeInHierarchy) return;
			}
			if (value && !enabledSelf || live == value) return;
			live = value;
			Engine.Call(this, value ? "OnEnable" : "OnDisable");
		}

		internal void Kill()
		{
			if (live) SetLive(false);
			if (awoken) Engine.Call(this, "OnDestroy");
			MonoBehaviour mb = this as MonoBehaviour;
			if (mb != null) mb.StopAllCoroutines();
		}

		internal override Component CloneComponent()
		{
			Behaviour copy = (Behaviour)base.CloneComponent();
			copy.awoken = copy.started = copy.live = false;
			return copy;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(this, routine);
			coroutines.Add(coroutine);
			// Unity logs an error and does not start a coroutine on an inactive game object; this
			// stub logs nothing, and the first Step just marks the coroutine done.
			coroutine.Step();
			return coroutine;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null) routine.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines) c.done = true;
			coroutines.Clear();
		}

		internal override Component CloneComponent()
		{
			MonoBehaviour copy = (MonoBehaviour)base.CloneComponent();
			copy.coroutines = new List<Coroutine>();
			return copy;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// A running coroutine: a stack of enumerators, resumed by the frame driver when what it waits
	/// for is over.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		private readonly MonoBehaviour owner;
		private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		private float resumeAt;
		private int resumeFrame;
		private Coroutine waitingFor;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal bool Ready
		{
			get { return !done && Time.frameCount >= resumeFrame && Time.time >= resumeAt && (waitingFor == null || waitingFor.done); }
		}

		internal void Step()
		{
			waitingFor = null;
			while (stack.Count > 0)
			{
				if (!owner || !owner.gameObject.activeInHierarchy) { done = true; return; }
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); done = true; return; }
				if (!more) { stack.Pop(); continue; }
				object yielded = top.Current;
				if (yielded is IEnumerator) { stack.Push((IEnumerator)yielded); continue; }
				resumeFrame = Time.frameCount + 1;
				if (yielded is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)yielded).seconds;
				else if (yielded is Coroutine) waitingFor = (Coroutine)yielded;
				return;
			}
			done = true;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;

		public RequireComponent(Type type)
		{
			this.type = type;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		/// <summary>
		/// The min and max given here are thrown away in this stub, unlike Unity's RangeAttribute,
		/// which keeps them in its public min and max fields.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ContextMenu : Attribute
	{
		/// <summary>
		/// The menu item name is ignored in this stub, unlike Unity's ContextMenu, which keeps it
		/// as its menu item.
		/// </summary>
		public ContextMenu(string itemName) { }
	}
}
