/*
 * Drives the score multiplier HUD by polling ScoreMultiplierHandler every frame. A changed
 * multiplier updates the label and plays a gain or loss animation. The cooldown fraction is shaped
 * by coolDownCurve and fed to a scrubbing animation and two sliders. An IncreaseMultiplier message
 * reopens the owning panel if it is closed.
 */
using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using UnityEngine;

public class MultiplierHUD : MonoBehaviour
{
	[SerializeField]
	private ScrubbingAnimation coolDownAnimation;

	[SerializeField]
	private UISlider sliderA;

	[SerializeField]
	private UISlider sliderB;

	[SerializeField]
	private UILabel multiplierLabel;

	[SerializeField]
	private RealTimeAnimation gainAnimator;

	[SerializeField]
	private AnimationClip gainAnimation;

	[SerializeField]
	private RealTimeAnimation looseAnimator;

	[SerializeField]
	private AnimationClip looseAnimation;

	[SerializeField]
	private AnimationCurve coolDownCurve;

	[SerializeField]
	private AnimatedPanel owningPanel;

	[SerializeField]
	private UIGrid boniPanel;

	/// <summary>
	/// Starts at 0, so a first frame with multiplier 1 updates the label and plays the gain
	/// animation.
	/// </summary>
	private float lastScoreMultiplier;

	private void Awake()
	{
		MessageSystem.Register<IncreaseMultiplier>(IncreaseMultiplier, gameObject);
	}

	private void OnDestroy()
	{
		MessageSystem.UnRegister<IncreaseMultiplier>(IncreaseMultiplier);
	}

	protected void Update()
	{
		// Float comparison against the value from the previous frame, which is stored below on
		// every frame.
		if (lastScoreMultiplier != MonoRSCSingleton<ScoreMultiplierHandler, ScoreMultiplierHandler.Creator>.Instance.scoreMultiplier)
		{
			multiplierLabel.text = MonoRSCSingleton<ScoreMultiplierHandler, ScoreMultiplierHandler.Creator>.Instance.scoreMultiplier.ToString();
			if (MonoRSCSingleton<ScoreMultiplierHandler, ScoreMultiplierHandler.Creator>.Instance.scoreMultiplier > lastScoreMultiplier)
			{
				gainAnimator.PlayClip(gainAnimation);
			}
			else if (MonoRSCSingleton<ScoreMultiplierHandler, ScoreMultiplierHandler.Creator>.Instance.scoreMultiplier < lastScoreMultiplier && looseAnimation != null)
			{
				looseAnimator.PlayClip(looseAnimation);
			}
		}
		lastScoreMultiplier = MonoRSCSingleton<ScoreMultiplierHandler, ScoreMultiplierHandler.Creator>.Instance.scoreMultiplier;
		// The curve runs on the raw cooldown fraction before the sliders invert it.
		float coolDownValue = coolDownCurve.Evaluate(MonoRSCSingleton<ScoreMultiplierHandler, ScoreMultiplierHandler.Creator>.Instance.cooldownFraction);
		if (coolDownAnimation != null)
		{
			coolDownAnimation.SetFraction(coolDownValue);
		}
		// Each display element is optional and skipped when unassigned.
		if (sliderA != null)
		{
			// The sliders show what remains: a curve output of 0.25 gives a slider value of 0.75.
			sliderA.value = 1f - coolDownValue;
		}
		if (sliderB != null)
		{
			sliderB.value = 1f - coolDownValue;
		}
	}

	private void IncreaseMultiplier(IncreaseMultiplier message)
	{
		// The panel is opened only when closed, so repeated increases do not reopen an already
		// open panel.
		if (owningPanel.IsClosed)
		{
			owningPanel.Open();
        }
    }
}
