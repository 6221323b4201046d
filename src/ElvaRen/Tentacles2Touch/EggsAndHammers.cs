/*
 * Manages the egg-and-hammer collectibles: each owned egg gets a crack time after which its hammer
 * is granted, a local notification for that moment, a way to crack the egg into a reward, and one
 * random pickup spawned along the level sections. Crack times live in the save game per egg key
 * EggLvl1..EggLvl7, where DateTime.MinValue means no timer. Notification identifiers live in
 * PlayerPrefs under the egg's name, where an empty string means none is scheduled. AwardEgg starts
 * a timer from a refreshed server time, and CheckEggTimerAndAward later sends AwardHammer once
 * that time has passed, whose handler clears the timer and notification.
 */
using UnityEngine;
using ElvaRen.Framework;
using VoxelBusters.NativePlugins;
using System.Collections.Generic;
using System;
using ElvaRen.LevelSections;
using ElvaRen.Messages.Tentacles2Touch.UIMessages;
using ElvaRen.Messages.Tentacles2Touch.BrainCloudMessages;
using ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using UnityEngine.SceneManagement;

namespace ElvaRen.Tentacles2Touch
{
	public class EggsAndHammers : MonoSingleton<EggsAndHammers>
	{
		/// <summary>
		/// The single pickup now in the level, set by PlacePickup; it is destroyed before each new
		/// randomization and on every scene load, so at most one is tracked.
		/// </summary>
		private ItemPickup spawnedEggOrHammer;
		/// <summary>
		/// Scratch list rebuilt by FillPickupLocations on every RandomizePickupsInSections call;
		/// the capacity of 100 only presizes it.
		/// </summary>
		private readonly List<PickupLocaltion> pickupLocations = new List<PickupLocaltion>(100);

		/// <summary>
		/// Pairs a spawn point with its section so the section's difficulty can drive the item
		/// choice.
		/// </summary>
		private struct PickupLocaltion
		{
			public readonly EggAndHammerPickupPosition Location;
			public readonly LevelSection Section;

			public PickupLocaltion(EggAndHammerPickupPosition localtion, LevelSection section)
			{
				Location = localtion;
				Section = section;
			}
		}

		#region UNITY API METHODS

		protected override void Awake()
		{
			base.Awake();

			// Subscribes to scene loads so a leftover pickup gets destroyed, registers the award
			// handlers tied to this game object, and clears delivered notifications at startup.
			OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);

			SceneManager.sceneLoaded += OnSceneLoaded;
			MessageSystem.Register<AwardEgg>(AwardEgg, gameObject);
			MessageSystem.Register<AwardHammer>(AwardHammer, gameObject);
			NPBinding.NotificationService.ClearNotifications();
		}

		#endregion

		#region PUBLIC METHODS

		/// <summary>
		/// Cancels every scheduled local notification and blanks each egg's stored identifier, so
		/// later checks see none scheduled; save-game crack times are left as they are.
		/// </summary>
		public void CancelAllNotifications()
		{
			NPBinding.NotificationService.CancelAllLocalNotification();
			foreach (ItemTypeEgg egg in ItemLibrary.Instance.Eggs)
			{
				PlayerPrefs.SetString(egg.name, string.Empty);
			}
		}

		/// <summary>
		/// Passes addCrackTime false because eggTime is already the crack time, so DaysToHatch is
		/// not added a second time.
		/// </summary>
		public void RescheduleEggHammerNotification(ItemTypeEgg egg, DateTime eggTime)
		{
			SetEggTimer(egg, eggTime, false);
		}

