/*
 * A critical-hit message that plays its optional effect when placed and is pushed away by a
 * physics force.
 */
using UnityEngine;


// Critical Message Class
public class CriticalMessage : DDObject {

	public DDEffect	m_Effect;


	public CriticalMessage()
	{

	}

	public override void InitObject ()
	{
		base.InitObject ();

		if( m_Effect )
		{
			m_Effect.InitParticleSystem();
		}
	}

	public override void PlaceObj (Transform refTransform, Vector3 vOffset, VIEWMODE__ deactiveMode)
	{
		base.PlaceObj (refTransform, vOffset, deactiveMode);

		if( m_Effect )
		{
			m_Effect.PlayEffect( transform.position );
		}

		// random
		int ix = Random.Range(-100, 100);

		// The x force comes from the int overload of Random.Range, whose upper bound is excluded,
		// so it runs from -100 to 99. The y and z forces stay fixed.
		rigidbody.AddForce(ix, 300, 1500);
	}

	protected override void Update ()
	{
		base.Update ();
	}
}
