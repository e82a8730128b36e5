/*
 * Runs one pooled particle effect instance. InitParticleSystem runs once after instantiation: it
 * works out the disable time and loop flag, collects the topmost particle systems and leaves the
 * object inactive. After that, PlayEffect activates and plays the instance and StopEffect stops
 * and deactivates it. A non-looping effect stops itself through a coroutine after m_fDisableTime
 * seconds. Every stop, whether by call, timer or disabling, hands the instance back to the
 * DDEffectContainer given to SetContainer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DEFINE;
using DDValueLib;

public class DDEffect : MonoBehaviour 
{
	public bool m_bNGUIEffect = false;
	#region public Method
	public DISABLE_EFFECT_TYPE_ m_DisableType;
	public float m_fDisableTime;
	public bool m_bLoop = false;
	#endregion
	
	private bool m_bAlive = false;
	public bool isAlive { get { return m_bAlive; } }
	/// <summary>
	/// ParticleSystem.Play and Stop act on child systems by default, so only these topmost systems
	/// are called.
	/// </summary>
	private List<ParticleSystem> m_RootEffectList = new List<ParticleSystem>();
	private ParticleIgnoreTimeScale m_IgnoreTimeScale;
	/// <summary>
	/// Breadth-first walk that stops going down a branch at its first ParticleSystem. For example,
	/// a root without one, its child A with one, and A's child B with one yields only A. Results
	/// are appended to the list, not replaced.
	/// </summary>
	private void _SearchHierArchyRootParticleSystem()
	{
		Queue<Transform> queue = new Queue<Transform>();
		queue.Enqueue(this.transform);
		while (queue.Count != 0)
		{
			Transform current = queue.Dequeue();
			ParticleSystem ps  = current.gameObject.GetComponent<ParticleSystem>();
			if (ps == null)
			{
				int iChildCount = current.childCount;
				if (iChildCount == 0)
					continue;
				for (int i=0;i<iChildCount;i++)
					queue.Enqueue(current.transform.GetChild(i));
				continue;
			}
			m_RootEffectList.Add(ps);
		}
	}

	public void InitParticleSystem()
	{
		this.gameObject.SetActive(true);
		ParticleSystem[] Ps = this.GetComponentsInChildren<ParticleSystem>(true);
		// Unless disabling is manual, the disable time becomes the longest duration of any system,
		// so durations 1.5 and 3 give 3 seconds.
		if (m_DisableType != DISABLE_EFFECT_TYPE_.MANUAL_)
		{
			m_fDisableTime = 0f;
			for (int i=0;i<Ps.Length;i++)
			{
				ParticleSystem ps = Ps[i];
				if (m_fDisableTime < ps.duration)
				{
					m_fDisableTime = ps.duration;
				}
			}
		}
		// The effect counts as looping only when every system loops; with no systems found it
		// stays true.
		bool bLoop = true;
		for (int i=0;i<Ps.Length;i++)
		{
			ParticleSystem ps = Ps[i];
			ps.playOnAwake = false;
			if (!ps.loop)
			{
				bLoop = false;
				break;
			}
		}
		m_bLoop = bLoop;
		_SearchHierArchyRootParticleSystem();

		this.gameObject.SendMessage("_OnEffectInit", SendMessageOptions.DontRequireReceiver);
		// 초기화 후 비활성화
		this.gameObject.SetActive(false);
		SetRenderQueueNIgnoreTimeScale();
		// Marks the lookup as done so the call from Start does not repeat it; the component is
		// fetched just below instead.
		m_bIgnoreTimeScaleSearch = true;
		if (m_IgnoreTimeScale == null)
		{
			m_IgnoreTimeScale = this.GetComponent<ParticleIgnoreTimeScale>();
		}
		DontDestroyOnLoad(this.gameObject);
	}

	bool m_bRenderQueueSetting = false;
	bool m_bIgnoreTimeScaleSearch = false;
	private void SetRenderQueueNIgnoreTimeScale()
	{
		if (m_bNGUIEffect && !m_bRenderQueueSetting)
		{
			m_bRenderQueueSetting = true;
			Renderer[] renderes = this.GetComponentsInChildren<Renderer>(true);
			for (int i=0;i<renderes.Length;i++)
			{
				// Copying the shared material before setting queue 4000 leaves other renderers
				// that share it unchanged.
				Material material = new Material(renderes[i].sharedMaterial);
				material.renderQueue = 4000;
				renderes[i].material = material;
			}
		}
		if (m_IgnoreTimeScale == null && !m_bIgnoreTimeScaleSearch)
		{
			m_IgnoreTimeScale = this.GetComponent<ParticleIgnoreTimeScale>();
		}
		m_bIgnoreTimeScaleSearch = true;
	}
	#region Unity Callback
	void Start()
	{
		DontDestroyOnLoad(this.gameObject);
		SetRenderQueueNIgnoreTimeScale();
	}
	#endregion
	
	#region Public Method
	public EventDelegate.Callback m_PlayEvent;
	#endregion
	
	public void PlayEffect(Vector3 vPosition)
	{
		this.transform.parent = null;
		this.transform.position = vPosition;
		_ProcessPlayEffect();
	}
	// No Detach Parent 
	public void PlayEffect()
	{
		_ProcessPlayEffect();
	}
	
	public void AttachParent(Transform parent, bool bRotate)
	{
		this.transform.parent = parent;
		this.transform.localPosition = Vector3.zero;
		if (bRotate)
			this.transform.rotation = parent.rotation;	
	}
	
	private void _ProcessPlayEffect()
	{
		// Replaying a live instance stops it first, which also passes it through the container's
		// ReturnBackEffect.
		if (m_bAlive)
			StopEffect();
		
		
		m_bAlive = true;
		this.gameObject.SetActive(true);
		if (m_IgnoreTimeScale != null)
		{
			m_IgnoreTimeScale.PlayParticle();
		}
		if (m_RootEffectList.Count != 0)
		{
			for (int i=0;i<m_RootEffectList.Count;i++)
				m_RootEffectList[i].Play();
		}
		else
		{
			particleSystem.Play();
		}

		// Coroutines start only on an active GameObject, so the timer is skipped when the object
		// is inactive in the hierarchy. Looping effects never time out and must be stopped
		// explicitly.
		if (!m_bLoop && this.gameObject.activeInHierarchy)
			StartCoroutine(_AutoDisable());
	
		if (m_PlayEvent != null)
			m_PlayEvent();
	}
	
	IEnumerator _AutoDisable()
	{
		yield return new WaitForSeconds(m_fDisableTime);
		StopEffect();
	}

	public void StopEffect()
	{
		// The hand-back happens before the alive check, so even stopping an already stopped effect
		// reaches ReturnBackEffect, which skips duplicates in the idle queue.
		if (m_Container != null)
		{
			m_Container.ReturnBackEffect(this);
		}
		if (!m_bAlive)
			return;

		m_bAlive = false;
		
		if (m_RootEffectList.Count != 0)
		{
			for (int i=0;i<m_RootEffectList.Count;i++)
				m_RootEffectList[i].Stop();
		}
		else if (particleSystem != null)
		{
			particleSystem.Stop();
		}
		// Deactivating triggers OnDisable and a second StopEffect; since m_bAlive is already
		// false, that call only repeats the hand-back.
		this.gameObject.SetActive(false);
	}
	public void ForceDisable()
	{
		StopEffect();
	}
	DDEffectContainer m_Container;
	public void SetContainer(DDEffectContainer container)
	{
		m_Container = container;
	}

	/// <summary>
	/// Deactivation from outside, such as a parent being disabled, still stops the effect and
	/// returns it to the container.
	/// </summary>
	void OnDisable()
	{
		StopEffect();
	}
}
