using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Ads;
using BrainCloud;
using ElvaRen.Framework;
using Facebook.Unity;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using VoxelBusters.NativePlugins;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the first scene does (a game object with Core), with its own
/// data folder and the stand-ins back at their defaults.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	/// <summary>
	/// What the game logged, from the start of the test.
	/// </summary>
	protected readonly List<string> Logged = new List<string>();

	protected GameTest()
	{
		Application.logMessageReceived += Record;
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
		GameServer.SetReachableForTest(true);
		UnityPurchasing.SetPaidForTest(false);
		RewardedAds.SetFilledForTest(false);
		OfferWall.SetOwedCoinsForTest(0);
		FB.SetUserForTest(null, null);
		PlayGamesPlatform.SetAccountForTest(null, null);
		NPBinding.NotificationService.CancelAllLocalNotification();
		Boot();
	}

	protected static SaveGame Save { get { return SessionHandler.Instance.SaveGame; } }

	/// <summary>
	/// A fresh start of the game on the data the last one left, with the player in the level.
	/// </summary>
	protected static void Boot()
	{
		Engine.Reset();
		((IDictionary)typeof(MessageSystem).GetField("handlers", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		new GameObject("Core").AddComponent<Core>();
		new GameObject("Lemmy").AddComponent<Lemmy>();
		Engine.RunFrames(3);
	}

	protected static void QuitAndBoot()
	{
		Engine.Quit();
		Boot();
	}

	protected static T Item<T>(string key) where T : ItemType
	{
		return ItemLibrary.Item<T>(key);
	}

	/// <summary>
	/// A game object in the scene carrying a new component of type T.
	/// </summary>
	protected static T Make<T>(string name = null) where T : Component
	{
		return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
	}

	/// <summary>
	/// A component set up as a scene holds it: its fields are set before it wakes.
	/// </summary>
	protected static T Make<T>(Action<T> setUp) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		T component = go.AddComponent<T>();
		setUp(component);
		go.SetActive(true);
		return component;
	}

	protected static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	private void Record(string text, string stackTrace, LogType type)
	{
		Logged.Add(text);
	}

	public void Dispose()
	{
		Application.logMessageReceived -= Record;
		Engine.Reset();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
		if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
	}
}