		/// <summary>
		/// A stored identifier is cancelled and blanked; the crack time is then reset to MinValue,
		/// which GetCrackTime reads as no timer. Keys outside EggLvl1..7 leave the save untouched,
		/// and a null save game skips the reset.
		/// </summary>
		public void RemoveEggHammerNotification(ItemTypeEgg egg)
		{
			if (egg == null) return;

			var identifier = PlayerPrefs.GetString(egg.name, string.Empty);
			if (identifier != string.Empty)
			{
				NPBinding.NotificationService.CancelLocalNotification(identifier);
				PlayerPrefs.SetString(egg.name, string.Empty);
			}

			if (SessionHandler.Instance.SaveGame != null)
			{
				switch (egg.BrainCloudKey)
				{
					case "EggLvl1":
						SessionHandler.Instance.SaveGame.EggLvl1Time = DateTime.MinValue;
						break;
					case "EggLvl2":
						SessionHandler.Instance.SaveGame.EggLvl2Time = DateTime.MinValue;
						break;
					case "EggLvl3":
						SessionHandler.Instance.SaveGame.EggLvl3Time = DateTime.MinValue;
						break;
					case "EggLvl4":
						SessionHandler.Instance.SaveGame.EggLvl4Time = DateTime.MinValue;
						break;
					case "EggLvl5":
						SessionHandler.Instance.SaveGame.EggLvl5Time = DateTime.MinValue;
						break;
					case "EggLvl6":
						SessionHandler.Instance.SaveGame.EggLvl6Time = DateTime.MinValue;
						break;
					case "EggLvl7":
						SessionHandler.Instance.SaveGame.EggLvl7Time = DateTime.MinValue;
						break;
				}
			}
		}

		/// <summary>
		/// Nothing is consumed unless both the egg and its hammer are in the vault; otherwise it
		/// returns null. On success it clears the timer and notification, consumes both items,
		/// builds the reward and broadcasts CrackEgg.
		/// </summary>
		public BaseReward CrackEgg(ItemTypeEgg egg)
		{
			if (egg == null) return null;
			
			Log.Info("Crack egg {0} with {1}", egg.Key, egg.HammerKeyBC);

			if (IdentityHandler.Vault.Has(egg.Key) && IdentityHandler.Vault.Has(egg.HammerKeyBC))
			{
				RemoveEggHammerNotification(egg);
				IdentityHandler.Vault.Consume(egg.BrainCloudKey);
				IdentityHandler.Vault.Consume(egg.HammerKeyBC);

				BaseReward reward = egg.GenerateReward();
				MessageSystem.Send(new CrackEgg(egg.BrainCloudKey));
				return reward;
			}
			return null;
		}

		/// <summary>
		/// Unknown keys read as MinValue. A MinValue time starts a new timer from the last server
		/// time plus DaysToHatch, and SetEggTimer's return is passed on. That return is the
		/// notification time, or MinValue when the egg isn't owned, its hammer already is, or the
		/// time has passed, so callers can still get MinValue. Unlike RemoveEggHammerNotification,
		/// this assumes the save game is loaded.
		/// </summary>
		public DateTime GetCrackTime(ItemTypeEgg egg)
		{
			DateTime saveCrackTime;
			switch (egg.BrainCloudKey)
			{
				case "EggLvl1":
					saveCrackTime = SessionHandler.Instance.SaveGame.EggLvl1Time; 
					break;
				case "EggLvl2":
					saveCrackTime = SessionHandler.Instance.SaveGame.EggLvl2Time; 
					break;
				case "EggLvl3":
					saveCrackTime = SessionHandler.Instance.SaveGame.EggLvl3Time; 
					break;
				case "EggLvl4":
					saveCrackTime = SessionHandler.Instance.SaveGame.EggLvl4Time; 
					break;
				case "EggLvl5":
					saveCrackTime = SessionHandler.Instance.SaveGame.EggLvl5Time; 
					break;
				case "EggLvl6":
					saveCrackTime = SessionHandler.Instance.SaveGame.EggLvl6Time; 
					break;
				case "EggLvl7":
					saveCrackTime = SessionHandler.Instance.SaveGame.EggLvl7Time; 
					break;
				default:
					saveCrackTime = DateTime.MinValue;
					break;
			}
			if (saveCrackTime == DateTime.MinValue)
			{
				saveCrackTime = SetEggTimer(egg, BrainCloudHelper.Instance.lastServerTime, true);
			}
			return saveCrackTime;
		}
		/// <summary>
		/// Stores the time only for keys EggLvl1..7 and returns it unchanged either way.
		/// </summary>
		private DateTime SetCrackTime(ItemTypeEgg egg, DateTime eggTime)
		{
			switch (egg.BrainCloudKey)
			{
				case "EggLvl1":
					SessionHandler.Instance.SaveGame.EggLvl1Time = eggTime;
					break;
				case "EggLvl2": 
					SessionHandler.Instance.SaveGame.EggLvl2Time = eggTime; 
					break;
				case "EggLvl3":
					SessionHandler.Instance.SaveGame.EggLvl3Time = eggTime; 
					break;
				case "EggLvl4":
					SessionHandler.Instance.SaveGame.EggLvl4Time = eggTime; 
					break;
				case "EggLvl5":
					SessionHandler.Instance.SaveGame.EggLvl5Time = eggTime; 
					break;
				case "EggLvl6":
					SessionHandler.Instance.SaveGame.EggLvl6Time = eggTime; 
					break;
				case "EggLvl7":
					SessionHandler.Instance.SaveGame.EggLvl7Time = eggTime; 
					break;
			}
			return eggTime;
		}

