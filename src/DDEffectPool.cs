/*
 * Lazily created singleton that maps effect names to DDEffectContainer objects and is kept across
 * scene loads; callers reach it through GetEffectPool. A container is built on first request from
 * a prefab under the fixed Resources path. Idle instances sit under this object's transform, and
 * UnloadUnusedEffects closes containers whose reference count has fallen to zero.
 */
using UnityEngine;
using System.Collections.Generic;

using DEFINE;
using DDValueLib;

public class DDEffectPool : MonoBehaviour 
{
	private const string m_strEffPath = "Prefabs/DynamicLoad/Effect/";
	private static DDEffectPool st_EffectPool = null;
	
	private Dictionary<string, DDEffectContainer> m_EffectContainer_Dic = new Dictionary<string, DDEffectContainer>();
	
	
	public static Transform GetEffectPoolTransform()
	{
		if (st_EffectPool == null)
		{
			return null;
		}
		return st_EffectPool.transform;
	}
	
	void OnDestroy()
	{
		CLogger.LogWarning("DDEffectPool was Destroyed.");
		ClearEffectPool();
		st_EffectPool = null;
	}
	
	public void ClearEffectPool()
	{
		CLogger.LogWarning("ClearEffectPool");
		foreach(KeyValuePair<string, DDEffectContainer> pair in m_EffectContainer_Dic)
		{
			pair.Value.Close();
		}
		m_EffectContainer_Dic.Clear();
	}
	
	void OnApplicationQuit()
	{
		ClearEffectPool();
	}
	
	
	public void UnloadUnusedEffects()
	{
		List<string> removingList = new List<string>();
		// Keys are gathered first because removing from a Dictionary while enumerating it throws.
		foreach(KeyValuePair<string, DDEffectContainer> pair in m_EffectContainer_Dic)
		{
			if (pair.Value.referenceCount == 0)
			{
				removingList.Add(pair.Key);
			}
		}
		for(int i=0;i<removingList.Count;i++)
		{
			DDEffectContainer delEffectContainer = m_EffectContainer_Dic[removingList[i]];
			// ApplyClose checks the count again before closing, but the dictionary entry is
			// removed either way.
			delEffectContainer.ApplyClose();
			m_EffectContainer_Dic.Remove(removingList[i]);
		}

		foreach(KeyValuePair<string, DDEffectContainer> pair in m_EffectContainer_Dic)
		{
			DDEffectContainer effContainer = pair.Value;
			effContainer.setDefaultParent(this.transform);
			
		}
	}

	public static bool isCreate
	{
		get
		{
			return st_EffectPool != null;
		}
	}
	
	// DDEffectPool이 창조되지 않았으면.
	public static DDEffectPool GetEffectPool()
	{
		if (st_EffectPool != null)
		{
			return st_EffectPool;
		}
		// A pool already in the scene is adopted as found; only a newly created one goes through
		// InitEffectPool and DontDestroyOnLoad.
		st_EffectPool = FindObjectOfType(typeof(DDEffectPool)) as DDEffectPool;
		// 컨테이너가 없으면, EffectPool을 생성.
		if (st_EffectPool == null)
		{
			GameObject effPoolObject = new GameObject();
			effPoolObject.name = "DDEffectPool";
			st_EffectPool = effPoolObject.AddComponent<DDEffectPool>();
			st_EffectPool.InitEffectPool();
		}
		return st_EffectPool;
	}

	public void InitEffectPool()
	{
		st_EffectPool = this;
		DontDestroyOnLoad(this.gameObject);
	}

	public void SceneChange()
	{
		// Detaching makes the pool a root object again, which DontDestroyOnLoad requires; its
		// effects are then pulled back under it.
		this.transform.parent = null;
		foreach(KeyValuePair<string, DDEffectContainer> pair in m_EffectContainer_Dic)
		{
			if (pair.Value != null)
				pair.Value.ReturnEffectPool();
		}
	}
	
	public DDEffectContainer GetEffectContainer(string strEffectName)
	{
		if (!m_EffectContainer_Dic.ContainsKey(strEffectName))
		{
			return null;
		}
		return m_EffectContainer_Dic[strEffectName];
	}
	// 가능하면.
	public DDEffect GetEffectObj(string strEffectName)
	{
		if (!m_EffectContainer_Dic.ContainsKey(strEffectName))
		{
			bool enabled = RegisterEffect(strEffectName);
			if (!enabled)
			{
				return null;
			}
		}
		
		DDEffect eff = m_EffectContainer_Dic[strEffectName].GetDeactiveEffect();
		return eff;
	}
	
	public bool CreateEffectContainer(string strEffectName)
	{
		if (!m_EffectContainer_Dic.ContainsKey(strEffectName))
			return RegisterEffect(strEffectName);
		return true;
	}
	
	public bool RegisterEffect(string strEffectName)
	{
		DDEffectContainer effContainer = new DDEffectContainer();
		bool bEnabled = effContainer.InitEffectContainer(string.Format("{0}{1}", m_strEffPath, strEffectName));
		if (!bEnabled)
			return false;
		// Dictionary.Add throws on a duplicate name, so callers check ContainsKey first, as
		// CreateEffectContainer and GetEffectObj do.
		m_EffectContainer_Dic.Add(strEffectName, effContainer);
		return true;
	}
}
