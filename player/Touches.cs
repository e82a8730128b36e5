using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The physics engine's touches, which the engine stand-in does not find: after each frame the
/// player plays those between the party's colliders and the world's, and between the world's
/// moving bodies.
/// </summary>
public static class Touches
{
	// The touches between the party's colliders and the others at the end of the last frame, and the
	// world's colliders that were there.
	static HashSet<(Collider, Collider)> st_Touching = new HashSet<(Collider, Collider)>();
	static HashSet<Collider> st_Present = new HashSet<Collider>();

	/// <summary>
	/// Each touch that began between the party's colliders and the world's (boxes overlapping, both
	/// on) sends OnTriggerEnter to both objects. The party's attack trigger meets everything; its
	/// hero's item trigger meets only items. A collider that has just appeared takes part from the
	/// next frame on, once its scripts have started and updated, as in the engine's step. The party's
	/// flying bullets (arrows, ballista spears) meet the monsters. The world's other colliders that
	/// move with a rigidbody (monsters, their bullets, rocks, props) meet each other's, those of
	/// another body.
	/// </summary>
	public static void Play()
	{
		DDPartySystem party = DDPartySystem.system;
		if (party == null || party.activeCharacter == null)
			return;
		Collider attack = party.m_AttackCollider.collider, item = party.activeCharacter.m_ItemTrigger;
		var bullets = Object.FindObjectsOfType<DDPlayerBullet>().Select(b => b.collider).Where(c => c != null).ToArray();
		var touching = new HashSet<(Collider, Collider)>();
		var present = new HashSet<Collider>();
		var bodies = new List<(Collider, Rigidbody)>();
		foreach (Collider world in Object.FindObjectsOfType<Collider>())
		{
			if (!world.enabled || world.transform.IsChildOf(party.transform) || world.transform.IsChildOf(party.activeCharacter.transform))
				continue;
			present.Add(world);
			if (!st_Present.Contains(world))
				continue;
			Rigidbody body = world.GetComponentInParent<Rigidbody>();
			if (body != null && !bullets.Contains(world))
				bodies.Add((world, body));
			foreach (Collider mine in bullets.Prepend(item).Prepend(attack))
			{
				if (mine == null || mine == world || !mine.enabled || !mine.gameObject.activeInHierarchy || !mine.bounds.Intersects(world.bounds))
					continue;
				if (mine == item && world.GetComponent<DDItem>() == null)
					continue;
				if (mine != attack && mine != item && world.GetComponent<Monster>() == null)
					continue;
				touching.Add((mine, world));
				if (st_Touching.Contains((mine, world)))
					continue;
				world.SendMessage("OnTriggerEnter", mine, SendMessageOptions.DontRequireReceiver);
				mine.SendMessage("OnTriggerEnter", world, SendMessageOptions.DontRequireReceiver);
			}
		}
		for (int i = 0; i < bodies.Count; i++)
			for (int j = i + 1; j < bodies.Count; j++)
			{
				var (a, aBody) = bodies[i];
				var (b, bBody) = bodies[j];
				if (aBody == bBody || !a.bounds.Intersects(b.bounds) || !touching.Add((a, b)) || st_Touching.Contains((a, b)))
					continue;
				a.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
				b.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
			}
		st_Touching = touching;
		st_Present = present;
	}
}
