/*
 * Coordinates the bomb, shield and bezerk power buttons through messages. Sprint resets hide them.
 * Vault changes and leaving the pitstop refresh their data. Swipe progress moves ready buttons
 * through swipeFractionButtonScale. A Lemmy spawn reinitializes the buttons and then hides them.
 */
using ElvaRen.Framework;
using ElvaRen.LevelSections;
using static ElvaRen.Messages.CommerceMessages;
using ElvaRen.Messages.Fabric;
using ElvaRen.Messages.Tentacles2Touch.InputMessages;
using ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using ElvaRen.Messages.Tentacles2Touch.SprintFlow;
using ElvaRen.Tentacles2Touch;


using UnityEngine;

public class PowerHUD : MonoBehaviour
{
	public PowerHUDButton bombButton;

	public PowerHUDButton shieldButton;

	public PowerHUDButton bezerkButton;

    /// <summary>
    /// Maps a swipe fraction to the value passed to SwipePosition. With a linear 0-to-1 curve, a
    /// fraction of 0.5 passes 0.5.
    /// </summary>
    public AnimationCurve swipeFractionButtonScale;

    private void Start()
	{
        MessageSystem.Register<VaultChanged>(OnVaultChanged, gameObject);
        MessageSystem.Register<LemmySpawned>(LemmySpawned, gameObject);
        MessageSystem.Register<ExitPitStop>(OnExitPitstop, gameObject);
        MessageSystem.Register<PowerSwipeUpdated>(OnSwipeUpdated, gameObject);
        MessageSystem.Register<ResetSprintFlow>(ResetSprint, gameObject);
    }

    private void ResetSprint(ResetSprintFlow message)
    {
        bombButton.Hide();
        shieldButton.Hide();
        bezerkButton.Hide();
    }

    private void OnSwipeUpdated(PowerSwipeUpdated message)
    {
        // Buttons that are not ready ignore swipe progress.
        if(bombButton.IsReady) bombButton.SwipePosition(swipeFractionButtonScale.Evaluate(message.bombFraction));
        if (shieldButton.IsReady) shieldButton.SwipePosition(swipeFractionButtonScale.Evaluate(message.shieldFraction));
        if (bezerkButton.IsReady) bezerkButton.SwipePosition(swipeFractionButtonScale.Evaluate(message.bezerkFraction));
    }

    private void OnVaultChanged(VaultChanged message)
    {
        bombButton.UpdateHUDData();
        shieldButton.UpdateHUDData();
        bezerkButton.UpdateHUDData();
    }

    private void OnExitPitstop(ExitPitStop message)
    {
        // Data is refreshed on leaving the pitstop as well as on vault changes.
        bombButton.UpdateHUDData();
        shieldButton.UpdateHUDData();
        bezerkButton.UpdateHUDData();
    }

    private void LemmySpawned(LemmySpawned message)
	{
		// Each button is reinitialized before being hidden, so it restarts hidden.
		bombButton.ReInit();
		shieldButton.ReInit();
		bezerkButton.ReInit();
		bombButton.Hide();
		shieldButton.Hide();
		bezerkButton.Hide();
	}
}
