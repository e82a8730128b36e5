/*
 * Spawns the next level piece when the player's trigger collider enters, unless a pending skip
 * flag consumes this entry. Each instance fires at most once per enable, while the static skip
 * flags are shared by all instances and cleared by OnGameStart. When the view manager reports a
 * pending view change, the trigger places the exit piece for the current view and advances
 * instead. A BOSS_ trigger taking that path makes the next firing trigger do nothing.
 */
using UnityEngine;
public class Trigger_ActiveLevel : MonoBehaviour 
{
	public LEVEL__ m_ViewMode;
	
	private static bool m_bPassCreate = false;
	
	private static bool m_bBossPassCreate = false;
	
	private bool m_bUse;

	public static void OnGameStart()
	{
		m_bPassCreate = false;
		m_bBossPassCreate = false;
	}
	

	void OnEnable()
	{
		m_bUse = false;
	}

	void OnTriggerEnter(Collider CollObj)
	{
		if(CollObj.CompareTag("PC_TRIGGER") == false)
			return;

		if(m_bUse == true)
			return;

		m_bUse = true;

		// The boss flag is checked first, and each skip flag swallows exactly one trigger.
		if(m_bBossPassCreate == true)
		{
			m_bBossPassCreate = false;
			return;
		}

		if(m_bPassCreate == true)
		{
			m_bPassCreate = false;
			return;
		}

		if(CheckChangeLevel() == true)
		{
			ActiveNextChangeLevel();

			if(m_ViewMode == LEVEL__.BOSS_)
				m_bBossPassCreate = true;

			return;
		}

		if(m_ViewMode == LEVEL__.HELICAL_)
		{
			// A HELICAL_ trigger places nothing unless the current view mode is already HELICAL_.
			if(ViewModeManager.GetManager().GetCurrentViewMode() != VIEWMODE__.HELICAL_)
				return;
		}

		LevelSpawner.GetLevelSpawner().PlaceLevel(m_ViewMode);

		// After the piece itself, the matching level design is placed; other LEVEL__ values get
		// none.
		switch(m_ViewMode)
		{
		case LEVEL__.FOWARD_:
			LevelSpawner.GetLevelSpawner().PlaceFowardLevelDesign();
			break;
		case LEVEL__.HELICAL_:
			LevelSpawner.GetLevelSpawner().PlaceHelicalLevelDesign();
			break;
		case LEVEL__.SIDE_:
			LevelSpawner.GetLevelSpawner().PlaceSideLevelDesign();
			break;
		case LEVEL__.BOSS_:
			LevelSpawner.GetLevelSpawner().PlaceBossLevelDesign();
			break;
		}
	}

	private bool CheckChangeLevel()
	{
		if(ViewModeManager.GetManager().IsNextViewChange())
		   return true;

		return false;
	}

	private void ActiveNextChangeLevel()
	{
		LevelSpawner LevelSpawn = LevelSpawner.GetLevelSpawner();
		VIEWMODE__ ViewMode = ViewModeManager.GetManager().GetCurrentViewMode();

		if(ViewMode == VIEWMODE__.BOSS_)
		{
			LevelSpawn.PlaceLevel(LEVEL__.BOSS_OUT_);
		}
		else if(ViewMode == VIEWMODE__.HELICAL_)
		{
			LevelSpawn.PlaceLevel(LEVEL__.HC_OUT_);

			// Only the helical exit also attaches the active level.
			LevelSpawn.AttachActiveLevel();
		}
		// ActiveNextLevel runs only when the current view is not HELICAL_, so boss and other views
		// advance here.
		bool bHelicalViewMode = false;
		if(ViewMode == VIEWMODE__.HELICAL_)
			bHelicalViewMode = true;
		
			if(bHelicalViewMode == false)
				LevelSpawn.ActiveNextLevel();
	}
}
