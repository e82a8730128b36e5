using System;
using UnityEngine;

/// <summary>
/// The start, doing what the Unity player does for this game: it starts the game-server stand-in
/// and points the game at it, registers what each scene and prefab holds, loads the first scene
/// (the one holding GameInit; or the scene named on the command line, as the editor plays any
/// scene) and runs frames of the engine loop until the game quits or the frame count given on the
/// command line is reached. The game's log goes to the console.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 0;
		using (GameServer server = Start(args.Length > 1 ? args[1] : Scenes.First))
		{
			while (!Engine.QuitRequested && (frames <= 0 || Time.frameCount < frames))
				Engine.Frame();
			Console.WriteLine("Stopped after " + Time.frameCount + " frames" + (Engine.QuitRequested ? ": the game quit." : "."));
		}
		return 0;
	}

	/// <summary>Starts the game as the player does, from the first scene or the one named; the caller runs the frames and stops the server.</summary>
	public static GameServer Start(string strScene = Scenes.First)
	{
		GameServer server = new GameServer();
		NetworkSetting.mServerUrl = server.Url;
		Scenes.Register();
		Engine.LoadScene(strScene);
		return server;
	}
}
