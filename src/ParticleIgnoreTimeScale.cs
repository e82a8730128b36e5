/*
 * Plays a particle system on unscaled time by stepping it by hand each frame, so it still runs
 * while the time scale is zero.
 */
using UnityEngine;

public class ParticleIgnoreTimeScale : MonoBehaviour {
	
	bool m_bPlay = false;

	ParticleSystem particle;

	void Awake()
	{

		particle = GetComponent<ParticleSystem>();
		if( particle == null ) 
		{
			particle = GetComponentInChildren<ParticleSystem>();
		}

	}

	public void PlayParticle()
	{
		m_bPlay = true;

		particle.time = 0.0f;
	}
	
	void Update () {
		if( !m_bPlay ) return;

		float dTime = Time.unscaledDeltaTime;

		// With restart false, Simulate moves on from the current particle time, which PlayParticle
		// set back to zero.
		particle.Simulate( dTime, true, false );

		if( particle.time >= particle.duration )
		{
			m_bPlay = false;
		}

	}
}
