/*
 * Holds the instances of one effect prefab: idle ones in a queue and handed-out ones in a playing
 * list. New instances are created on demand up to a cap of five, unless the prefab is unlimited.
 * Callers added through Apply form a reference count that decides when the pool may close the
 * container; Close stops, destroys and forgets every instance. The number of instances to preload
 * is read from an EffectPoolSize table in a local SQLite database, and a row is written the first
 * time a name is seen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DEFINE;
using DDValueLib;

public class DDEffectContainer
{
	private string m_strEffectName;
	public GameObject m_EffectPrefab;
	private Queue<DDEffect> m_EffectQueue = new Queue<DDEffect>();
	List<DDEffect> m_PlayEffectList = new List<DDEffect>();
	private bool m_bUnlimitedEffectInstance;
	private List<DDEffectCaller> m_CallerList= new List<DDEffectCaller>();
	/// <summary>
	/// Cap on idle plus playing instances for limited effects; it also caps the preload count.
	/// </summary>
	static private int st_iMaxEffect = 5;


	public void ReturnBackEffect(DDEffect eff)
	{
		m_PlayEffectList.Remove(eff);
		// The Contains check makes repeated hand-backs harmless, since DDEffect.StopEffect may
		// call this more than once for one stop.
		if (!m_EffectQueue.Contains(eff))
		{
			m_EffectQueue.Enqueue(eff);
		}
	}
	
	public bool Apply(DDEffectCaller caller)
	{
		m_CallerList.Add(caller);
		return true;
	}
	
	public bool UnregisterCaller(DDEffectCaller caller)
	{
		bool bRemoved = m_CallerList.Remove(caller);
		return bRemoved;
	}
	public void ApplyClose()
	{
		if (referenceCount == 0)
		{
			Close();
		}
	}
	public void ClearNullCaller()
	{
		List<int> removeIndex = new List<int>();
		for(int i=0;i<m_CallerList.Count;i++)
		{
			if (m_CallerList[i] == null)
			{
				removeIndex.Add(i);	
			}
		}
		// Removing from the highest index down keeps the stored indices valid; nulls at 1 and 3
		// are removed as 3, then 1.
		for (int i=removeIndex.Count-1;i>=0;i--)
		{
			m_CallerList.RemoveAt(removeIndex[i]);
		}
	}
	public int referenceCount
	{
		get
		{
			// Reading the count also prunes null callers, so this getter changes the list.
			ClearNullCaller();
			return m_CallerList.Count;
		}
	}

	public void setDefaultParent(Transform parent)
	{
		foreach(DDEffect eff in m_EffectQueue)
			eff.gameObject.transform.parent = parent;
	}
	public void Close()
	{
		// Stopping playing instances first returns each to the idle queue, so the destroy loop
		// below reaches every instance.
		ReturnEffectPool();
		SaveEffectCount();
		foreach(DDEffect eff in m_EffectQueue)
		{
			Object.Destroy(eff.gameObject);		
		}
		
		m_PlayEffectList.Clear();
		m_EffectQueue.Clear();
		UnloadEffect();
	}
	
	private void UnloadEffect()
	{
		m_EffectPrefab = null;
	}
	
	public string GetEffectName()
	{
		return m_strEffectName;
	}
	
	public void ReturnEffectPool()
	{
		Transform parentTransform = DDEffectPool.GetEffectPoolTransform();
		// Copied to an array because each StopEffect calls ReturnBackEffect, which removes entries
		// from m_PlayEffectList during the walk.
		DDEffect[] playing = m_PlayEffectList.ToArray();
		for (int i=0; i < playing.Length; i++)
		{
			DDEffect playingEff = playing[i];
			playingEff.StopEffect();
		}

		try
		{
			foreach(DDEffect eff in m_EffectQueue)
			{
				if (parentTransform != eff.transform.parent)
					eff.transform.parent = parentTransform;
			}
		}
		catch (System.Exception)
		{
			// Touching the transform of an instance Unity has already destroyed throws. The loop
			// then ends, and only a warning is logged.
			CLogger.LogWarning("Error - Destroyed::" + m_strEffectName);
		}
	}

	public DDEffect GetDeactiveEffect()
	{
		if (m_EffectQueue.Count == 0)
		{
			// 최대 생성수가 아직 넘지 않았다면, 인첸트, 버프 같은 게 아니면 생성.
			if (m_bUnlimitedEffectInstance || st_iMaxEffect > (m_EffectQueue.Count + m_PlayEffectList.Count))
			{
				_CreateEffectObject();
			}
			else if (m_PlayEffectList.Count != 0)
			{
				m_PlayEffectList[0].StopEffect();
			}
		}
		if (m_EffectQueue.Count == 0)
			CLogger.LogWarning("EffectQueue 0::" + m_strEffectName);
		// If the queue is still empty here, Dequeue throws InvalidOperationException after the
		// warning.
		DDEffect eff = m_EffectQueue.Dequeue();
		if (!m_PlayEffectList.Contains(eff))
			m_PlayEffectList.Add(eff);
		return eff;
	}

	private DDEffect _CreateEffectObject()
	{
		// 생성 과정.
		object effObj = Object.Instantiate(m_EffectPrefab);
		GameObject gameobj = effObj as GameObject;
		DDEffect eff = gameobj.GetComponent<DDEffect>();

		eff.InitParticleSystem();
		eff.SetContainer(this);
		
		m_EffectQueue.Enqueue(eff);
		gameobj.SetActive(false);
		// UI effects go under a fixed NGUI object found by path and get a 2-second disable time,
		// replacing the computed one.
		if (eff.m_bNGUIEffect)
		{
			gameobj.transform.parent = GameObject.Find("MainObject/UI Root (3D)/UIEffects").transform;
			gameobj.transform.localPosition = Vector3.zero;
			gameobj.transform.localScale = Vector3.one;
			eff.m_fDisableTime = 2f;
		}
		else
		{
			gameobj.transform.parent = DDEffectPool.GetEffectPoolTransform();
		}
		return eff;
	}

	// ***** Initialize *****
	public bool InitEffectContainer(UnityEngine.Object objEffect, bool bUnlimitedInstantiate = false)
	{
		m_bUnlimitedEffectInstance = bUnlimitedInstantiate;
		// Initialize Argument
		m_EffectPrefab = objEffect as GameObject;
		if (m_EffectPrefab == null)
		{
			return false;
		}
		m_strEffectName = m_EffectPrefab.gameObject.name;
		DDEffect effComponent = m_EffectPrefab.GetComponent<DDEffect>();
		// Adding the component to the prefab means every instance has one for _CreateEffectObject
		// to fetch.
		if (effComponent == null)
			m_EffectPrefab.AddComponent<DDEffect>();
		DDPlayerBullet[] bullet = m_EffectPrefab.GetComponentsInChildren<DDPlayerBullet>(true);
		// Prefabs with a DDPlayerBullet anywhere below them are never capped.
		if (bullet != null && bullet.Length > 0)
		{
			m_bUnlimitedEffectInstance = true;
		}
		LoadEffectCount();
		// 초기화
		for(int i=0;i< m_iNumberOfEffect;i++)
		{
			_CreateEffectObject();
		}
		return true;
	}
	int m_iNumberOfEffect = 1;
	void LoadEffectCount()
	{
		DBConnection pDB = new DBConnection();
		if (Application.isEditor)
			pDB.LoadDirect("ObjPSize");
		else
			pDB.Load("ObjPSize");
		
		// Doubling single quotes keeps the name a valid SQL string literal, so "it's" becomes
		// "it''s".
		string strEscapedName = m_strEffectName.Replace("'", "''");
		SQLiteQuery pQuAux;
		pQuAux = pDB.GetQuary(string.Format("SELECT * FROM EffectPoolSize WHERE name='{0}'", strEscapedName));
		
		if (!pQuAux.Step())
		{
			pQuAux.Close();
			// An unseen name preloads one instance and gets a row storing that size.
			m_iNumberOfEffect = 1;
			pDB.ExcuteNonQuary(string.Format("INSERT INTO EffectPoolSize Values ('{0}',{1})", strEscapedName , m_iNumberOfEffect));
		}
		else
		{
			m_iNumberOfEffect = pQuAux.GetInt32("poolsize");
			pQuAux.Close();
		}

		if (!m_bUnlimitedEffectInstance && m_iNumberOfEffect > st_iMaxEffect)
			m_iNumberOfEffect = st_iMaxEffect;
		
		pDB.Close();
	}
	void SaveEffectCount()
	{
		// The idle count, capped as at load, is stored only in m_iNumberOfEffect.
		m_iNumberOfEffect = m_EffectQueue.Count;
		if (!m_bUnlimitedEffectInstance && m_iNumberOfEffect > st_iMaxEffect)
			m_iNumberOfEffect = st_iMaxEffect;
	}

	public bool InitEffectContainer(string strEffectPath)
	{
		Object effPrefab = Resources.Load(strEffectPath);
		if (effPrefab == null)
			return false;
		return InitEffectContainer(effPrefab);
	}
}
