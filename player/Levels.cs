using UnityEngine;

/// <summary>
/// The level pieces (Prefabs/Level/&lt;Theme&gt;/&lt;Theme&gt;_Lv_*) the spawner lays the road with, with the
/// triggers the pieces carry, and the level designs (Prefabs/LevelDesign/&lt;folder&gt;/*) it loads by
/// folder: the plainest one for each theme and view the stage data names, the tutorial's, and the
/// bridges'. A design is a DDLevelBatch whose place points say what stands where along it.
/// </summary>
public static class Levels
{
	static readonly string[] st_Themes = { "Town", "Forest", "Catacomb" };

	/// <summary>The length of a piece of road; a forward or boss design spans two, a side design four.</summary>
	const float RoadLength = 20f;

	/// <summary>The height of a trigger across the road, up to which the party's double jump reaches.</summary>
	const float SlabHeight = 30f;

	/// <summary>How far the spiral's road lies from its axis.</summary>
	const float HelicalRadius = 3f;

	/// <summary>How high a piece of the spiral rises.</summary>
	const float HelicalRise = 4f;

	/// <summary>The height a bridge climbs or drops from one view to the next.</summary>
	const float BridgeHeight = 10f;

	static GameObject Child(GameObject parent, string strName, Vector3 vLocal)
	{
		GameObject go = Scenes.Child(parent, strName);
		go.transform.localPosition = vLocal;
		return go;
	}

	/// <summary>A trigger the party runs through: a slab across the road, size by size.</summary>
	static T Trigger<T>(GameObject parent, Vector3 vLocal, Vector3 vSize) where T : Component
	{
		GameObject go = Child(parent, typeof(T).Name, vLocal);
		go.AddComponent<BoxCollider>().size = vSize;
		return go.AddComponent<T>();
	}

	static T Trigger<T>(GameObject parent, float fZ) where T : Component
	{
		return Trigger<T>(parent, new Vector3(0, 0, fZ), new Vector3(RoadLength, SlabHeight, 1f));
	}

