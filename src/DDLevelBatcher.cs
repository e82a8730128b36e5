/*
 * Spreads spawning across frames. SetObjectSpawn wraps each request in a DDLevelBatchData and
 * enqueues it, and each Update dequeues at most one request and spawns it through its PlacePoint.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;// List constains

public class DDLevelBatcher : MonoSingleton<DDLevelBatcher>{

    Queue<DDLevelBatchData> m_LevelBatchQueue = new Queue<DDLevelBatchData>();

    public void SetObjectSpawn(bool bUseSetParent, Transform parent, PlacePoint point, VIEWMODE__ levelType)
    {
        DDLevelBatchData data = new DDLevelBatchData();
        data.useSetParent = bUseSetParent;
        data.parent = parent;
        data.point = point;
        data.levelType = levelType;

        m_LevelBatchQueue.Enqueue(data); // levelbatch 배치데이터 가공
    }	
	
	// Update is called once per frame
	void Update () {
        if (m_LevelBatchQueue.Count == 0)
            return;

        _Spawn();
    }

    void _Spawn()
    {
        // Requests come out in first-in, first-out order, so they spawn in the order they were
        // queued, one per frame.
        DDLevelBatchData levelBatchData = m_LevelBatchQueue.Dequeue();
        DDObject Object = levelBatchData.point.PlaceObject(levelBatchData.levelType);
        
        // Reparenting happens only when it was requested and PlaceObject returned an object.
        if(levelBatchData.useSetParent && Object != null)
        {
            Object.transform.parent = levelBatchData.parent;
        }
    }
}
