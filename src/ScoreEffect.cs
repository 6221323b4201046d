/// <summary>
/// Raises the score and, for VIP gold, the coins earned; 0.25 means 25% more.
/// </summary>
public class ScoreEffect : ItemEffect
{
	public float ScoreMultiplier;
	public float VIPMultiplier;

	public override string GetDefaultEffectValue()
	{
		return "+" + (ScoreMultiplier * 100f).ToString("##0") + "%";
	}
}
