using System.Collections;
using ElvaRen.Framework;
using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Sets up Google Play Games as the social platform and reads the signed-in player's id.
/// </summary>
public class GooglePlayHelper : MonoSingleton<GooglePlayHelper>
{
	public void Initialize()
	{
		PlayGamesPlatform.Activate();
	}

	public IEnumerator GetAccesTokenAsync()
	{
		SaveGameHelper.gameCenterID = Social.localUser.id;
		yield break;
	}
}
