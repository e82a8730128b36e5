/*
 * Points a dedicated camera at a 3D object and moves that object's rendered parts onto a focus
 * layer, then undoes both on request. FocusTarget places the camera relative to the target and
 * activates and moves the target if it was inactive. ChangeLayer records the target in m_Target.
 * DisableCamera acts only when m_Target is set: it puts the target's renderers back on the
 * "Default" layer and deactivates the target again if FocusTarget had to activate it.
 */
using UnityEngine;

public class Focus3DCamera : MonoSingleton< Focus3DCamera >
{
    public Camera m_Camera;
    /// <summary>
    /// World position given to a target that FocusTarget had to activate.
    /// </summary>
    Vector3 m_vStartPos = new Vector3( -100.0f, 0, 0 );

    bool m_bTargetActivated = false;
    Transform m_Target = null;
	
    public void FocusTarget( Transform Target, Vector3 vLocalPos, Quaternion qtRotate )
    {
        m_Camera.enabled = true;

        // Parenting, setting the local pose and then unparenting leaves the camera at vLocalPos
        // and qtRotate relative to the target, but fixed in world space.
        m_Camera.transform.parent = Target.transform;
        m_Camera.transform.localPosition = vLocalPos;
        m_Camera.transform.localRotation = qtRotate;

        m_bTargetActivated = Target.gameObject.activeSelf;

        if( m_bTargetActivated == false )
        {
            Target.gameObject.SetActive( true );
            Target.gameObject.transform.position = m_vStartPos;
        }

        m_Camera.transform.parent = null;
        // This call also stores Target in m_Target, which DisableCamera needs before it does
        // anything.
        ChangeLayer( Target, "Lobby3DFocus" );
    }

    public void DisableCamera( bool bForceActive )
    {
        // 이전 타겟이 있으면 끈다.
        if( m_Target == null )
            return;
        m_Camera.enabled = false;
        m_Camera.transform.parent = null;

        // Renderers go to "Default" rather than to whatever layer they had before focusing.
        ChangeLayer( m_Target, "Default" );

        // Passing true for bForceActive keeps a target active even when FocusTarget had to turn it
        // on.
        if( m_bTargetActivated == false && bForceActive == false && m_Target != null )
        {
            m_Target.gameObject.SetActive( false );
        }
        m_Target = null;
    }

    /// <summary>
    /// Only GameObjects holding a MeshRenderer or SkinnedMeshRenderer, the target included, change
    /// layer; with this GetComponentsInChildren overload, inactive children are skipped.
    /// </summary>
    public void ChangeLayer( Transform target, string strLayerName )
    {
        m_Target = target;

        Transform mesh = target;

        int iLayerMask = LayerMask.NameToLayer( strLayerName );

        MeshRenderer[] mr = mesh.GetComponentsInChildren< MeshRenderer >();
        if( mr != null )
        {
            foreach( MeshRenderer rdr in mr )
            {
                rdr.gameObject.layer = iLayerMask;
            }
        }

        SkinnedMeshRenderer[] smr = mesh.GetComponentsInChildren< SkinnedMeshRenderer >();
        if( smr != null )
        {
            foreach( SkinnedMeshRenderer rdr in smr )
            {
                rdr.gameObject.layer = iLayerMask;
            }
        }
    }

    public void ChangeLayer( Transform target, int iLayer )
    {
        m_Target = target;

        Transform mesh = target;

        int iLayerMask = iLayer;

        MeshRenderer[] mr = mesh.GetComponentsInChildren< MeshRenderer >();
        if( mr != null )
        {
            foreach( MeshRenderer rdr in mr )
            {
                rdr.gameObject.layer = iLayerMask;
            }
        }

        SkinnedMeshRenderer[] smr = mesh.GetComponentsInChildren< SkinnedMeshRenderer >();
        if( smr != null )
        {
            foreach( SkinnedMeshRenderer rdr in smr )
            {
                rdr.gameObject.layer = iLayerMask;
            }
        }
    }


    /// <summary>
    /// Works like ChangeLayer, but only SkinnedMeshRenderer objects move, so MeshRenderer objects
    /// keep their current layer.
    /// </summary>
    public void ChangeLayer_ExcludeWeapon( Transform target, string strLayerName )
    {
        m_Target = target;

        Transform mesh = target;

        int iLayerMask = LayerMask.NameToLayer( strLayerName );

        SkinnedMeshRenderer[] smr = mesh.GetComponentsInChildren< SkinnedMeshRenderer >();
        if( smr != null )
        {
            foreach( SkinnedMeshRenderer rdr in smr )
            {
                rdr.gameObject.layer = iLayerMask;
            }
        }
    }

    public void ChangeLayer_ExcludeWeapon( Transform target, int iLayer )
    {
        m_Target = target;

        Transform mesh = target;

        int iLayerMask = iLayer;

        SkinnedMeshRenderer[] smr = mesh.GetComponentsInChildren< SkinnedMeshRenderer >();
        if( smr != null )
        {
            foreach( SkinnedMeshRenderer rdr in smr )
            {
                rdr.gameObject.layer = iLayerMask;
            }
        }
    }
}
