using UnityEngine;

/// <summary>
/// Drives the party when it plays itself (DefaultAutoController); AutoPartyController forwards
/// its start, updates and the view triggers it meets.
/// </summary>
public interface IAutoController
{
	void Init();
	void Update();
	void OnForwardTriggerEnter(Collider refColl);
	void OnSideTriggerEnter(Collider refColl);
	void OnHelicalTriggerEnter(Collider refColl);
}
