/*
 * Builds HUD and widget components with Make, wires their fields, then drives them through
 * MessageSystem messages, save and vault changes, and Engine.RunFrames before asserting on labels,
 * sliders, scales, active flags and time. Each test sets its own state; the order inside a test
 * matters, since components react either to a sent message or only after frames have run.
 */
using System.Globalization;
using ElvaRen.Framework;
using ElvaRen.LevelSections;
using ElvaRen.Messages.Fabric.VolumeMessages;
using ElvaRen.Messages.Tentacles2Touch.InputMessages;
using ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using ElvaRen.Messages.Tentacles2Touch.WindowsMessages;
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using Xunit;

public class WidgetTests : GameTest
{
	[Fact]
	public void TheMultiplierHudFollowsTheScoreMultiplier()
	{
		AnimatedPanel panel = Make<AnimatedPanel>();
		UILabel label = Make<UILabel>();
		UISlider slider = Make<UISlider>();
		RealTimeAnimation gain = Make<RealTimeAnimation>();
		AnimationClip clip = new AnimationClip();
		Make<MultiplierHUD>(h =>
		{
			Set(h, "multiplierLabel", label);
			Set(h, "sliderA", slider);
			Set(h, "gainAnimator", gain);
			Set(h, "gainAnimation", clip);
			Set(h, "owningPanel", panel);
			Set(h, "coolDownCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
		});
		// One multiplier increase raises the label to "2"; fifteen 0.1 s frames then advance 1.5
		// s, and the slider is read mid cool-down.
		MessageSystem.Send(new IncreaseMultiplier());
		Engine.RunFrames(15, 0.1f);

		Assert.Equal("2", label.text);
		Assert.False(panel.IsClosed);
		Assert.Same(clip, gain.CurrentClip);
		Assert.Equal(0.3f, slider.value, 3);
		// Forty more frames add 4 s, which must be long enough for the multiplier to fall back to
		// "1".
		Engine.RunFrames(40, 0.1f);
		Assert.Equal("1", label.text);
	}

	[Fact]
	public void PowerButtonsAreHiddenForANewLemmy_AndShowTheAmmoHeld()
	{
		PowerHUDButton[] buttons = new PowerHUDButton[3];
		string[] powers = { "PowerBomb", "PowerShield", "PowerBezerk" };
		for (int i = 0; i < 3; i++)
		{
			// Each lambda gets its own copy of the index, so a lambda run after the loop has moved
			// on still reads its own power name.
			int n = i;
			buttons[i] = Make<PowerHUDButton>(b => { b.power = Item<ItemTypePowerResource>(powers[n]); b.ammoLabel = Make<UILabel>(); });
		}
		Make<PowerHUD>(h =>
		{
			h.bombButton = buttons[0];
			h.shieldButton = buttons[1];
			h.bezerkButton = buttons[2];
			h.swipeFractionButtonScale = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 2));
		});
		// The frame runs before the bomb unlock and vault grant, so the ammo label must update
		// from those changes, not from start-up.
		Engine.RunFrames(1);
		Save.BombsUnlocked = true;
		IdentityHandler.Vault.Give("PowerBomb", 4);
		Assert.Equal("4", buttons[0].ammoLabel.text);

		// The scale curve runs from 1 to 2, so a 0.5 swipe expects its midpoint, 1.5, on the bomb
		// button, while the shield button stays at 1.
		MessageSystem.Send(new PowerSwipeUpdated(0.5f, 0.5f, 0.5f));
		Assert.Equal(1.5f, buttons[0].transform.localScale.x, 3);
		Assert.Equal(1f, buttons[1].transform.localScale.x, 3);

