using System.Collections;
using ElvaRen.Framework;
using GooglePlayGames;

/// <summary>
/// Sets up Google Play Games as the social platform.
/// </summary>
public class GooglePlayHelper : MonoSingleton<GooglePlayHelper>
{
	public void Initialize()
	{
		PlayGamesPlatform.Activate();
	}

	/// <summary>
	/// The signed-in player's access token; no service in this build asks for one.
	/// </summary>
	public IEnumerator GetAccesTokenAsync()
	{
		yield break;
	}
}
