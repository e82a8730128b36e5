/*
 * Collects the PlacePoint components under this object, hides them, and passes them to the
 * DDLevelBatcher singleton's queue to be spawned with this batch's m_LevelType. PlaceLevelObject
 * queues every point and asks for each spawned object to be parented to the given transform.
 * PlaceLevelObject_Divide queues only the points inside one z-band and leaves the parent unset.
 * Both read the array that Awake fills, so Awake must run first.
 */
using UnityEngine;
using System.Collections.Generic;// List constains

public class DDLevelBatch : MonoBehaviour {
    
    public VIEWMODE__ m_LevelType;

    PlacePoint[] m_PlacePointList;

    public PlacePoint[] placePointArr { get { return m_PlacePointList; } }

    private void Awake()
    {
        // With no argument, GetComponentsInChildren includes this object itself and skips inactive
        // children.
        m_PlacePointList = GetComponentsInChildren<PlacePoint>();

        for(int i = 0; i < m_PlacePointList.Length; i++)
        {
            // Each point is hidden as soon as it is found; objects are spawned later through the
            // batcher queue.
            m_PlacePointList[i].gameObject.SetActive(false);
        }
    }

    public void PlaceLevelObject(Transform ParentTransform)
    {
        
        for (int i = 0; i < m_PlacePointList.Length; i++)
        {
            Debug.Log("m_PlacePointList.Length = =========================================" + m_PlacePointList.Length);
            // Passing true asks the batcher to reparent the spawned object under ParentTransform.
            // Nothing spawns until the batcher's Update dequeues the entry.
            MonoSingleton<DDLevelBatcher>.instance.SetObjectSpawn(true, ParentTransform, m_PlacePointList[i], m_LevelType);
        }

    }

    //NumberOfDivide : 전체 몇구획으로 나누는지(5M식), targetNumber : 몇번째 획
    public void PlaceLevelObject_Divide(Transform ParentTransform, int iNumberOfDivide, int iTargetNumber, float fLength)
    {
        float fexpectedTargetPosition;
        float fexpectedTargetPosition2;
        float fLevelBatchLength;

        fLevelBatchLength = fLength;
        // The band is from iTargetNumber * fLength up to but not including (iTargetNumber + 1) *
        // fLength, in local z. With fLength 5 and iTargetNumber 2, points at z 10 through 14.99
        // are queued.
        fexpectedTargetPosition = iTargetNumber * fLevelBatchLength; 
        fexpectedTargetPosition2 = fexpectedTargetPosition + fLevelBatchLength;

        for (int i = 0; i < m_PlacePointList.Length; i++)
        {
            PlacePoint Point = m_PlacePointList[i];
            float fzPos = Point.gameObject.transform.localPosition.z;

            if (fzPos >= fexpectedTargetPosition && fzPos < fexpectedTargetPosition2)
            {
                // Passing false with a null parent means _Spawn skips reparenting for these
                // points.
                MonoSingleton<DDLevelBatcher>.instance.SetObjectSpawn(false, null, Point, m_LevelType);
            }
        }
    }
}
