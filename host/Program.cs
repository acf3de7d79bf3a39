// Starts the game and reads commands from standard input, one a line.
// Settings: --prefs FILE (or GAME_PREFS; default player.prefs), --time-url URL (or GAME_TIME_URL;
// default http://127.0.0.1:8080/).
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		string prefs = Setting(args, "--prefs", "GAME_PREFS", "player.prefs");
		string timeUrl = Setting(args, "--time-url", "GAME_TIME_URL", "http://127.0.0.1:8080/");
		Host.Start(prefs, timeUrl);
		Console.WriteLine("Ready. Commands: click NAME, type NAME TEXT, wait SECONDS, show [NAME], pause, resume, quit");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			string output = Host.Run(line);
			if (output == null) return;
			if (output != "") Console.WriteLine(output);
		}
		Host.Run("quit");
	}

	static string Setting(string[] args, string flag, string variable, string fallback)
	{
		int i = Array.IndexOf(args, flag);
		if (i >= 0 && i + 1 < args.Length) return args[i + 1];
		return Environment.GetEnvironmentVariable(variable) ?? fallback;
	}
}
