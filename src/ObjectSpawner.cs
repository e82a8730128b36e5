using UnityEngine;
using System;
using System.Collections.Generic;


public class ObjectSpawner : MonoSingleton<ObjectSpawner>
{
    //전체 Object Pool의 Dictionary;  몬스터 Pool
    //Object이름의 Hashmap 생성
    Dictionary<string, IObjectPool> m_ObjectPool_Dic = 
        new Dictionary<string, IObjectPool>();

    protected override void Awake()
    {
        base.Awake();
        _InitObjectPool();
    }

    //Object Pool을 생성하여 Hashmap에 넣는다.
    //결과 : 준비된 몬스터 캐릭터 Pool 생성
    public static IObjectPool CreateObjectPool<T>(string strPrefabsPath, int iPoolSize, string strObjectName) 
        where T : Actor
    {
        // Names are unique. For an existing name the existing pool is returned unchanged, ignoring
        // the new path, size and T, and the pool built here is dropped.
        ObjectPool<T> objectPool = new ObjectPool<T>();

        //Error: If there already is Actor, That Object Pool name
        if (instance.m_ObjectPool_Dic.ContainsKey(strObjectName))
        {
            CLogger.Log(GString.Append("ObjectPool [{0}] 이 존재합니다.", strObjectName));
            return instance.m_ObjectPool_Dic[strObjectName];
        }

        instance.m_ObjectPool_Dic.Add(strObjectName, objectPool);
        // Objects are created as children of this spawner's transform.
        objectPool.InitObjectPool(instance.transform, strPrefabsPath, iPoolSize, strObjectName);

        return objectPool;
    }

    void _InitObjectPool()
    {
    }

    //이름에 해당하는 Object Pool을 가져온다.
    public static IObjectPool GetObjectPool(string strObjectName)
    {
        // An unknown name throws KeyNotFoundException. The Spawn methods below share this rule.
        return instance.m_ObjectPool_Dic[strObjectName];
    }


    //오브젝트 매니저에 등록되어있는 게임오브젝트 하나를 소환한다.
    //소환 결과, 준비되어있던 오브젝트 Array의 Index를 잡음.

    public static T SpawnObject2D<T>(string strObjectName, Transform targetPanel, Vector3 vLocalPos) where T : Actor
    {
        // T is passed on as the pool's U, so it has to match that pool's actor type.
        return instance.m_ObjectPool_Dic[strObjectName].SpawnObject2D<T>(targetPanel, vLocalPos);
    }
    public static T SpawnObject<T>(string strObjectName, Transform refTransform) where T : Actor
    {
        return instance.m_ObjectPool_Dic[strObjectName].SpawnObject<T>(refTransform);
    }

    public static T SpawnObject<T>(string strObjectName, Vector3 vPos, Quaternion qtRotate) where T : Actor
    {
        return instance.m_ObjectPool_Dic[strObjectName].SpawnObject<T>(vPos, qtRotate);
    }

    public static T SpawnObject<T>(string strObjectName, Vector3 vPos) where T : Actor
    {
        return instance.m_ObjectPool_Dic[strObjectName].SpawnObject<T>(vPos);
    }
}
