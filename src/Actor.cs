/*
 * Base class for pooled scene objects, which the pool links to itself through
 * SetObjectSpawnerTransform when it creates each copy. OnPlace switches the object on when it is
 * spawned. OnDeactive switches it off, puts it back under the spawner and hands it back to the
 * pool, and subclasses add setup through InitObject, which Awake calls.
 */
using UnityEngine;

public abstract class Actor : MonoBehaviour 
{
    //이 고브젝트를 컨트롤하는 클래스
    Transform m_ObjectSpawnerTransform;	//스포너 자식오브젝트
    IObjectPool m_ObjectPool;

    public void SetObjectSpawnerTransform(Transform refTransform, IObjectPool objectPool)
    {
        m_ObjectPool = objectPool;
        m_ObjectSpawnerTransform = refTransform;
        this.transform.parent = refTransform;
    }

    //초기화
    protected virtual void Awake()
    {
        InitObject();
    }

    protected virtual void InitObject() { }

    protected virtual void OnDestroy()
    {
    }

    public virtual void OnPlace()
    {
        this.gameObject.SetActive(true);
    }

    //스포너를 부모로 만든다
    public virtual void OnDeactive()
    {
        this.gameObject.SetActive(false);
        this.transform.parent = m_ObjectSpawnerTransform;

        // Without a pool set, the object is only hidden and reparented, and it is not added to any
        // free list.
        if (m_ObjectPool != null)
            m_ObjectPool.ReturnObject(this);
    }
}
