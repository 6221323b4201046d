using System;
using UnityEngine;

/// <summary>
/// A UI panel that opens and closes, telling its listeners when either is over.
/// </summary>
public class AnimatedPanel : MonoBehaviour
{
	public event Action OpenEndEvent;
	public event Action CloseEndEvent;

	private bool closed = true;

	public bool IsClosed
	{
		get { return closed; }
	}

	public void Open()
	{
		gameObject.SetActive(true);
		if (!closed) return;
		closed = false;
		if (OpenEndEvent != null) OpenEndEvent();
	}

	/// <summary>
	/// Closing a closed panel does nothing.
	/// </summary>
	public void Close()
	{
		if (closed) return;
		closed = true;
		gameObject.SetActive(false);
		if (CloseEndEvent != null) CloseEndEvent();
	}
}
