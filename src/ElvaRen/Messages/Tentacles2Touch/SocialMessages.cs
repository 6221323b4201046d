/*
 * Messages between the game and the social layer: connecting to a network, reconnecting, posting a
 * highscore and receiving a leaderboard. BrainCloudHelper answers PostHighscore with
 * ReceivedLeaderboard for the same game mode, and the player's own row holds the same Person as
 * IdentityHandler's Me.
 */
using Assets.Code.Framework.Social;
using ElvaRen.Framework;
using System.Collections.Generic;

namespace ElvaRen.Messages.Tentacles2Touch.SocialMessages
{
    public struct ReceivedLeaderboard : Message
    {
        public readonly GameMode Leaderboard;
        /// <summary>
        /// Kept in the order the server's leaderboard listed them; nothing here sorts them.
        /// </summary>
        public readonly List<LeaderboardRow> Rows;

        public ReceivedLeaderboard(GameMode leaderboard, List<LeaderboardRow> rows)
        {
            Leaderboard = leaderboard;
            Rows = rows;
        }
    }

    public struct ConnectionSucceeded : Message
    {
        public readonly Person Me;

        public ConnectionSucceeded(Person me)
        {
            Me = me;
        }
    }

    public struct PostHighscore : Message
    {
        public readonly int Score;
        public readonly GameMode GameMode;

        public PostHighscore(int score, GameMode gameMode)
        {
            Score = score;
            GameMode = gameMode;
        }
    }

    public struct Reconnect : Message
    {
    }

    public struct Connect : Message
    {
        public readonly SocialAccount Account;

        public Connect(SocialAccount account)
        {
            Account = account;
        }
    }

    /// <summary>
    /// One entry of a leaderboard.
    /// </summary>
    public class LeaderboardRow
    {
        public readonly Person Person;
        /// <summary>
        /// A long, while PostHighscore carries its score as an int.
        /// </summary>
        public readonly long Score;

        public LeaderboardRow(Person person, long score)
        {
            Person = person;
            Score = score;
        }
    }
}