		/// <summary>
		/// More than one whole day shows days, for example 2 days 5 hours gives "2d". Exactly one
		/// day falls to hours: 1 day 5 h 30 min is 29.5 hours, which rounds up to "30h". Under an
		/// hour it shows m:ss with padded seconds, for example 4 min 7 s gives "4:07". Negative
		/// spans show "0:00".
		/// </summary>
		public string TimeSpanToEggTime(TimeSpan timeTillEggCracks)
		{
			if (timeTillEggCracks.Days > 1)
			{
				return Mathf.CeilToInt(timeTillEggCracks.Days).ToString("##") + "d";
			}
			if (timeTillEggCracks.TotalHours >= 1)
			{
				return Mathf.CeilToInt((float)timeTillEggCracks.TotalHours).ToString("##") + "h";
			}
			if (timeTillEggCracks.TotalSeconds < 0)
			{
				return "0:00";
			}
			if (timeTillEggCracks.Seconds < 10)
			{
				return timeTillEggCracks.Minutes + ":0" + timeTillEggCracks.Seconds;
			}
			return timeTillEggCracks.Minutes + ":" + timeTillEggCracks.Seconds;
		}

		/// <summary>
		/// Returns -1 second when no crack time can be had. Otherwise it subtracts the
		/// server-adjusted local now from the crack time in local time: crack at 12:00, now 11:00
		/// and a +10 min difference leaves 50 minutes.
		/// </summary>
		public TimeSpan GetEggTimerLeft(ItemTypeEgg egg)
		{
			DateTime eggCrackTime = GetCrackTime(egg);

			if (eggCrackTime == DateTime.MinValue)
			{ 
				return TimeSpan.FromSeconds(-1);
			}
			
			var timeTillEggCracks = eggCrackTime.ToLocalTime() - (DateTime.Now + ServerTime.Instance.TimeDifference);
			return timeTillEggCracks;
		}

		/// <summary>
		/// Only an owned egg without its hammer is checked. Once its crack time is earlier than
		/// serverTime, the hammer is awarded and the bonus popup is sent. Before that, the
		/// notification is rescheduled only when no identifier is stored, for example after
		/// CancelAllNotifications. An egg that isn't owned has any leftover timer and notification
		/// cleared.
		/// </summary>
		public void CheckEggTimerAndAward(ItemTypeEgg egg, DateTime serverTime)
		{
			if (IdentityHandler.Vault.Has(egg.name))
			{
				if (!IdentityHandler.Vault.Has(egg.HammerKeyBC))
				{
					DateTime eggTime = GetCrackTime (egg);
					Debug.Log ("Checking Timer:" + eggTime.ToString () + " : " + serverTime.ToString ());
					if (eggTime < serverTime)
					{
						GlobalLocalizationsManager localizationManager = GlobalLocalizationsManager.Instance;
						ItemTypeHammer hammer = ItemLibrary.Item<ItemTypeHammer>(egg.HammerKeyBC);
						MessageSystem.Send(new AwardHammer(hammer.name));
						MessageSystem.Send(new ShowEggHatchHammerBonus(
							localizationManager.EggHatchHammerBonus, 
							localizationManager.EggHatchHammerBonusText,
							localizationManager.BasicOK,
							egg, 
							hammer));
					}
					else
					{
						if (PlayerPrefs.GetString(egg.name) == string.Empty)
						{
							RescheduleEggHammerNotification (egg, eggTime);
						}
					}
				}
			}
			else
			{
				RemoveEggHammerNotification(egg);
			}
		}

