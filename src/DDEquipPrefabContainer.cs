/*
 * Exposes three DDEquip references as public fields, which Unity serializes on the component.
 */
using UnityEngine;

public class DDEquipPrefabContainer : MonoBehaviour {

    public DDEquip m_Head;
    public DDEquip m_Face;
    public DDEquip m_Body;
}
