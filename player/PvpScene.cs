using UnityEngine;

/// <summary>
/// The PVP scene, "MainGamePVP", which DDGame loads for a PVP match: the battle scene's camera rig,
/// the two parties with a pivot per formation and party order, the controller that fills them from
/// the player's slotted characters, the player's input and the sound player; built under an inactive root and woken
/// together as a scene load wakes them. Also the characters' own attack trigger, which their
/// prefab holds switched off until a PVP (or fellow) character turns it on.
/// </summary>
public static class PvpScene
{
	public const string Name = "MainGamePVP";

	public static GameObject Root;

	public static void Register()
	{
		Engine.RegisterScene(Name, () => Build());
	}

	static T Add<T>(GameObject parent, string strName) where T : Component { return Prefabs.Add<T>(parent, strName); }
	static GameObject Child(GameObject parent, string strName) { return Scenes.Child(parent, strName); }

	// Each formation's pivots (Default, Attack, Defence), first to third in the party's order: the
	// first in front, the other two to its sides; Attack pushes the three forward, Defence spreads
	// them back.
	static readonly Vector3[][] st_FormationPivots =
	{
		new[] { new Vector3(0f, 0f, 1f), new Vector3(-1.2f, 0f, 0f), new Vector3(1.2f, 0f, 0f) },
		new[] { new Vector3(0f, 0f, 2f), new Vector3(-1f, 0f, 1f), new Vector3(1f, 0f, 1f) },
		new[] { new Vector3(0f, 0f, 0f), new Vector3(-1.5f, 0f, -1f), new Vector3(1.5f, 0f, -1f) },
	};

	/// <summary>A party at its start, with its formations' pivots under it.</summary>
	static PVPParty BuildParty(string strName, Vector3 vPos, Quaternion qRot)
	{
		PVPParty party = Add<PVPParty>(Root, strName);
		for (int f = 0; f < party.formationPivots.Length; f++)
		{
			GameObject formation = Child(party.gameObject, "Formation" + (f + 1));
			party.formationPivots[f] = new PVPParty.FormationPivot();
			for (int i = 0; i < 3; i++)
			{
				party.formationPivots[f].pivots[i] = Child(formation, "Pivot" + i).transform;
				party.formationPivots[f].pivots[i].localPosition = st_FormationPivots[f][i];
			}
		}
		party.gameObject.transform.position = vPos;
		party.gameObject.transform.rotation = qRot;
		return party;
	}

	/// <summary>Builds the PVP scene and wakes it: the player's party at the start, the opponent's 20 ahead facing it.</summary>
	public static PVPGameController Build()
	{
		Root = new GameObject("MainPVPObject");
		Root.SetActive(false);

		GameObject camera = Child(Child(Root, "CameraNode"), "Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<MainCamera>();

		PVPParty player = BuildParty("PlayerParty", Vector3.zero, Quaternion.identity);
		PVPParty enemy = BuildParty("EnemyParty", new Vector3(0f, 0f, 20f), Quaternion.Euler(0f, 180f, 0f));

		CameraControll cam = Add<CameraControll>(Root, "CameraControll");
		cam.target = player.gameObject.transform;
		cam.TargetCamera = camera.transform;
		Prefabs.Wire(cam);

		PVPGameController controller = Add<PVPGameController>(Root, "PVPGameController");
		controller.playerParty = player;
		controller.enemyParty = enemy;
		Add<PVPUserInput>(Root, "PVPUserInput").targetParty = player;
		// The music and effects player is Main's, kept across loads (DDGame detaches it when the match
		// is left); a match started without it has its own.
		if (!MonoSingleton<SoundListener>.isCreated) Scenes.BuildSoundListener().transform.parent = Root.transform;

		Root.SetActive(true);
		return controller;
	}
}