		/// <summary>
		/// Re-arms the notification from the stored, or newly started, crack time for eggs whose
		/// hammer isn't owned. SetEggTimer itself skips eggs that aren't owned.
		/// </summary>
		public void SetAllEggTimers()
		{
			foreach (ItemType item in ItemLibrary.Items(ItemCategory.Egg))
			{
				var egg = (ItemTypeEgg)item;

				if (!IdentityHandler.Vault.Has(egg.HammerKeyBC))
				{
					var eggCrackTime = GetCrackTime(egg);
					SetEggTimer(egg, eggCrackTime, false);
				}
				else
				{
					RemoveEggHammerNotification(egg);
				}
			}
		}

		/// <summary>
		/// Acts only for an owned egg whose hammer isn't owned, and returns MinValue otherwise. The
		/// removal has to come before SetCrackTime, because it resets the stored time to MinValue.
		/// With addCrackTime, serverTime is a start time plus DaysToHatch; without it, serverTime
		/// is already the crack time.
		/// </summary>
		public DateTime SetEggTimer(ItemTypeEgg egg, DateTime serverTime, bool addCrackTime=true)
		{
			if (IdentityHandler.Vault.Has(egg.name) && !IdentityHandler.Vault.Has(egg.HammerKeyBC))
			{
				RemoveEggHammerNotification(egg);
				if(addCrackTime)
				{
					SetCrackTime (egg, serverTime.AddDays (egg.DaysToHatch));
				}
				else
				{
					SetCrackTime (egg, serverTime);
				}
				var hammer = ItemLibrary.Item<ItemTypeHammer>(egg.HammerKeyBC);
				
				Log.Info("Setting an Egg Timer!");
				CrossPlatformNotification addedNotification = new CrossPlatformNotification();
				
				// The {Hammer} and {Egg} placeholders are filled with the items' names; the
				// Android ticker text below is the same string.
				addedNotification.AlertBody = GlobalLocalizationsManager.Instance.EggHatchHammerNotification.Text.Replace("{Hammer}", hammer.Name).Replace("{Egg}", egg.Name);
				
				// Android specific settings
				addedNotification.AndroidProperties = new CrossPlatformNotification.AndroidSpecificProperties();
				addedNotification.AndroidProperties.BadgeCount = 1;
				addedNotification.AndroidProperties.ContentTitle =  "Tentacles: Enter The Mind";
				addedNotification.AndroidProperties.TickerText =  GlobalLocalizationsManager.Instance.EggHatchHammerNotification.Text.Replace("{Hammer}", hammer.Name).Replace("{Egg}", egg.Name);
				addedNotification.AndroidProperties.Tag = string.Empty;
				addedNotification.AndroidProperties.LargeIcon = string.Empty;
				
				addedNotification.RepeatInterval = eNotificationRepeatInterval.NONE;
				
				DateTime notificationTime;
				// The reminder lands at the crack time just stored, in local time minus the server
				// offset in days.
				var reminder = serverTime.ToLocalTime().AddDays((addCrackTime ? egg.DaysToHatch : 0) -ServerTime.Instance.TimeDifference.TotalDays);
				// Only future times are scheduled, and the returned identifier is kept under the
				// egg's name so it can be cancelled later. Example: serverTime 10:00 UTC, two days
				// to hatch, local offset +1 h and no server difference fires two days later at
				// 11:00 local. A time already passed returns MinValue but keeps the stored crack
				// time.
				if(reminder > DateTime.Now)
				{
					//schedule notification and save the returned identifier for this schedule
					addedNotification.FireDate = reminder;
					var myNotificationIdentifier = NPBinding.NotificationService.ScheduleLocalNotification(addedNotification);
					notificationTime = reminder;
					PlayerPrefs.SetString(egg.name, myNotificationIdentifier);
					return notificationTime;
				}
				
				return DateTime.MinValue;
			}
			
			return DateTime.MinValue;
		}