	public static void Register()
	{
		foreach (string strTheme in st_Themes)
		{
			string strPrefix = "Prefabs/Level/" + strTheme + "/" + strTheme + "_";
			Engine.RegisterPrefab(strPrefix + "Lv_Foward", go => Road(go, LEVEL__.FOWARD_));
			Engine.RegisterPrefab(strPrefix + "Lv_Boss", go => Road(go, LEVEL__.BOSS_));
			Engine.RegisterPrefab(strPrefix + "Lv_Side", go =>
			{
				Road(go, LEVEL__.SIDE_);
				// Each piece of the side view lays a piece of either background ahead and takes the oldest away.
				Trigger<Trigger_ActiveBG>(go, 1f).m_BGType = LEVEL__.SIDE_BG1_;
				Trigger<Trigger_ActiveBG>(go, 1f).m_BGType = LEVEL__.SIDE_BG2_;
				Trigger<Trigger_DeactiveBG>(go, RoadLength - 1f).m_DeactiveBGType = LEVEL__.SIDE_BG1_;
				Trigger<Trigger_DeactiveBG>(go, RoadLength - 1f).m_DeactiveBGType = LEVEL__.SIDE_BG2_;
			});
			foreach (string strLevel in new[] { "Lv_SideBg1", "Lv_SideBg2" })
				Engine.RegisterPrefab(strPrefix + strLevel, go => Piece(go, new Vector3(0, 0, RoadLength)));
			// The pieces between views take the oldest piece away as the party crosses them.
			foreach (string strLevel in new[] { "Lv_Boss_In", "Lv_Boss_Out" })
				Engine.RegisterPrefab(strPrefix + strLevel, go =>
				{
					Piece(go, new Vector3(0, 0, RoadLength));
					Trigger<Trigger_DeactiveLevel>(go, RoadLength / 2);
				});
			// The way into the spiral is short: the spiral's axis stands a few steps ahead of the party, whose road circles it.
			Engine.RegisterPrefab(strPrefix + "Lv_Helical_In", go =>
			{
				Piece(go, new Vector3(0, 0, HelicalRadius));
				Trigger<Trigger_DeactiveLevel>(go, HelicalRadius / 2);
			});
			// The way out of the spiral turns on it: a quarter turn in, the party lets the spiral stop
			// at the end of the turn, where the road leaves it at the party's feet.
			Engine.RegisterPrefab(strPrefix + "Lv_Helical_Out", go =>
			{
				Piece(go, OnSpiral(360f) - new Vector3(0, 0.5f, 0));
				SpiralTrigger<Trigger_HelicalLevelAniStopFlag>(go, 90f);
			});
			Engine.RegisterPrefab(strPrefix + "Lv_Bridge_Down", go => Bridge(go, -1f));
			Engine.RegisterPrefab(strPrefix + "Lv_Bridge_Up", go => Bridge(go, 1f));
		}

		// The forward hunts: each theme's hunted monster, as the stage data names it, with coins and a potion.
		RoadDesign("Town/Forward/Town_Forward_00", VIEWMODE__.FOWARD_, DDOBJECT_TYPE__.ORC_);
		RoadDesign("Forest/Forward/Forest_Forward_00", VIEWMODE__.FOWARD_, DDOBJECT_TYPE__.GOBLIN_);
		RoadDesign("Catacomb/Forward/Catacomb_Forward_00", VIEWMODE__.FOWARD_, DDOBJECT_TYPE__.SKELETON_);
		// The skeletons the tutorial's first steps send.
		RoadDesign("Tutorial/Forward/Tutorial_Forward_00", VIEWMODE__.FOWARD_, DDOBJECT_TYPE__.SKELETON_);
		// The boss views: coins and a potion along the road.
		foreach (string strTheme in st_Themes)
			RoadDesign(strTheme + "/Boss/" + strTheme + "_Boss_00", VIEWMODE__.BOSS_, DDOBJECT_TYPE__.COIN_);
		// The side views: a ballista to fire at the target ahead, every two pieces, between coins.
		foreach (string strFolder in new[] { "Town/Side/Town_Side_00", "Tutorial/Side/Tutorial_Side_00" })
			Design(strFolder, VIEWMODE__.SIDE_, batch =>
			{
				for (int i = 0; i < 4; i++)
					Point(batch, i % 2 == 0 ? DDOBJECT_TYPE__.BALLISTA_ : DDOBJECT_TYPE__.COIN_, new Vector3(0, 0, i * RoadLength + 10f));
			});
		// The spirals: the first design links the bridge to the spiral, the others follow it in turn.
		// The link lays no piece: the one above it is laid with it.
		foreach (string strFolder in new[] { "Town/Helical/Town_Helical_", "Tutorial/Helical/Tutorial_Helical_" })
		{
			Engine.RegisterPrefab("Prefabs/LevelDesign/" + strFolder + "00", go => Helical(go, false));
			Engine.RegisterPrefab("Prefabs/LevelDesign/" + strFolder + "01", go => Helical(go, true));
		}
		// The tutorial's spiral brings its target itself: an eighth of a turn in, the party comes upon
		// it a quarter turn further on.
		Engine.RegisterPrefab("Prefabs/LevelDesign/Tutorial/Helical/Tutorial_Helical_00", go =>
		{
			Helical(go, false);
			SpiralTrigger<BurglarSpawn>(go, 45f).m_SpawnPoint = Child(go, "BurglarSpawnPoint", OnSpiral(135f)).transform;
		});
		// The bridges: a coin halfway up or down.
		Design("BridgeUp/BridgeUp_00", VIEWMODE__.BRIDGE_UP_, batch => Point(batch, DDOBJECT_TYPE__.COIN_, new Vector3(0, BridgeHeight / 2, 0.5f)));
		Design("BridgeDown/BridgeDown_00", VIEWMODE__.BRIDGE_DOWN_, batch => Point(batch, DDOBJECT_TYPE__.COIN_, new Vector3(0, -BridgeHeight / 2, 0.5f)));
	}

	/// <summary>A piece's LevelData, its road ending at vRoadEnd, where the next piece starts.</summary>
	static LevelData Piece(GameObject go, Vector3 vRoadEnd)
	{
		LevelData data = go.AddComponent<LevelData>();
		data.m_RoadEnd = Child(go, "RoadEnd", vRoadEnd).transform;
		Prefabs.Wire(data);
		return data;
	}

