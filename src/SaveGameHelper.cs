using System.Collections;
using System.IO;
using System.Text;
using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Reads and writes the save game: as JSON in a local file under persistentDataPath, with the
/// vault's offline transactions in a file beside it, and to the Google Play cloud when signed in.
/// </summary>
public class SaveGameHelper
{
	private const string CloudFileName = "SaveGame";

	/// <summary>
	/// The signed-in Google Play player's id, read as soon as the sign-in answers; empty when
	/// nobody is signed in. The save is marked with it.
	/// </summary>
	public static string gameCenterID
	{
		get { return Social.localUser.authenticated ? Social.localUser.id : string.Empty; }
	}
	public static bool InitialCloudLoadDone;
	/// <summary>
	/// The vault's offline transactions, one per line.
	/// </summary>
	public static string TransactionData;

	private readonly SessionHandler session;

	public SaveGameHelper(SessionHandler session)
	{
		this.session = session;
	}

	public SaveGame Game { get; private set; }

	private static string SavePath
	{
		get { return Path.Combine(Application.persistentDataPath, "SaveGame.json"); }
	}

	private static string TransactionsPath
	{
		get { return Path.Combine(Application.persistentDataPath, "VaultTransactions.txt"); }
	}

	/// <summary>
	/// Reads the local save, or starts a new one when there is none.
	/// </summary>
	public void LoadLocal()
	{
		Game = File.Exists(SavePath) ? JsonReader.Deserialize<SaveGame>(File.ReadAllText(SavePath)) : new SaveGame();
		Game.Upgrade();
		TransactionData = File.Exists(TransactionsPath) ? File.ReadAllText(TransactionsPath) : null;
	}

	/// <summary>
	/// Writes the local files, then the cloud copy unless offlineSaveOnly; CloudSaveResult tells
	/// how the cloud write went.
	/// </summary>
	public void Save(bool offlineSaveOnly, bool blocking)
	{
		if (!string.IsNullOrEmpty(gameCenterID)) Game.GameCenterID = gameCenterID;
		string json = JsonWriter.Serialize(Game);
		File.WriteAllText(SavePath, json);
		File.WriteAllText(TransactionsPath, TransactionData ?? string.Empty);
		if (!offlineSaveOnly)
		{
			PlayGamesPlatform.Instance.SavedGame.WriteData(CloudFileName, Encoding.UTF8.GetBytes(json),
				status => MessageSystem.Send(new CloudSaveResult(status == SavedGameRequestStatus.Success)));
		}
	}

	/// <summary>
	/// Starts over with a new save game and no offline transactions, saved at once.
	/// </summary>
	public void Reset(bool saveToCloud)
	{
		Game = new SaveGame();
		TransactionData = null;
		Save(!saveToCloud, true);
	}

	/// <summary>
	/// Reads the cloud copy; it replaces the local save only when forced, and the game is then
	/// reloaded from it if asked.
	/// </summary>
	public void LoadCloud(bool resetAfterLoad, bool forceTakeCloudSave)
	{
		PlayGamesPlatform.Instance.SavedGame.ReadData(CloudFileName, (status, data) =>
		{
			bool loaded = status == SavedGameRequestStatus.Success;
			if (loaded && forceTakeCloudSave)
			{
				Game = JsonReader.Deserialize<SaveGame>(Encoding.UTF8.GetString(data));
				Save(true, true);
				if (resetAfterLoad) session.ReloadGame();
			}
			InitialCloudLoadDone = true;
			MessageSystem.Send(new CloudLoadDone(loaded));
		});
	}

	/// <summary>
	/// When nobody is signed in to Google Play, tries again in a minute, silently.
	/// </summary>
	public void TryCloudReloginLater()
	{
		if (!Social.localUser.authenticated) session.StartCoroutine(ReloginLater());
	}

	private IEnumerator ReloginLater()
	{
		yield return new WaitForSeconds(60f);
		PlayGamesPlatform.Instance.Authenticate(success => { if (success) LoadCloud(false, false); }, true);
	}
}
