/*
 * Messages for the sprint flow: restarting it at a tier, ending a sprint with its scores and time,
 * and switching the game mode. Core.RestartLevel sends ResetSprintFlow right after asking for the
 * level scene, and CampaignFlow sets its pit stop count to zero on it.
 */
using ElvaRen.Framework;

namespace ElvaRen.Messages.Tentacles2Touch.SprintFlow
{
    public struct ResetSprintFlow : Message
    {
        public readonly SprintTier StartingTier;

        public ResetSprintFlow(SprintTier startingTier)
        {
            StartingTier = startingTier;
        }
    }

    public struct SprintEnded : Message
    {
        public readonly int SprintScore;
        public readonly int RunScore;
        public readonly float TimeInSprint;

        public SprintEnded(int sprintScore, int runScore, float timeInSprint)
        {
            SprintScore = sprintScore;
            RunScore = runScore;
            TimeInSprint = timeInSprint;
        }
    }

    public struct SwitchGameMode : Message
    {
        public readonly GameMode GameMode;

        public SwitchGameMode(GameMode gameMode)
        {
            GameMode = gameMode;
        }
    }
}
