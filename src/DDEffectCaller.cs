/*
 * Ties one effect name to the shared DDEffectPool. InitEffectCaller makes sure a container exists
 * for the name and registers this caller with it; that registration counts as a reference until
 * UnloadEffect. Each Play takes an instance from the container and either parents it to a target
 * (FOLLOW_) or places it at a world position (ROOT_). Stop acts only on the most recent instance.
 */
using UnityEngine;

using DEFINE;
using DDValueLib;
using NUBERGROUP;

public class DDEffectCaller
{
	private EFFECTCALLTYPE_ m_CallType;
	DDEffect m_Effect;
	Transform m_TargetTransform;
	Vector3 m_vOffset = Vector3.zero;
	DDEffectPool m_EffectPool;
	DDEffectContainer m_EffectContainer;
	string m_strEffectName;
	bool m_bRotate = false;
	public void SetRotate(bool bRotate)
	{
		m_bRotate = bRotate;
	}
	public void SetOffset(Vector3 vOffset)
	{
		m_vOffset = vOffset;
	}

	public void InitEffectCaller(string strEffectName, EFFECTCALLTYPE_ callType, Transform targetTransform = null)
	{
		InitEffectCaller(strEffectName, callType, targetTransform, false);
	}
	bool m_bInit = false;
	public bool isInit{get {return m_bInit;}}

	public void InitEffectCaller(string strEffectName, EFFECTCALLTYPE_ callType, Transform targetTransform, bool bRotate)
	{
		if (string.IsNullOrEmpty(strEffectName))
		{
			CLogger.LogWarning("DDEffectCaller::InitEffectCaller() Empty Effect Name");
			return;
		}

		m_strEffectName = strEffectName;
		m_EffectPool = DDEffectPool.GetEffectPool();
		m_CallType = callType;
		m_TargetTransform = targetTransform;
		m_bRotate = bRotate;
		// A failed init leaves m_bInit false, so each Play overload only logs a warning and
		// returns.
		m_bInit = RequestEffectPool();
			
		if (!m_bInit)
		{
			CLogger.LogWarning("DDEffectCaller::InitEffectCaller() Can't Original Effect - EffName: " + m_strEffectName);
			return;
		}
		
		RegisterFromEffectContainer();
	}

	bool RequestEffectPool()
	{
		if (string.IsNullOrEmpty(m_strEffectName))
		{
			return false;
		}
		if (m_EffectPool == null)
			m_EffectPool = DDEffectPool.GetEffectPool(); 

		return m_EffectPool.CreateEffectContainer(m_strEffectName);
	}

	void RegisterFromEffectContainer()
	{
		m_EffectContainer = m_EffectPool.GetEffectContainer(m_strEffectName);
		if (m_EffectContainer != null)
		{
			// Being in the container's caller list is what its referenceCount counts, and
			// DDEffectPool.UnloadUnusedEffects checks that count before closing the container.
			m_EffectContainer.Apply(this);
		}
	}

	bool _GetEffectFromPool()
	{
		if (string.IsNullOrEmpty(m_strEffectName))
		{
			return false;
		}
		if (m_EffectPool == null)
			m_EffectPool = DDEffectPool.GetEffectPool(); 
		
		// GetEffectObj registers the container if it is missing. It then hands over an idle
		// instance, creating one or recycling a playing one as the container's cap allows.
		m_Effect = m_EffectPool.GetEffectObj(m_strEffectName);
		if (m_Effect == null)
		{
			return false;
		}
		return true;
	}


	public DDEffect GetEffect()
	{
		return m_Effect;
	}

	public void Play()
	{
		if (!m_bInit)
		{
			CLogger.LogWarning("DDEffectCaller::Play() Has not been initialized.");
			return;
		}
		// Every Play call takes a fresh instance from the pool (the overload called below fetches it).
		// m_Effect is then the most recent one, and it is what Stop acts on.
		if (m_CallType == EFFECTCALLTYPE_.FOLLOW_)
		{
			Play(m_TargetTransform);
		}
		else if (m_CallType == EFFECTCALLTYPE_.ROOT_)
		{
			// The offset applies only in ROOT_ mode. An offset of (0,1,0) with a target at (2,0,0)
			// plays at (2,1,0); with no target, the offset alone is the world position.
			Vector3 vTargetPosition = m_vOffset;
			if (m_TargetTransform != null)
				vTargetPosition = vTargetPosition + m_TargetTransform.position;
			Play(vTargetPosition);
		}
	}

	public void Play(Transform targetTransform)
	{
		if (!m_bInit)
		{
			CLogger.LogWarning("DDEffectCaller::Play() Has not been initialized.");
			return;
		}
		if (!_GetEffectFromPool())
			return;
		
		// The given transform also replaces the stored target used by later calls.
		m_TargetTransform = targetTransform;
		if (m_Effect== null)
		{
			CLogger.LogError(string.Format("DDEffectCaller::Play: NoEffect EffName - {0}", m_strEffectName));
			return;
		}
		m_Effect.AttachParent(m_TargetTransform, m_bRotate);
		m_Effect.PlayEffect();
	}

	public void Play(Vector3 vPos)
	{
		if (!m_bInit)
		{
			CLogger.LogWarning("DDEffectCaller::Play() Has not been initialized.");
			return;
		}
		if (!_GetEffectFromPool())
			return;

		if (m_Effect== null)
		{
			CLogger.LogError(string.Format("DDEffectCaller::Play: NoEffect EffName - {0}", m_strEffectName));
			return;
		}
		// Copying the rotation reads m_TargetTransform, so using m_bRotate here needs a target to
		// be set.
		if (m_bRotate)
			m_Effect.transform.rotation = m_TargetTransform.rotation;
		
		m_Effect.PlayEffect(vPos);
	}
	
	public void Stop()
	{
		if (m_Effect== null)
			return;
		// Both branches end in ForceDisable, which calls StopEffect. In the looping branch, the
		// first StopEffect does the stopping and the second only repeats the hand-back to the
		// container.
		if (!m_Effect.m_bLoop)
		{
			m_Effect.ForceDisable();
		}
		else
		{
			m_Effect.StopEffect();
			m_Effect.ForceDisable();
		}
	}
	public void UnloadEffect()
	{
		if (m_EffectContainer != null)
		{
			// Leaving the caller list lowers the reference count. The container is destroyed only
			// later, when the pool's UnloadUnusedEffects finds no callers left.
			m_EffectContainer.UnregisterCaller(this);
		}
	}

}
