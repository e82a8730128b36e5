using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The user's hand, for a player with no touch screen: each line typed on standard input is applied
/// at the next frames. "lua CODE" runs CODE in the Lua UI's state, as its buttons call the game;
/// "click PATH" taps the NGUI button of the active scene object at that path (OnClick); "tap" touches
/// the screen for a frame; "swipe up|down|left|right" drags across it.
/// </summary>
public static class Hand
{
	// What the hand does at the coming frames, one step a frame, in the order the lines came.
	static readonly Queue<Action> st_Steps = new Queue<Action>();

	/// <summary>Takes a typed line; false for one it does not know.</summary>
	public static bool Type(string strLine)
	{
		string[] words = strLine.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;
		string strArg = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
		case "lua":
			st_Steps.Enqueue(() => UI.ResourceManager.MainUIState.LuaDoString(strArg));
			return true;
		case "click":
			st_Steps.Enqueue(() =>
			{
				GameObject go = GameObject.Find(strArg);
				if (go == null) Console.WriteLine("click: no active object at " + strArg);
				else go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			});
			return true;
		case "tap":
			Drag(Vector3.zero);
			return true;
		case "swipe":
			Vector3 v = strArg == "up" ? Vector3.up : strArg == "down" ? Vector3.down : strArg == "left" ? Vector3.left : strArg == "right" ? Vector3.right : Vector3.zero;
			if (v == Vector3.zero) break;
			Drag(v * 100f);
			return true;
		}
		Console.WriteLine("Typed lines: lua CODE | click PATH | tap | swipe up|down|left|right");
		return false;
	}

	/// <summary>A touch in the middle of the screen, moved by vMove over the next frame, then lifted.</summary>
	static void Drag(Vector3 vMove)
	{
		Vector3 vFrom = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		st_Steps.Enqueue(() => { Input.mousePosition = vFrom; Input.MouseDown.Add(0); Input.MouseHeld.Add(0); });
		if (vMove != Vector3.zero)
			st_Steps.Enqueue(() => { Input.MouseDown.Clear(); Input.mousePosition = vFrom + vMove; });
		st_Steps.Enqueue(() => { Input.MouseDown.Clear(); Input.MouseHeld.Remove(0); Input.MouseUp.Add(0); });
		st_Steps.Enqueue(() => Input.MouseUp.Clear());
	}

	/// <summary>Does the hand's step for the coming frame.</summary>
	public static void Step()
	{
		if (st_Steps.Count > 0)
			st_Steps.Dequeue()();
	}

	public static void Clear() { st_Steps.Clear(); }
}
