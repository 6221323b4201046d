/*
 * Signals without data for level and pit stop events; Core and CampaignFlow track state from
 * EnterPitStop and ExitPitStop.
 */
using ElvaRen.Framework;

namespace ElvaRen.Messages.Tentacles2Touch.LevelMessages
{
    public struct OnFinishLevel : Message
    {
    }

    public struct EnterPitStop : Message
    {
    }

    public struct ExitPitStop : Message
    {
    }

    public struct ExitFirstPitStop : Message
    {
    }

    public struct OnShopShuffleDone : Message
    {
    }

    public struct OnEnterPitstopMainMenu : Message
    {
    }
}
