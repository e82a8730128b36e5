/*
 * Final boss-troll state: on entry it plays death and explosion sounds, stops every coroutine on
 * the troll, marks it dead, cross-fades Dead, plays the dead and finish effects at the hit point
 * and attaches its position to the hero. After 4 s it detaches, plays the stone-destroy effect at
 * the hit point's world position and deactivates the troll. The three effect callers are set up
 * when the state is registered and unloaded when the entity is destroyed.
 */
using UnityEngine;

[System.Serializable]
public class StateTroll_Clear : IState< Boss_Troll , BOSSTROLLSTATE_ >
{
	DDEffectCaller m_EffCaller = new DDEffectCaller();
	public string m_strDeadEffName = "Ef_BossDestroy";
	
	public string m_strDestroyEffName = "Ef_StoneDestroy";
	DDEffectCaller m_DestEffCaller = new DDEffectCaller();
	
	public string m_strFinishEff = "Ef_FiniSh";
	DDEffectCaller m_FinishEffCaller = new DDEffectCaller();
	
	public AudioClip m_DeathSnd;
	public AudioClip m_ExplosionSnd;

	float m_fDeadTime;
	
	public override BOSSTROLLSTATE_ StateID { get { return BOSSTROLLSTATE_.Clear; } }
	
	protected override void OnRegisterEntity ()
	{
		base.OnRegisterEntity ();
		m_EffCaller.InitEffectCaller( m_strDeadEffName,EFFECTCALLTYPE_.ATTACH_ ,null );
		m_DestEffCaller.InitEffectCaller( m_strDestroyEffName, EFFECTCALLTYPE_.ROOT_ , null );
		m_FinishEffCaller.InitEffectCaller( m_strFinishEff, EFFECTCALLTYPE_.ATTACH_ , null );
	}

	public override void OnDestroyEntity ()
	{
		base.OnDestroyEntity ();
		if( m_EffCaller != null )
		m_EffCaller.UnloadEffect();
		
		if( m_DestEffCaller != null )
		m_DestEffCaller.UnloadEffect();
		
		if( m_FinishEffCaller != null )
		m_FinishEffCaller.UnloadEffect();
	}

	public override void BeginState()
	{
		SoundListener.Play2D(m_DeathSnd);
		SoundListener.Play2D(m_ExplosionSnd);

		// Ends attack coroutines such as HitBall and Throw, which run on the troll.
		m_Entity.StopAllCoroutines();
		m_Entity.SetDead( true );

		m_Entity.animation.CrossFade( "Dead" , 0.2f );
		m_fDeadTime = 0; 

		m_EffCaller.Play(m_Entity.GetHitEffectPoint());

		m_Entity.AttachPositionToHero( true );

		m_FinishEffCaller.Play(m_Entity.GetHitEffectPoint());
	}

	public override void State()
	{
		m_fDeadTime += Time.deltaTime;
		if( m_fDeadTime > 4f )
		{
			m_Entity.transform.parent = null;
			m_DestEffCaller.Play( m_Entity.GetHitEffectPoint().position );
			m_Entity.OnDeactive();
		}
	}

	public override void EndState()
	{
	}
}