		#endregion

		#region PRIVATE METHODS

		/// <summary>
		/// Owned eggs are ignored. On a successful server-time refresh the timer starts DaysToHatch
		/// days from that time. A failed refresh leaves no timer until GetCrackTime starts one from
		/// the last server time.
		/// </summary>
		private void AwardEgg(AwardEgg message)
		{
			if (!IdentityHandler.Vault.Has(message.EggItemKey))
			{
				ServerTime.Instance.UpdateServerTime (
					delegate (bool success, DateTime eggTime) 
					{
						if(success)
						{
							SetEggTimer(ItemLibrary.Item<ItemTypeEgg>(message.EggItemKey), eggTime);
						}
					});

				IdentityHandler.Vault.Give(message.EggItemKey);
			}
		}

		/// <summary>
		/// Owned hammers are ignored; otherwise the hammer's egg is found through EggKey, and its
		/// timer and notification are cleared before the hammer is given.
		/// </summary>
		private void AwardHammer(AwardHammer message)
		{
			if (!IdentityHandler.Vault.Has(message.HammerItemKey))
			{
				var hammer = ItemLibrary.Item<ItemTypeHammer>(message.HammerItemKey);
				var egg = ItemLibrary.Item<ItemTypeEgg>(hammer.EggKey);
				RemoveEggHammerNotification(egg);
			
				IdentityHandler.Vault.Give(message.HammerItemKey);
			}
		}

