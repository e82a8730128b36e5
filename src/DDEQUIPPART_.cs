/*
 * Equipment slot indices HEAD_ to WEAPON_ (0–3); EQUIP_MAX_ = 4 counts the slots.
 */
using UnityEngine;

public enum DDEQUIPPART_ : int
{
	HEAD_ = 0,
	BODY_,
	FACE_,
	WEAPON_,
	EQUIP_MAX_,
}