	/// <summary>
	/// A piece of road of a view: entering it lays the next piece (and the next part of the view's
	/// design) ahead, halfway along it the oldest piece behind is taken away.
	/// </summary>
	static void Road(GameObject go, LEVEL__ level)
	{
		Piece(go, new Vector3(0, 0, RoadLength));
		Trigger<Trigger_ActiveLevel>(go, 1f).m_ViewMode = level;
		Trigger<Trigger_DeactiveLevel>(go, RoadLength / 2);
	}

	/// <summary>
	/// A bridge between two views, climbing (fDir 1) or dropping (-1): the party runs onto it from the
	/// view it leaves and off it into the view it goes to, through the triggers BridgeOnEnable turns on
	/// for the pending change (into the spiral, the camera's clip); halfway the oldest piece behind is taken away. The down bridge's mesh
	/// is hidden while a spiral stands on it.
	/// </summary>
	static void Bridge(GameObject go, float fDir)
	{
		LevelData data = Piece(go, new Vector3(0, fDir * BridgeHeight, 0));
		data.m_BG1Point = Child(go, "BG1Point", new Vector3(-7f, 0, -2f)).transform;
		data.m_BG2Point = Child(go, "BG2Point", new Vector3(-14f, 0, -10f)).transform;
		go.AddComponent<MeshRenderer>();
		VIEWMODE__ bridgeView = fDir > 0 ? VIEWMODE__.BRIDGE_UP_ : VIEWMODE__.BRIDGE_DOWN_;
		BridgeOnEnable bridge = go.AddComponent<BridgeOnEnable>();
		GameObject Change(string strName, VIEWMODE__ view, Vector3 vLocal, Vector3 vSize)
		{
			Trigger_ChangeViewMode change = Trigger<Trigger_ChangeViewMode>(go, vLocal, vSize);
			change.name = strName;
			change.m_ChangeViewMode = view;
			change.gameObject.SetActive(false);
			return change.gameObject;
		}
		Vector3 vOn = new Vector3(0, 0, 0.5f), vOnSize = new Vector3(RoadLength, 4f, 1f);
		bridge.m_Trigger_FowardToBridge = Change("FowardToBridge", bridgeView, vOn, vOnSize);
		bridge.m_Trigger_SideToBridge = Change("SideToBridge", bridgeView, vOn, vOnSize);
		bridge.m_Trigger_HelicalToBridge = Change("HelicalToBridge", bridgeView, vOn, vOnSize);
		bridge.m_Trigger_BossToBridge = Change("BossToBridge", bridgeView, vOn, vOnSize);
		Vector3 vOff = new Vector3(0, fDir * BridgeHeight, 0), vOffSize = new Vector3(RoadLength, 1f, RoadLength);
		bridge.m_Trigger_BridgeToFoward = Change("BridgeToFoward", VIEWMODE__.FOWARD_, vOff, vOffSize);
		// Into the side view the slab ends where the side road starts, so the side view's jumps land
		// past it, not back in it (which would begin the side view again, sending its monsters away).
		bridge.m_Trigger_BridgeToSide = Change("BridgeToSide", VIEWMODE__.SIDE_, vOff - new Vector3(0, 0, RoadLength / 2), vOffSize);
		// Into the spiral no view change: the camera's clip into it, whose events turn the view. The
		// party takes to the spiral halfway through the clip, having run on down or up the bridge
		// (at 5 or 3 a second): the trigger stands where that brings it to the bridge's end.
		float fRunOn = (fDir > 0 ? 3f : 5f) * 0.5f - 1f;
		Trigger_CameraAnimation toHelical = Trigger<Trigger_CameraAnimation>(go, vOff - new Vector3(0, fDir * fRunOn, 0), vOffSize);
		toHelical.name = "BridgeToHelical";
		toHelical.m_CameraAnimation = fDir > 0 ? Trigger_CameraAnimation.CAM_ANI__.BRIDGEUP_HELICAL : Trigger_CameraAnimation.CAM_ANI__.BRIDGEDOWN_HELICAL;
		toHelical.gameObject.SetActive(false);
		bridge.m_Trigger_BridgeToHelical = toHelical.gameObject;
		bridge.m_Trigger_BridgeToBoss = Change("BridgeToBoss", VIEWMODE__.BOSS_, vOff, vOffSize);
		Trigger<Trigger_DeactiveLevel>(go, new Vector3(0, fDir * BridgeHeight / 2, 0), new Vector3(RoadLength, 1f, RoadLength));
	}

