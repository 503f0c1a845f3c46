// The start: does the host's part as the Unity player would. It creates the scene object "Game" with
// GameMain and LuaManager on it, as the game's scene does, then runs frames until Application.Quit,
// an interrupt, or --frames N. Run from the repository root: dotnet run --project player [-- --frames N] [--data DIR]
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int frames = -1;
		string data = Path.Combine(Path.GetTempPath(), "game-player-data");
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--frames") frames = int.Parse(args[++i]);
			else if (args[i] == "--data") data = args[++i];
		}
		Directory.CreateDirectory(data);
		Application.persistentDataPath = Path.GetFullPath(data);
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; Application.Quit(); };

		GameObject game = new GameObject("Game");
		game.AddComponent<LuaManager>();
		game.AddComponent<GameMain>();
		PlayerLoop.Run(frames);
		// Leaving after --frames ends the run as a quit does: OnApplicationQuit stops the game's threads.
		if (!PlayerLoop.IsStopped) PlayerLoop.Quit();
		return 0;
	}
}
