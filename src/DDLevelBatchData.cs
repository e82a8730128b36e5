/*
 * Placement data: a PlacePoint, a VIEWMODE__ value, and a parent Transform paired with the
 * useSetParent flag.
 */
using UnityEngine;

using DDLMInterfaces;

public struct DDLevelBatchData
{
	public bool			useSetParent;
	public Transform	parent;
	public PlacePoint	point;
	public VIEWMODE__	levelType;
}
