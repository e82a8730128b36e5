// The game's own EditorMain (missing from the first commit), written from its callers: the map
// editor's main object, reached through Instance, which records the terrain type being edited.
using UnityEngine;

public class EditorMain : MonoBehaviour
{
	public static EditorMain Instance;

	public TerrainType terrainType = TerrainType.Terrain_Foward;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if( Instance == this )
			Instance = null;
	}
}
