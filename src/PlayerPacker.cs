using UnityEngine;

/// <summary>
/// Puts together a character model for the UI: the body named by its bone information, holding
/// its weapon, playing an action.
/// </summary>
public class PlayerPacker
{
	static PlayerPacker st_Instance;

	public static PlayerPacker getInstance()
	{
		if (st_Instance == null)
			st_Instance = new PlayerPacker();
		return st_Instance;
	}

	/// <summary>
	/// Replaces parent's model with the body "Prefabs/Role/{boneInfo}" and the weapon
	/// "Prefabs/Role/Weapon_{weaponId}" under it, and plays action actId (-1 plays none).
	/// </summary>
	public GameObject BuildRole(GameObject parent, string boneInfo, int actId, int weaponId)
	{
		Transform old = parent.transform.Find("Role");
		if (old != null)
			Object.Destroy(old.gameObject);

		GameObject role = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Role/" + boneInfo));
		role.name = "Role";
		role.transform.parent = parent.transform;
		role.transform.localPosition = Vector3.zero;
		role.layer = parent.layer;

		GameObject weapon = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Role/Weapon_" + weaponId));
		weapon.name = "Weapon";
		weapon.transform.parent = role.transform;
		weapon.transform.localPosition = Vector3.zero;

		Animation anim = role.GetComponent<Animation>();
		if (actId >= 0 && anim != null)
			anim.Play("act_" + actId);
		return role;
	}
}
