using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's helpers over AMTween for the tweens that Lua drives: finding the object to move and
/// the points a tween starts from.
/// </summary>
public static class AMTweenExtend
{
	/// <summary>
	/// Finds the object named name below the scene roots, inactive ones included, searching at most
	/// max levels deep (max of 0 or less searches every level).
	/// </summary>
	public static GameObject GameObjectFind(string name, int max)
	{
		List<Transform> level = new List<Transform>();
		foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
		{
			if (go.transform.parent == null)
				level.Add(go.transform);
		}
		for (int depth = 0; level.Count > 0 && (max <= 0 || depth <= max); depth++)
		{
			List<Transform> next = new List<Transform>();
			foreach (Transform t in level)
			{
				if (t.name == name)
					return t.gameObject;
				foreach (Transform child in t)
					next.Add(child);
			}
			level = next;
		}
		return null;
	}

	/// <summary>
	/// The position of the object at path (a scene path such as "UI Root/Panel"), raised by offsetY.
	/// An unknown path gives the origin raised by offsetY.
	/// </summary>
	public static Vector3 AWTweenGetVector3(string path, int offsetY)
	{
		GameObject go = GameObject.Find(path);
		Vector3 v = go == null ? Vector3.zero : go.transform.position;
		v.y += offsetY;
		return v;
	}

	/// <summary>
	/// Puts go where its tween starts, raised by offsetY: tweenType 0 starts at the object at
	/// path, any other type at targetPos.
	/// </summary>
	public static void AWTweenSetInitPos(GameObject go, int tweenType, int offsetY, string path, Vector3 targetPos)
	{
		Vector3 start = tweenType == 0 ? AWTweenGetVector3(path, 0) : targetPos;
		start.y += offsetY;
		go.transform.position = start;
	}
}