	/// <summary>
	/// Where the spiral's road passes, seen from a piece: the piece turns about its axis and sinks
	/// half its rise a turn, so the point of its road that comes round to the party after fTurn
	/// degrees of the turn lies fTurn back round the axis and as much higher, at the party's height.
	/// </summary>
	static Vector3 OnSpiral(float fTurn)
	{
		return Quaternion.Euler(0, -fTurn, 0) * new Vector3(0, 0, -HelicalRadius) + Vector3.up * (0.5f + HelicalRise / 2 * fTurn / 360f);
	}

	/// <summary>A trigger on the spiral's road, which meets the party after fTurn degrees of the turn.</summary>
	static T SpiralTrigger<T>(GameObject parent, float fTurn) where T : Component
	{
		return Trigger<T>(parent, OnSpiral(fTurn), Vector3.one);
	}

	/// <summary>
	/// A piece of the spiral, two turns high, with its design: it turns on its main object, which
	/// holds the design and the next piece. A quarter turn in, the party lays the next piece above
	/// (bLay), which hangs on it, and takes the oldest away, so the pool's pieces come round again
	/// for as long as the spiral lasts; the pieces before it are taken away as the spiral starts.
	/// </summary>
	static void Helical(GameObject go, bool bLay)
	{
		LevelData data = Piece(go, new Vector3(0, HelicalRise, 0));
		data.m_MainObject = Child(go, "MainObject", Vector3.zero).transform;
		data.m_LevelBatch = Scenes.Child(data.m_MainObject.gameObject, "LevelBatch").AddComponent<DDLevelBatch>();
		data.m_LevelBatch.m_LevelType = VIEWMODE__.HELICAL_;
		Point(data.m_LevelBatch, DDOBJECT_TYPE__.COIN_, OnSpiral(180f));
		if (bLay)
		{
			SpiralTrigger<Trigger_ActiveLevel>(go, 90f).m_ViewMode = LEVEL__.HELICAL_;
			SpiralTrigger<Trigger_DeactiveLevel>(go, 90f);
		}
	}

	/// <summary>A design registered under Prefabs/LevelDesign/: a DDLevelBatch of the view, filled by fill.</summary>
	static void Design(string strPath, VIEWMODE__ view, System.Action<DDLevelBatch> fill)
	{
		Engine.RegisterPrefab("Prefabs/LevelDesign/" + strPath, go =>
		{
			DDLevelBatch batch = go.AddComponent<DDLevelBatch>();
			batch.m_LevelType = view;
			fill(batch);
		});
	}

	/// <summary>A design two pieces long: on each piece three of type, two coins and (on the second) a heal potion.</summary>
	static void RoadDesign(string strPath, VIEWMODE__ view, DDOBJECT_TYPE__ type)
	{
		Design(strPath, view, batch =>
		{
			for (int i = 0; i < 2; i++)
			{
				float z = i * RoadLength;
				Point(batch, type, new Vector3(-0.5f, 0, z + 6f));
				Point(batch, type, new Vector3(0.5f, 0, z + 12f));
				Point(batch, type, new Vector3(0, 0, z + 18f));
				Point(batch, DDOBJECT_TYPE__.COIN_, new Vector3(0, 0, z + 3f));
				Point(batch, i == 0 ? DDOBJECT_TYPE__.COIN_ : DDOBJECT_TYPE__.HEALPOTION_, new Vector3(0, 0, z + 9f));
			}
		});
	}

	static void Point(DDLevelBatch batch, DDOBJECT_TYPE__ type, Vector3 vLocal)
	{
		Child(batch.gameObject, "PlacePoint_" + type, vLocal).AddComponent<PlacePoint>().m_PlaceObjectType = type;
	}
}
