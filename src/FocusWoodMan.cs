using UnityEngine;

public class FocusWoodMan : MonoSingleton< FocusWoodMan >
{
    public Camera m_Camera;
    public DDPlayerCharacter m_WoodMan;
    public IEquip m_TargetEquip;
    private DDPlayerCharacter m_OriginCharacter;

    /// <summary>
    /// Read from the equipment's root GameObject and later applied by name to all of its renderer
    /// objects.
    /// </summary>
    int m_iEquipOriginLayer = 0;
    Vector3 m_vStartPos = new Vector3( -100.0f, 0, 0 );

    bool m_bTargetActivated = false;
    Transform m_Target = null;
	
    public void ShowEquipItem( IEquip equip, bool bUpPanel )
    {
        CloseWoodMan();

        m_TargetEquip = equip;
        m_WoodMan.gameObject.SetActive( true );

        // Remembered so CloseWoodMan can mount the equipment back; when null, the equipment stays
        // unmounted after closing.
        m_OriginCharacter = equip.mountCharacter;

        equip.UnMount();
        equip.Mount( m_WoodMan );

        m_iEquipOriginLayer = equip.gameObject.layer;

        ChangeLayer( equip.transform, "WoodManCam" );

        switch( equip.m_EquipInfo.part )
        {
            case DDEQUIPPART_.BODY_:
                FocusTarget( m_WoodMan.transform );
                m_Camera.animation.Play( bUpPanel ? "Up_Body" : "Down_Body" );
                break;
            case DDEQUIPPART_.HEAD_:
                m_WoodMan.m_EquipSystem.m_BodyObject.gameObject.SetActive( false );
                FocusTarget( m_WoodMan.transform );
                m_Camera.animation.Play( bUpPanel ? "Up_Head" : "Down_Head" );
                break;
            case DDEQUIPPART_.WEAPON_:
                // A weapon is taken off m_WoodMan again so the camera follows the weapon itself.
                equip.UnMount();
                FocusTarget( equip.transform );
                m_Camera.animation.Play( bUpPanel ? "Up_Weapon" : "Down_Weapon" );
                break;
        }
    }

    public void CloseWoodMan()
    {
        if( m_TargetEquip == null )
        {
            return;
        }

        // Must come before DisableCamera: this call sets m_Target, and without it DisableCamera
        // returns early.
        ChangeLayer( m_TargetEquip.transform, LayerMask.LayerToName( m_iEquipOriginLayer ) );

        m_TargetEquip.UnMount();

        if( m_OriginCharacter != null )
            m_TargetEquip.Mount( m_OriginCharacter );

        switch( m_TargetEquip.m_EquipInfo.part )
        {
            case DDEQUIPPART_.BODY_:
                break;
            case DDEQUIPPART_.HEAD_:
                m_WoodMan.m_EquipSystem.m_BodyObject.gameObject.SetActive( true );
                break;
            case DDEQUIPPART_.WEAPON_:
                break;
        }

        DisableCamera( false );
        m_WoodMan.gameObject.SetActive( false );
        m_TargetEquip = null;
        m_OriginCharacter = null;
    }

    public void FocusTarget( Transform Target )
    {
        m_Camera.enabled = true;

        m_Camera.transform.parent = Target.transform;

        // Unlike m_Target, which ChangeLayer sets to the equipment, this flag comes from whatever
        // transform was focused last.
        m_bTargetActivated = Target.gameObject.activeSelf;

        if( m_bTargetActivated == false )
        {
            Target.gameObject.SetActive( true );
            Target.gameObject.transform.position = m_vStartPos;
        }
    }

    public void DisableCamera( bool bForceActive )
    {
        // 이전 타겟이 있으면 끈다.
        if( m_Target == null )
            return;

        m_Camera.enabled = false;
        m_Camera.transform.parent = null;

        if( m_bTargetActivated == false && bForceActive == false && m_Target != null )
        {
            m_Target.gameObject.SetActive( false );
        }
        m_Target = null;
    }

    void ChangeLayer( Transform target, string strLayerName )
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
}
