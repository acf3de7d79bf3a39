using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays in a new session of the host's own scene; nothing answers the internet-time
/// address, so the game's local-time path runs unless a test serves the time itself.
/// </summary>
public abstract class Session : IDisposable
{
	protected Session()
	{
		GoogleMobileAds.Api.AdService.noFill = false;
		UnityEngine.Random.InitState(7);
		Host.Start(null, "http://127.0.0.1:9/");
	}

	public void Dispose()
	{
		Assert.Empty(Engine.exceptions);
	}

	protected static void Run(params string[] commands)
	{
		foreach (string command in commands) Assert.Equal("", Host.Run(command));
	}

	protected static GameObject Find(string name)
	{
		GameObject go = Host.Find(name);
		Assert.True(go != null, "no active object " + name);
		return go;
	}

	protected static string Text(string name)
	{
		return Find(name).GetComponent<UILabel>().text;
	}

	protected static bool Shown(string name)
	{
		return Host.Find(name) != null;
	}

	protected static int Coins { get { return RewardedVideoController.Instance.currency; } }
}
