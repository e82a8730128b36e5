/*
 * Holds a static scroll velocity vector shared by all code, starting at zero.
 */
using UnityEngine;
using System.Collections.Generic;// List constains

public class DDGameObjScroll : UnityEngine.MonoBehaviour
{
    public static Vector3 st_vScrollVelocity = new Vector3(0.0f, 0.0f, 0.0f);

    void LateUpdate()
    {
        
    }
}
