// Stand-in for NGUI (the UI toolkit): the widgets the scripts write to. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
}

public class UISlider : MonoBehaviour
{
	public float value;
}

public class UIGrid : MonoBehaviour { }
public class UIPopupList : MonoBehaviour { }

public class EventDelegate
{
	public delegate void Callback();

	private readonly Callback callback;

	public EventDelegate(Callback callback) { this.callback = callback; }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate d = new EventDelegate(callback);
		list.Add(d);
		return d;
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray()) d.callback();
	}
}

public class UIToggle : MonoBehaviour
{
	/// <summary>The toggle whose onChange is running.</summary>
	public static UIToggle current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	private bool state;

	/// <summary>A change runs onChange, with current set to this toggle.</summary>
	public bool value
	{
		get { return state; }
		set
		{
			if (state == value) return;
			state = value;
			UIToggle previous = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = previous;
		}
	}
}
