/*
 * Plays a slowed Burst animation while two coroutines on the boss run side by side. One lays a
 * line of barricade blocks ahead of the boss, and the other waits for the animation to finish and
 * then moves to Return.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class StateSpector_IceBurst : IState<Boss_Spector, BOSSSPECTORSTATE_> {

	public int m_iMaxBlockCount = 5;
	
	public float m_fBlockDistance = 0.4f;
	public float m_fTime = 0.05f;
	
	private Vector3						t_vStartRegenPos ;
	private int							m_iBlockCount ;
	private Vector3						t_vBlockLocalPos	;
	/// <summary>
	/// This value is kept across casts, so the side of the tilt keeps alternating from one burst to
	/// the next.
	/// </summary>
	private float 						t_fDir = 1 ;
	
	private float 						m_fAniScale = 0.7f;
	
	public override BOSSSPECTORSTATE_ StateID { get { return BOSSSPECTORSTATE_.IceBurst ; } }

	public override void BeginState() {
		m_Entity.animation["Burst"].speed = m_fAniScale ;
		
		m_Entity.animation.Play("Burst");
		m_Entity.animation.CrossFadeQueued("Run", 0.2f);
		
		m_iBlockCount = 0 ;
		
		t_vStartRegenPos = Vector3.zero;
		
		Debug.Log("gggggggggggggggggggggggggggggggggggggggggggggggg");
		
		m_Entity.StartCoroutine( _Burst() );
		m_Entity.StartCoroutine( _EndBurst() );
	}
	
	private IEnumerator _Burst() {
		
		yield return new WaitForSeconds(0.4f);
		
		Debug.Log("fffffffffffffffffffffff");
		Debug.Log(m_Entity.name);
		Debug.Log(m_Entity.m_BlockSpawnPoint.localPosition+" jjjjjjjjjjjjjjjjjjjjjjjjjj");
		
		// The spawn point is stepped forward for each block, so its start is saved here and
		// restored after the loop.
		t_vStartRegenPos = m_Entity.m_BlockSpawnPoint.localPosition;
		
		m_Entity.AttachPositionToHero(false);
		
		// With the defaults, five blocks appear 0.05 s apart, each 0.4 further along the spawn
		// point's local z, so the last one sits 1.6 beyond the first.
		while(m_iBlockCount < m_iMaxBlockCount) {

			m_iBlockCount++;

			DDObject obj = DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.SPECTOR_BARICATE_CATACOMB_, m_Entity.m_BlockSpawnPoint, VIEWMODE__.BOSS_);
			
			
			
			t_vBlockLocalPos = m_Entity.m_BlockSpawnPoint.transform.localPosition;
			t_vBlockLocalPos.z += m_fBlockDistance;
			m_Entity.m_BlockSpawnPoint.transform.localPosition = t_vBlockLocalPos;
			
			t_fDir *= -1 ;
			
			// Each block tilts by a random 0–45 degrees, and the sign flips from block to block.
			obj.transform.Rotate(Vector3.forward, Random.Range(0f, 45f) * t_fDir );
			
			Baricate_Boss bari = obj as Baricate_Boss ;
			bari.SetDamage((int)(m_Entity.m_fIceBurstDamageRate * m_Entity.m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Attack)));
			
			yield return new WaitForSeconds( m_fTime );
		}
		
		m_Entity.m_BlockSpawnPoint.localPosition = t_vStartRegenPos;
	}
	
	private IEnumerator _EndBurst() {
		
		// Dividing by the 0.7 playback speed gives the real duration, so a 1.4 s clip lasts 2 s.
		// The state check skips the change if another state has already taken over.
		yield return new WaitForSeconds( m_Entity.animation["Burst"].length / m_fAniScale ) ;

		if(m_Entity.FSM.currentStateFlag == BOSSSPECTORSTATE_.IceBurst) {
			m_Entity.FSM.ChangeState( BOSSSPECTORSTATE_.Return ) ;
			m_Entity.AttachPositionToHero(true);
		}
	}

	public override void State() {
	}

	public override void EndState() {

	}
}
