/*
 * Drives a map-editor panel: one button shows the map panel and another hides it, while four
 * terrain buttons each store a terrain type on the EditorMain singleton and show only the matching
 * terrain object, hiding the other three. The panel keeps no state of its own; the chosen type
 * lives in EditorMain.
 */
using UnityEngine;

public class Panel_ChangeMap : MonoBehaviour
{
    /// <summary>
    /// Each terrain handler sets all four of these objects, so adding a terrain means adding a line
    /// to every handler to keep exactly one visible.
    /// </summary>
    public GameObject Terrain_Foward; // 直地形
    public GameObject Terrain_Side;   // 侧地形
    public GameObject Terrain_luoxuan; // 螺旋地形
    public GameObject Terrain_Qiao;   // 桥地形
    public GameObject PanelMaps; //地图
    // Use this for initialization
    void Start()
    {
    }

    // 新建地图
    public void CreateMapsBtnOnclick()
    {
        // Leaves the selected terrain type and the visible terrain unchanged.
        PanelMaps.SetActive(true);
    }

    //直地形
    public void XiaozhenBtnOnclick()
    {
        // 切换地图类型
        EditorMain.Instance.terrainType = TerrainType.Terrain_Foward;
        Terrain_Foward.SetActive(true);
        Terrain_luoxuan.SetActive(false);
        Terrain_Side.SetActive(false);
        Terrain_Qiao.SetActive(false);
    }
    //侧地形
    public void SideBtnOnclick()
    {
        // 切换地图类型
        EditorMain.Instance.terrainType = TerrainType.Terrain_Side;
        Terrain_Foward.SetActive(false);
        Terrain_luoxuan.SetActive(false);
        Terrain_Side.SetActive(true);
        Terrain_Qiao.SetActive(false);
    }
    //螺旋地形
    public void LuoxuanBtnOnclick()
    {
        // 切换地图类型
        EditorMain.Instance.terrainType = TerrainType.Terrain_luoxuan;
        Terrain_Foward.SetActive(false);
        Terrain_luoxuan.SetActive(true);
        Terrain_Side.SetActive(false);
        Terrain_Qiao.SetActive(false);
    }
    //桥地形
    public void QiaoBtnOnclick()
    {
        // 切换地图类型
        EditorMain.Instance.terrainType = TerrainType.Terrain_Qiao;
        Terrain_Foward.SetActive(false);
        Terrain_luoxuan.SetActive(false);
        Terrain_Side.SetActive(false);
        Terrain_Qiao.SetActive(true);
    }
    //关闭地块面板
    public void ClosePanelMaps()
    {
        PanelMaps.SetActive(false);
    }
    // Update is called once per frame
    void Update()
    {

    }
}