		/// <summary>
		/// The spawn type is picked by weight, and kiosk mode turns about half the picks into
		/// NoSpawn. A NoSpawn with no Egg or Hammer in the history becomes a coin flip between
		/// them. A NoSpawn or Hammer pick with two history entries and no NoSpawn among them is
		/// forced to a type that is missing, and Egg wins when both are missing. Example: history
		/// [Egg, Egg] with a NoSpawn pick yields Hammer.
		/// </summary>
		public void RandomizePickupsInSections(List<LevelSection> sections)
		{
			SaveGame saveGame = SessionHandler.Instance.SaveGame; //the list could get large, to not access singleton all the time we do it once.

			// Clears the previous pickup before the new choice.
			if (spawnedEggOrHammer)
			{
				Destroy(spawnedEggOrHammer.gameObject);
				spawnedEggOrHammer = null;
			}

			SaveGame.EggSpawnType spawnPickupType = GetRandomPickupType();
			if (Core.ConfigurationOverride.KioskMode && UnityEngine.Random.Range(0f, 100f) > 50f)
				spawnPickupType = SaveGame.EggSpawnType.NoSpawn;

			if (spawnPickupType == SaveGame.EggSpawnType.NoSpawn && !saveGame.eggSpawnHistory.Contains(SaveGame.EggSpawnType.Egg) && !saveGame.eggSpawnHistory.Contains(SaveGame.EggSpawnType.Hammer))
			{
				bool flipacoin = UnityEngine.Random.Range(0, 2) == 0;
				if (flipacoin)
				{
					spawnPickupType = SaveGame.EggSpawnType.Egg;
				}
				else
				{
					spawnPickupType = SaveGame.EggSpawnType.Hammer;
				}
			}

			if (spawnPickupType == SaveGame.EggSpawnType.NoSpawn || spawnPickupType == SaveGame.EggSpawnType.Hammer)
			{
				if (saveGame.eggSpawnHistory.Count >= 2 && !saveGame.eggSpawnHistory.Contains(SaveGame.EggSpawnType.NoSpawn))
				{
					if (!saveGame.eggSpawnHistory.Contains(SaveGame.EggSpawnType.Hammer))
					{
						spawnPickupType = SaveGame.EggSpawnType.Hammer;
					}
					if (!saveGame.eggSpawnHistory.Contains(SaveGame.EggSpawnType.Egg))
					{
						spawnPickupType = SaveGame.EggSpawnType.Egg;
					}
					// note: if hammer & egg not in list, the last else code path gets triggered
				}
			}

			// When a forced spawn point or an empty section list decides the outcome,
			// FillPickupLocations records the history itself; the chosen type is dropped and only
			// the trim runs here.
			if (FillPickupLocations(sections, saveGame))
			{
				if (saveGame.eggSpawnHistory.Count > 2)
				{
					saveGame.eggSpawnHistory.RemoveAt(0);
				}
				return;
			}

			// A uniform pick among every spawn point of every section.
			int pickupLocation = UnityEngine.Random.Range(0, pickupLocations.Count);
			switch (spawnPickupType)
			{
				case SaveGame.EggSpawnType.Egg:
					PlaceItem(pickupLocations[pickupLocation].Location, ItemCategory.Egg, pickupLocations[pickupLocation].Section.difficulty);
					saveGame.eggSpawnHistory.Add(SaveGame.EggSpawnType.Egg);
					break;
				case SaveGame.EggSpawnType.Hammer:
					PlaceItem(pickupLocations[pickupLocation].Location, ItemCategory.Hammer, pickupLocations[pickupLocation].Section.difficulty);
					saveGame.eggSpawnHistory.Add(SaveGame.EggSpawnType.Hammer);
					break;
				case SaveGame.EggSpawnType.ReviveToken:
					PlaceReviveToken(pickupLocations[pickupLocation].Location);
					saveGame.eggSpawnHistory.Add(SaveGame.EggSpawnType.ReviveToken);
					break;
				case SaveGame.EggSpawnType.NoSpawn:
					saveGame.eggSpawnHistory.Add(SaveGame.EggSpawnType.NoSpawn);
					break;
			}
			
			// Drops the oldest entry once more than two are held, so the checks above look at
			// recent outcomes.
			if (saveGame.eggSpawnHistory.Count > 2)
			{
				saveGame.eggSpawnHistory.RemoveAt(0);
			}
		}

		/// <summary>
		/// Roulette pick over the weights in the order Egg, Hammer, ReviveToken, NoSpawn. Example:
		/// weights 2, 1, 1 and 6 total 10, and a pick of 2.5 passes Egg's 2 but is under 3, so it
		/// gives Hammer.
		/// </summary>
		private SaveGame.EggSpawnType GetRandomPickupType()
		{
			float totalWeight = TweakableData.Instance.spawnEggBetweenPitstopsWeight + TweakableData.Instance.spawnHammerBetweenPitstopsWeight + GetReviveTokenSpawnPropability() + TweakableData.Instance.spawnNothingBetweenPistopsWeight;
			float pickWeight = UnityEngine.Random.Range(0f, totalWeight);

			float currentPickWeight = TweakableData.Instance.spawnEggBetweenPitstopsWeight;
			if (pickWeight < currentPickWeight)
			{
				return SaveGame.EggSpawnType.Egg;
			}
			currentPickWeight += TweakableData.Instance.spawnHammerBetweenPitstopsWeight;
			if (pickWeight < currentPickWeight)
			{
				return SaveGame.EggSpawnType.Hammer;
			}
			currentPickWeight += GetReviveTokenSpawnPropability();
			if (pickWeight < currentPickWeight)
			{
				return SaveGame.EggSpawnType.ReviveToken;
			}
			return SaveGame.EggSpawnType.NoSpawn; // else
		}

