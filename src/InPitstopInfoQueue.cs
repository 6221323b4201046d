/*
 * Shows shopkeeper tips and hints one at a time in a speech bubble during pitstops. Incoming
 * messages go into a list. PopFromQueue shows the head only when no message is still timed, Update
 * counts that timer down in unscaled time and closes the bubble, and the bubble's close-end event
 * pops the next message. When a shop shuffle finishes with an empty list, the next ordered tip is
 * added from the save's CurrentTip. Leaving the pitstop clears everything.
 */
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using ElvaRen.Messages.Tentacles2Touch;
using ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using ElvaRen.Messages.Tentacles2Touch.UIMessages;
using System;
using System.Collections.Generic;
using UnityEngine;

public class InPitstopInfoQueue : MonoBehaviour
{

	[SerializeField]
	private UICachedPanel _speechbubble;

	[SerializeField]
	private UILabel _messageText;

	[SerializeField]
	private float _messageDuration;

	private float _currentMessageTimeLeft;

	/// <summary>
	/// Index 0 is the next message to show. A message that is already shown has been removed.
	/// </summary>
	private List<InPitstopInfo.InPitstopMessage> _enterShopQueue = new List<InPitstopInfo.InPitstopMessage>();

	private void Awake()
	{
		MessageSystem.Register<OnShopShuffleDone>(OnShopShuffleDone);
		MessageSystem.Register<OnEnterPitstopMainMenu>(EnterPitstopMainMenu);
		MessageSystem.Register<InPitstopInfo.InPitstopMessage>(OnNewInfoMessage);
		MessageSystem.Register<ExitPitStop>(OnExitPitstop);
        MessageSystem.Register<ExitFirstPitStop>(OnExitFirstPitStop);

		_speechbubble.CloseEndEvent += new Action(OnCloseMessageEnd);
	}

	private void OnDisable()
	{
		_speechbubble.gameObject.SetActive(false);
	}

    private void OnExitPitstop(ExitPitStop message)
    {
        CloseAndClearQueue();
    }

    private void OnExitFirstPitStop(ExitFirstPitStop message)
    {
        CloseAndClearQueue();
    }

    private void CloseAndClearQueue()
    {
        _enterShopQueue.Clear();
        _speechbubble.Close();
        // Resetting the timer lets the first message after the next entry show at once.
        _currentMessageTimeLeft = 0f;
    }

    private void EnterPitstopMainMenu(OnEnterPitstopMainMenu message)
	{
        // Shows the head if the bubble is free, then discards everything else.
        PopFromQueue(false);
		_enterShopQueue.Clear();
	}

	private void OnShopShuffleDone(OnShopShuffleDone message)
	{
		if (_enterShopQueue.Count == 0)
		{
			AddNextTip();
		}
		PopFromQueue(true);
	}

	private void AddNextTip()
	{
		// CurrentTip advances only when a tip is queued. Once it passes the array's end, no more
		// tips are added.
		if (MonoSingleton<SessionHandler>.Instance.SaveGame.CurrentTip < TweakableData.Instance.inPitstopTipsInOrderMessages.Length)
		{
			OnNewInfoMessage(new InPitstopInfo.InPitstopMessage(TweakableData.Instance.inPitstopTipsInOrderMessages[MonoSingleton<SessionHandler>.Instance.SaveGame.CurrentTip]));
			MonoSingleton<SessionHandler>.Instance.SaveGame.CurrentTip++;
		}
	}

	private void Update()
	{
		_currentMessageTimeLeft -= TimeUtils.deltaTimeIgnoreTimescale;
		// Close is called every frame while the timer stays at or below zero.
		if (_currentMessageTimeLeft <= 0f)
		{
			_speechbubble.Close();
		}
	}

	private void OnCloseMessageEnd()
	{
		PopFromQueue(false);
	}

	private void OnNewInfoMessage(InPitstopInfo.InPitstopMessage infoMessage)
	{
		if (_enterShopQueue.Count > 0)
		{
			// A higher priority removes the unshown head but appends the new message at the end.
			// For example, [A(0), B(0)] plus C(1) gives [B, C].
			if (infoMessage.Priority > _enterShopQueue[0].Priority)
			{
				_enterShopQueue.RemoveAt(0);
			}
		}
		_enterShopQueue.Add(infoMessage);
		// Even an immediate pop waits if another message is still timed.
		if (infoMessage.Message.PopImmediatly)
		{
			PopFromQueue(false);
		}
	}

	private void PopFromQueue(bool inShop)
	{
		if (_enterShopQueue.Count > 0 && _currentMessageTimeLeft <= 0f)
		{
			InPitstopInfo.InPitstopMessage inPitstopMessage = _enterShopQueue[0];
			// A head not meant for the shop stays queued and blocks the messages behind it until a
			// non-shop pop.
			if (inShop && !inPitstopMessage.Message.ShowInShop)
			{
				return;
			}
			_enterShopQueue.RemoveAt(0);
			_messageText.text = inPitstopMessage.Message.Message.Text;
            // An empty reaction falls back to the "talk" state.
            MessageSystem.Send<ChangeShopKeeperState>(new ChangeShopKeeperState(string.IsNullOrEmpty(inPitstopMessage.Message.ShopkeeperReaction) ? "talk" : inPitstopMessage.Message.ShopkeeperReaction));
			OpenNewMessagePanel(_speechbubble);
			if (inPitstopMessage.Message.HighlightUIReference != null)
			{
				// The highlight lasts as long as the bubble's display time.
				HighlightUIElement.StartHighlight(inPitstopMessage.Message.HighlightUIReference, _messageDuration);
			}
		}
	}

	private void OpenNewMessagePanel(UICachedPanel panel)
	{
		_currentMessageTimeLeft = _messageDuration;
		panel.Open();
	}
}
