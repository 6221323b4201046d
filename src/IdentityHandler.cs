using Assets.Code.Framework.Social;
using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch.IdentityMessages;
using ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using ElvaRen.Messages.Tentacles2Touch.SocialMessages;
using ElvaRen.Tentacles2Touch;
using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Who the player is: the vault, the social identity, and the log-in to the game server with the
/// anonymous id kept in the save game.
/// </summary>
public class IdentityHandler : MonoSingleton<IdentityHandler>
{
	public enum LoginStatus
	{
		UnknownPlayer,
		Offline,
		KnownPlayer,
		NewPlayer
	}

	public static readonly Person Guest = new Person(SocialAccount.None, "Guest", "Guest");

	private Vault vault;

	public static Vault Vault
	{
		get { return Instance.vault; }
	}

	public Person Me { get; set; }

	protected override void Awake()
	{
		base.Awake();
		vault = new Vault();
		vault.Initialize();
		ResetSocialConnection();
		MessageSystem.Register<BeforeSave>(BeforeSave, this);
		MessageSystem.Register<Connect>(Connect, this);
		MessageSystem.Register<Reconnect>(Reconnect, this);
	}

	/// <summary>
	/// Logs in to the network; on success that person is Me and ConnectionSucceeded tells so.
	/// </summary>
	private void Connect(Connect message)
	{
		switch (message.Account)
		{
			case SocialAccount.Facebook:
				MonoSingleton<FacebookHelper>.Instance.Login((success, result) =>
				{
					if (success) Connected(new Person(SocialAccount.Facebook, FacebookHelper.UserID, FacebookHelper.Name));
				});
				break;
			case SocialAccount.GooglePlay:
				PlayGamesPlatform.Instance.Authenticate(success =>
				{
					if (success) Connected(Person.CreateFromUnitySocialUser(Social.localUser));
				}, false);
				break;
			default:
				Log.Info("No " + message.Account + " service in this build: not connected");
				break;
		}
	}

	private void Connected(Person person)
	{
		Me = person;
		MessageSystem.Send(new ConnectionSucceeded(Me));
	}

	/// <summary>
	/// Starts the social connection afresh and connects again to the network Me was from.
	/// </summary>
	private void Reconnect(Reconnect message)
	{
		SocialAccount network = Me.Network;
		ResetSocialConnection();
		if (network != SocialAccount.None) Connect(new Connect(network));
	}

	/// <summary>
	/// Loads the vault from the save game, then logs in. Without the server a player the save
	/// already knows plays offline; one it does not know stays unknown.
	/// </summary>
	public void AttemptAuthenticate(bool gamecenterChanged)
	{
		SaveGame save = MonoSingleton<SessionHandler>.Instance.SaveGame;
		vault.Load(save);
		vault.LoadTransactions(SaveGameHelper.TransactionData);

		bool newProfile;
		LoginStatus status;
		if (MonoSingleton<BrainCloudHelper>.Instance.AuthenticateAnonymous(save, out newProfile))
		{
			status = newProfile ? LoginStatus.NewPlayer : LoginStatus.KnownPlayer;
			vault.ApplyOfflineTransactions(false);
		}
		else
		{
			status = string.IsNullOrEmpty(save.ProfileIDBrainCloud) ? LoginStatus.UnknownPlayer : LoginStatus.Offline;
		}
		Log.Info("Login: " + status + (gamecenterChanged ? " after a change of Google Play account" : string.Empty));

		MessageSystem.Send(new LiftLoginDone(status));
		MessageSystem.Send(new IdentityInitDone(newProfile));
	}

	public void BeforeSave(BeforeSave message)
	{
		vault.ConsolidateSaveData();
	}

	/// <summary>
	/// The player's identity on that network: Me when it is from there, else the one the save
	/// game holds; null when there is none.
	/// </summary>
	public Person GetSocialId(SocialAccount account)
	{
		if (Me.Network == account) return Me;
		SaveGame save = MonoSingleton<SessionHandler>.Instance.SaveGame;
		string id;
		return save.SocialIdentities != null && save.SocialIdentities.TryGetValue(account.ToString(), out id) ? Person.GetPerson(id) : null;
	}

	public bool IsThisMe(Person person)
	{
		return person != null && (person.Network == Me.Network && person.Id == Me.Id || MonoSingleton<SessionHandler>.Instance.SaveGame.HasSocialIdentity(person));
	}

	/// <summary>
	/// Back to the Google Play player when signed in, else Guest.
	/// </summary>
	public void ResetSocialConnection()
	{
		Me = Social.localUser.authenticated ? Person.CreateFromUnitySocialUser(Social.localUser) : Guest;
	}
}
