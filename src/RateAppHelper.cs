using UnityEngine;

/// <summary>
/// Opens the game's page in the app store, where it can be rated.
/// </summary>
public static class RateAppHelper
{
	public static void RateApp(string appStoreId)
	{
		Application.OpenURL("itms-apps://itunes.apple.com/app/id" + appStoreId);
	}
}
