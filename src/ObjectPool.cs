/*
 * Pool of reusable Actor copies made from one Resources prefab. InitObjectPool loads the prefab
 * and pre-creates inactive copies. Each spawn takes the first free copy from m_ObjectList, or
 * instantiates a new one if none is left, then places it and calls OnPlace. A copy goes back on
 * the list when its Actor.OnDeactive calls ReturnObject, so the list holds only copies not in use.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPool<T> : IObjectPool where T : Actor
{
	//내가 스폰을 하는 오브젝트
	int m_iPoolSize = 0;
    Object m_TargetPrefab;
    GameObject m_TargetPrefabGameObject;
	Transform m_ObjectSpawnerTransform;	//스포너 자식오브젝트
    List<T> m_ObjectList = new List<T>();   //쓸수 있는 오브젝트만 포함하고 있는 배열;
	
	string m_strPrefabsPath = string.Empty;
    public GameObject prefab { get { return m_TargetPrefabGameObject; } }
    string m_strObjectName;
    public string strObjectName { get { return m_strObjectName; } }


	public void InitObjectPool(Transform objSpawner, string strPrefabsPath, int iPoolSize, string strObjectName)
	{
		m_ObjectSpawnerTransform = objSpawner;
		m_strPrefabsPath = strPrefabsPath;
		m_iPoolSize = iPoolSize;

        // The path is relative to a Resources folder, and the prefab must carry a T component
        // because _CreateObject fetches it with GetComponent.
        m_TargetPrefab = Resources.Load(m_strPrefabsPath);
        m_TargetPrefabGameObject = m_TargetPrefab as GameObject;
        m_strObjectName = strObjectName;

		for(int i = 0; i< iPoolSize; i++)
        {
            _CreateObject();
		}
	}

    //새로 하나 생성하여 배열의 마지막에 추가.
    T _CreateObject()
    {
        GameObject obj = Object.Instantiate(m_TargetPrefab)as GameObject;
        obj.SetActive(false);
        T objCreated = obj.GetComponent<T>();
        m_ObjectList.Add(objCreated);
        m_iPoolSize++;
        // This parents the inactive copy under the spawner and links it to this pool for returns.
        objCreated.SetObjectSpawnerTransform(m_ObjectSpawnerTransform,this);
        return objCreated;
    }

	//배열에서 오브젝트 하나를 지정된 위치에 소환.
    //필요시 오브젝트 하나를 Pop out.
    public U SpawnObject<U>(Transform refTransform) where U : Actor
    {
        // The cast gives null unless the pooled component really is a U, so U must be T or a base
        // of the component's type.
        U actor = _GetDeactiveObject() as U;
       
        actor.transform.position = refTransform.position;
        actor.transform.rotation = refTransform.rotation;

        // Detaching puts the active object at the scene root, out from under the spawner.
        actor.transform.parent = null;
        actor.OnPlace();
        return actor;
    }
    
    public U SpawnObject<U>(Vector3 vPos, Quaternion qtRotate) where U : Actor
    {
        U actor = _GetDeactiveObject() as U;
		
        actor.transform.position = vPos;
        actor.transform.rotation = qtRotate;
	
    	actor.transform.parent = null;
        actor.OnPlace();
        return actor;
    }

    public U SpawnObject<U>(Vector3 vPos) where U : Actor
    {
        U actor = _GetDeactiveObject() as U;
        actor.transform.position = vPos;

        actor.transform.parent = null;
        actor.OnPlace();
        return actor;
    }

    public U SpawnObject2D<U>(Transform target, Vector3 vPos) where U : Actor
    {
        U actor = _GetDeactiveObject() as U;

        // This places the object relative to the target with unit local scale, rather than at
        // world coordinates.
        actor.transform.parent = target.transform;
        actor.transform.localPosition = vPos;
        actor.transform.localScale = Vector3.one;

        actor.OnPlace();
        return actor;
    }

    T _GetDeactiveObject()
    {
        if (m_ObjectList.Count != 0)
        {
            // Taking index 0 while returns append at the end reuses free copies in the order they
            // came back.
            T objReturn = m_ObjectList[0];
            m_ObjectList.Remove(m_ObjectList[0]);
            return objReturn;
        }
        else
        {
            // _CreateObject appends the new copy to the free list, so it is removed at once to
            // hand it out as in use. Example: with all 3 copies of a 3-copy pool spawned, the next
            // spawn creates a fourth.
            T objCreated = _CreateObject();
            m_ObjectList.Remove(objCreated);
            return objCreated;
        }
    }

    public void ReturnObject(Actor actor)
    {
        // There is no duplicate check, so returning the same actor twice lists it twice.
        m_ObjectList.Add(actor as T);
    }
}
