using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Framework.Social;
using BrainCloud;
using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch.SocialMessages;
using ElvaRen.Messages.Tentacles2Touch.WindowsMessages;
using ElvaRen.Tentacles2Touch;

/// <summary>
/// The game's link to the game server. Vault transactions go to it, or wait in the offline list
/// while it cannot be reached; NetworkStatusChanged tells when reaching it starts or stops.
/// </summary>
public class BrainCloudHelper : MonoSingleton<BrainCloudHelper>
{
	public DateTime lastServerTime = DateTime.MinValue;
	private bool isOnline = true;

	protected override void Awake()
	{
		base.Awake();
		MessageSystem.Register<RequestNetworkStatusChanged>(message => MessageSystem.Send(new NetworkStatusChanged(GameServer.IsReachable)), gameObject);
		MessageSystem.Register<PostHighscore>(PostHighscore, gameObject);
	}

	/// <summary>
	/// Posts the score to the game mode's leaderboard with Me's identity (a guest is known by the
	/// profile id), then reads the board back: ReceivedLeaderboard has one row per player, the
	/// player's own row holding Me. Offline nothing is sent.
	/// </summary>
	private void PostHighscore(PostHighscore message)
	{
		Person me = IdentityHandler.Instance.Me;
		string profileId = MonoSingleton<SessionHandler>.Instance.SaveGame.ProfileIDBrainCloud;
		string board = message.GameMode.ToString();
		List<LeaderboardEntry> entries;
		if (!Reached(GameServer.PostScore(board, profileId, message.Score, me.Network.ToString(), me.Network == SocialAccount.None ? profileId : me.Id, me.Name))
			|| !Reached(GameServer.GetLeaderboard(board, out entries))) return;
		List<LeaderboardRow> rows = entries.Select(e => new LeaderboardRow(e.ProfileId == profileId ? me
			: new Person((SocialAccount)Enum.Parse(typeof(SocialAccount), e.Network), e.SocialId, e.Name), e.Score)).ToList();
		MessageSystem.Send(new ReceivedLeaderboard(message.GameMode, rows));
	}

	/// <summary>
	/// Logs in with the save's anonymous id and keeps the ids the server gives back in the save.
	/// </summary>
	public bool AuthenticateAnonymous(SaveGame save, out bool newProfile)
	{
		string anonymousId = save.AnonymousIDBrainCloud, profileId;
		if (!Reached(GameServer.AuthenticateAnonymous(ref anonymousId, out profileId, out newProfile))) return false;
		save.AnonymousIDBrainCloud = anonymousId;
		save.ProfileIDBrainCloud = profileId;
		return true;
	}

	public bool GetServerTime(out DateTime serverTime)
	{
		if (!Reached(GameServer.GetServerTime(out serverTime))) return false;
		lastServerTime = serverTime;
		return true;
	}

	public void ApplyBrainCloudTransaction(VaultTransaction trans, List<VaultTransaction> offlineTransactions)
	{
		if (!Send(trans)) offlineTransactions.Add(trans);
	}

	/// <summary>
	/// Sends the vault's offline transactions in order, each taken off the list once the server
	/// has it; calls back true when the list is empty.
	/// </summary>
	public IEnumerator ApplyBrainCloudOfflineTransactions(List<VaultTransaction> offlineTransactions, Action<bool> callback)
	{
		List<VaultTransaction> unsent = offlineTransactions.SkipWhile(Send).ToList();
		if (unsent.Count < offlineTransactions.Count)
		{
			// Wiping the vault's list marks it changed, so the next save writes the shorter queue.
			IdentityHandler.Vault.WipeOfflineTransactions();
			offlineTransactions.AddRange(unsent);
		}
		if (callback != null) callback(offlineTransactions.Count == 0);
		yield break;
	}

	/// <summary>
	/// Brings the server's coins in step with the vault by sending what it has not had yet.
	/// </summary>
	public void FixCoinsFromBrainCloud(Action<bool> callback, bool applyToInventory)
	{
		IdentityHandler.Vault.ApplyOfflineTransactions(applyToInventory, callback);
	}

	private bool Send(VaultTransaction trans)
	{
		return Reached(GameServer.ApplyTransaction(trans.Key, trans.ItemName, trans.Amount, trans.Coins));
	}

	private bool Reached(bool reached)
	{
		if (reached != isOnline)
		{
			isOnline = reached;
			MessageSystem.Send(new NetworkStatusChanged(reached));
		}
		return reached;
	}
}
