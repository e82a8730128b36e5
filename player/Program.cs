using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start, doing what the Unity player does for this game: it starts the game-server and
/// resource-server stand-ins and points the game at them, registers what each scene and prefab
/// holds, loads the first scene (the one holding GameInit; or the scene named on the command line,
/// as the editor plays any scene) and runs frames of the engine loop, a frame to each step of real
/// time, until the game quits or the frame count given on the command line is reached. The lines
/// typed on standard input are the user's hand (see Hand). The game's log goes to the console.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 0;
		// Typed lines are read beside the loop, which takes those come by each frame.
		var typed = new ConcurrentQueue<string>();
		new Thread(() => { for (string s; (s = Console.In.ReadLine()) != null;) typed.Enqueue(s); }) { IsBackground = true }.Start();
		using (GameServer server = Start(args.Length > 1 ? args[1] : Scenes.First))
		{
			DateTime start = DateTime.UtcNow;
			while (!Engine.QuitRequested && (frames <= 0 || Time.frameCount < frames))
			{
				while (typed.TryDequeue(out string strLine))
					Hand.Type(strLine);
				Frame();
				TimeSpan wait = start.AddSeconds(Time.frameCount * Engine.FrameStep) - DateTime.UtcNow;
				if (wait > TimeSpan.Zero) Thread.Sleep(wait);
			}
			Console.WriteLine("Stopped after " + Time.frameCount + " frames" + (Engine.QuitRequested ? ": the game quit." : "."));
		}
		return 0;
	}

	/// <summary>The resource-server stand-in over the files the player serves (the additional data's zip), started once.</summary>
	static ResourceServer s_Resources;

	/// <summary>Starts the game as the player does, from the first scene or the one named; the caller runs the frames and stops the server.</summary>
	public static GameServer Start(string strScene = Scenes.First)
	{
		GameServer server = new GameServer();
		NetworkSetting.mServerUrl = server.Url;
		s_Resources = s_Resources ?? new ResourceServer(System.IO.Path.Combine(AppContext.BaseDirectory, "ResourceServer"));
		Scenes.AssetBundleZipUrl = s_Resources.Url;
		Hand.Clear();
		Scenes.Register();
		Engine.LoadScene(strScene);
		return server;
	}

	/// <summary>A frame of the player's loop: the hand's step, the engine's frame, then the physics engine's touches.</summary>
	public static void Frame()
	{
		Hand.Step();
		Engine.Frame();
		Touches.Play();
	}
}
