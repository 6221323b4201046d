using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using UnityEngine;

/// <summary>
/// The score multiplier: each IncreaseMultiplier raises it and restarts its cooldown; when the
/// cooldown runs out it falls back to 1.
/// </summary>
public class ScoreMultiplierHandler : MonoRSCSingleton<ScoreMultiplierHandler, ScoreMultiplierHandler.Creator>
{
	public class Creator : ResourceCreator<ScoreMultiplierHandler> { }

	public float cooldownSeconds = 5f;
	public int scoreMultiplier = 1;
	/// <summary>
	/// 1 when the multiplier was just raised, 0 when its cooldown is over.
	/// </summary>
	public float cooldownFraction;

	protected override void Awake()
	{
		base.Awake();
		MessageSystem.Register<IncreaseMultiplier>(message =>
		{
			scoreMultiplier++;
			cooldownFraction = 1f;
		}, gameObject);
	}

	private void Update()
	{
		if (cooldownFraction <= 0f) return;
		cooldownFraction -= Time.deltaTime / cooldownSeconds;
		if (cooldownFraction <= 0f)
		{
			cooldownFraction = 0f;
			scoreMultiplier = 1;
		}
	}
}
