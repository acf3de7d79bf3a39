using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays in a new session of the host's own scene, with its prefs in a file of its own;
/// nothing answers the internet-time address, so the game's local-time path runs unless a test
/// serves the time itself.
/// </summary>
public abstract class Session : IDisposable
{
	protected const string NoServer = "http://127.0.0.1:9/";
	protected readonly string prefsFile = Path.GetTempFileName();

	protected Session()
	{
		GoogleMobileAds.Api.AdService.noFill = false;
		UnityEngine.Random.InitState(7);
		Host.Start(prefsFile, NoServer);
	}

	public void Dispose()
	{
		Assert.Empty(Engine.exceptions);
		File.Delete(prefsFile);
	}

	/// <summary>Quits and starts again on the saved prefs, after setup has changed them as time away would.</summary>
	protected void Restart(Action setup = null, string timeUrl = NoServer)
	{
		Assert.Null(Host.Run("quit"));
		Assert.Empty(Engine.exceptions);
		if (setup != null)
		{
			PlayerPrefs.UseFile(prefsFile);
			setup();
			PlayerPrefs.Save();
		}
		Host.Start(prefsFile, timeUrl);
	}

	protected static string Ago(double seconds)
	{
		return DateTime.Now.AddSeconds(-seconds).ToBinary().ToString();
	}

	protected static void Run(params string[] commands)
	{
		foreach (string command in commands) Assert.Equal("", Host.Run(command));
	}

	/// <summary>Runs a command and returns what the game printed meanwhile.</summary>
	protected static string Printed(string command)
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		Run(command);
		Console.SetOut(console);
		return output.ToString();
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

	protected static int Crystals { get { return Pet.CustomCurrencyData.Instance.currentValue; } }

	protected static GameController Game { get { return GameController.Instance; } }

	protected static void StartRound()
	{
		Run("click Play", "wait 2.6");
		Assert.True(Shown("Game"));
	}

	/// <summary>Paints the first count segments of the picture in their own colours.</summary>
	protected static void Paint(int count)
	{
		for (int i = 1; i <= count; i++) Run("click Palette/" + i, "click Picture/" + Game.currentToy.name + "/S" + i);
	}
}