		MessageSystem.Send(new LemmySpawned());
		Assert.False(buttons[0].gameObject.activeSelf || buttons[2].gameObject.activeSelf);
	}

	[Fact]
	public void TheOnlineWidgetShowsTheNetworkStatus()
	{
		GameObject online = new GameObject("online"), offline = new GameObject("offline");
		// Reachability is set before the widget exists, so its first state comes from that check,
		// not from a message.
		BrainCloud.GameServer.SetReachableForTest(false);
		Make<OnlineStatusWidget>(w => { w._onlineObject = online; w._offlineObject = offline; });
		Assert.True(offline.activeSelf && !online.activeSelf);
		MessageSystem.Send(new NetworkStatusChanged(true));
		Assert.True(online.activeSelf && !offline.activeSelf);
	}

	[Fact]
	public void LabelsShowTierCountsPricesNamesVersionFpsAndSection()
	{
		UILabel cycle = Make<UILabel>(), tier = Make<UILabel>(), count = Make<UILabel>(), price = Make<UILabel>(), name = Make<UILabel>();
		Make<PitstopBanner>(b => { b.SleepCycleLabel = cycle; b.TierNameLabel = tier; });
		Make<ItemTypeCountToLabel>(l => { l.label = count; l.ItemType = Item<ItemType>("ReviveToken"); });
		Make<ItemTypePriceToLabel>(l => { l.label = price; l.ItemType = Item<ItemType>("BodyCrown"); });
		Make<NameToLabel>(l => l.label = name);
		UILabel version = Make<LabelBuildVersion>().GetComponent<UILabel>();
		UILabel fps = Make<LabelFPS>().GetComponent<UILabel>();
		UILabel section = Make<LabelSectionInfo>().GetComponent<UILabel>();
		// Before a level section is assigned, the section label shows a fixed placeholder.
		Engine.RunFrames(2, 0.05f);
		Assert.Equal("Current section not set", section.text);

		LevelSection.CurrentSection = Make<LevelSection>("Caves");
		LevelSection.CurrentSection.difficulty = 2;
		GameFlow.currentSprint = new Sprint { GameplayStartDuration = 3, totalDuration = 40 };
		IdentityHandler.Vault.Give("ReviveToken");
		Engine.RunFrames(1, 0.05f);

		// The fps label expects 20, matching the 0.05 s frame step.
		Assert.Equal(new[] { "Light Sleep 1", "Light Sleep", "4", "350", "Guest", "v1.0", "20" }, new[] { cycle.text, tier.text, count.text, price.text, name.text, version.text, fps.text });
		Assert.Equal("Sec: Caves diff: 2/43", section.text);
	}

	[Fact]
	public void TheMusicToggleAndTheMusicSettingFollowEachOther()
	{
		// The checkbox is taken from the toggle's own UIToggle component.
		UIToggle toggle = Make<MusicToggle>(t => t.checkbox = t.GetComponent<UIToggle>()).checkbox;
		float volume = -1;
		MessageSystem.Register<MusicVolumeChanged>(m => volume = m.NewVolume);
		Engine.RunFrames(1);
		Assert.True(toggle.value);
		toggle.value = false;
		Assert.False(FabricAudioManager.MusicOn);
		Assert.Equal(0, PlayerPrefs.GetInt("MusicOn", 1));
		Assert.Equal(0f, volume);
		MessageSystem.Send(new MusicVolumeChanged(0.7f));
		Assert.True(toggle.value && FabricAudioManager.MusicOn);

		// After the toggle's object is destroyed, a zero-volume message must leave the old
		// checkbox value unchanged.
		Object.DestroyImmediate(toggle.gameObject);
		MessageSystem.Send(new MusicVolumeChanged(0f));
		Assert.True(toggle.value);
	}

	[Fact]
	public void TheNotificationsToggleWritesTheSave()
	{
		UIToggle toggle = Make<NotificationsToggle>(t => t.checkbox = t.GetComponent<UIToggle>()).checkbox;
		Engine.RunFrames(1);
		Assert.True(toggle.value);
		toggle.value = false;
		Assert.False(Save.ToasNotificationsEnabled);
	}

	[Fact]
	public void ThePauseComponentStopsGameTimeWhileEnabled()
	{
		PauseGame pause = Make<PauseGame>();
		Engine.RunFrames(1);
		// The time is read after one frame, so the paused span is measured from a settled value.
		float before = Time.time;
		Engine.RunFrames(10);
		Assert.Equal(before, Time.time);
		pause.enabled = false;
		Engine.RunFrames(10);
		Assert.True(Time.time > before);
	}
}
