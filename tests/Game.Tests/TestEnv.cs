using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>The engine stand-in is one process-wide state: each test starts from a clean one,
	/// in the repository root (where the code's relative paths resolve), with its own data folder.</summary>
	public static class TestEnv
	{
		public static string Root;

		public static string Reset()
		{
			if (Root == null)
			{
				string dir = AppContext.BaseDirectory;
				while (!File.Exists(Path.Combine(dir, "Game.sln"))) dir = Path.GetDirectoryName(dir);
				Root = dir;
			}
			Directory.SetCurrentDirectory(Root);
			PlayerLoop.Reset();
			string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(data);
			Application.persistentDataPath = data;
			return data;
		}

		/// <summary>Starts the game as player/ does: the scene object "Game" with LuaManager and GameMain,
		/// then frames until the start has run.</summary>
		public static GameObject StartGame(int frames = 3)
		{
			GameObject game = new GameObject("Game");
			game.AddComponent<LuaManager>();
			game.AddComponent<GameMain>();
			Frames(frames);
			return game;
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++) PlayerLoop.RunFrame();
		}
	}
}
