/*
 * Messages about the session's save game: a request to save, results of loading and of cloud saves
 * and loads, and awards of eggs and hammers. BeforeSave is sent ahead of a save, so CampaignFlow
 * and ChallengeHandler write their state into the save game first.
 */
using ElvaRen.Framework;

namespace ElvaRen.Messages.Tentacles2Touch.SessionMessages
{
    /// <summary>
    /// Asks the session to save.
    /// </summary>
    public struct SaveGame : Message
    {
        public readonly bool LocalOnly;

        public SaveGame(bool localOnly)
        {
            LocalOnly = localOnly;
        }
    }

    public struct SavegameLoadDone : Message
    {
        public readonly bool FromCloud;

        public SavegameLoadDone(bool fromCloud)
        {
            FromCloud = fromCloud;
        }
    }

    public struct CloudSaveResult : Message
    {
        public readonly bool Success;

        public CloudSaveResult(bool success)
        {
            Success = success;
        }
    }

    public struct CloudLoadDone : Message
    {
        public readonly bool Success;

        public CloudLoadDone(bool success)
        {
            Success = success;
        }
    }

    /// <summary>
    /// Sent before a save, so each part writes its state into the save game.
    /// </summary>
    public struct BeforeSave : Message
    {
    }

    /// <summary>
    /// AwardEgg and AwardHammer name the item only by its key string, not by the item object.
    /// </summary>
    public struct AwardEgg : Message
    {
        public readonly string EggItemKey;

        public AwardEgg(string eggItemKey)
        {
            EggItemKey = eggItemKey;
        }
    }

    public struct AwardHammer : Message
    {
        public readonly string HammerItemKey;

        public AwardHammer(string hammerItemKey)
        {
            HammerItemKey = hammerItemKey;
        }
    }

    public struct IncreaseMultiplier : Message
    {
    }
}