		/// <summary>
		/// Spawn points are collected in section order. The first point marked as forced places its
		/// item (egg, then hammer, then revive token checked per point), records history and
		/// returns true, leaving the list partial. With no points at all it records NoSpawn and
		/// returns true. false tells the caller to pick at random from the full list.
		/// </summary>
		private bool FillPickupLocations(List<LevelSection> sections, SaveGame saveGame)
		{
			pickupLocations.Clear();
			for (int i = 0; i < sections.Count; i++)
			{
				LevelSection section = sections[i];
				for (int j = 0; j < sections[i].eggAndHammerPositions.Count; j++)
				{
					EggAndHammerPickupPosition location = section.eggAndHammerPositions[j];
					pickupLocations.Add(new PickupLocaltion(location, section));
					
					if (location.forceEggHere)
					{
						saveGame.eggSpawnHistory.Add(SaveGame.EggSpawnType.Egg);
						PlaceItem(location, ItemCategory.Egg, section.difficulty);
						return true;
					}
					else if (location.forceHammerHere)
					{
						saveGame.eggSpawnHistory.Add(SaveGame.EggSpawnType.Hammer);
						PlaceItem(location, ItemCategory.Hammer, section.difficulty);
						return true;
					}
					else if (location.forceReviveTokenHere)
					{
						saveGame.eggSpawnHistory.Add(SaveGame.EggSpawnType.ReviveToken);
						PlaceReviveToken(location);
						return true;
					}
				}
			}

			if (pickupLocations.Count == 0)
			{
				saveGame.eggSpawnHistory.Add(SaveGame.EggSpawnType.NoSpawn);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Scales the revive-token weight by the modifier evaluated at the number of tokens held;
		/// for example a modifier of 0.5 at three tokens turns a weight of 4 into 2.
		/// </summary>
		private float GetReviveTokenSpawnPropability()
		{
			float spawnProbabilityModifier = TweakableData.Instance.spawnReviveTokenStockpileModifier.Evaluate(IdentityHandler.Vault.Count(ItemLibrary.Instance.ReviveToken.BrainCloudKey));
			return TweakableData.Instance.spawnReviveTokenBetweenPistopsWeight * spawnProbabilityModifier;
		}

		/// <summary>
		/// Drops the pickup on any scene load so no pickup from the previous level stays
		/// referenced.
		/// </summary>
		private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			if (spawnedEggOrHammer)
			{
				Destroy(spawnedEggOrHammer.gameObject);
				spawnedEggOrHammer = null;
			}
		}
		
		private void PlaceReviveToken(EggAndHammerPickupPosition position)
		{
			PlacePickup(ItemLibrary.Instance.ReviveToken, position);
		}

		/// <summary>
		/// If no item is found for the category and difficulty, it logs and places nothing, but the
		/// caller still records the type in the history.
		/// </summary>
		private void PlaceItem(EggAndHammerPickupPosition position, ItemCategory category, float difficulty)
		{
			var item = ItemLibrary.GetRandomItemFromDifficulty(category, 0, difficulty);
			if (item == null)
			{
				Debug.LogError("Hammer GetRandomItemFromRarity is null. difficulty: " + difficulty, position);
				return;
			}
			PlacePickup(item, position);
		}

		/// <summary>
		/// Parents the instance to the spawn point and zeroes its local pose so it sits exactly on
		/// the point. Toggling it inactive then active runs its components' OnDisable and OnEnable.
		/// </summary>
		private void PlacePickup(ItemType item, EggAndHammerPickupPosition position)
		{
			Transform pickup = ((GameObject)Instantiate(item.pickupPrefab, position.transform.position, position.transform.rotation)).transform;
			pickup.parent = position.transform;
			spawnedEggOrHammer = pickup.GetComponent<ItemPickup>();
			spawnedEggOrHammer.transform.localPosition = Vector3.zero;
			spawnedEggOrHammer.transform.localRotation = Quaternion.identity;
			spawnedEggOrHammer.gameObject.SetActive(false);
			spawnedEggOrHammer.gameObject.SetActive(true);
		}

		#endregion
	}
}
