using UnityEngine;

/// <summary>
/// The animation events of the opening CG. Its dialogs are shown one after another; each event
/// hides the current one and shows the next.
/// </summary>
public class CGAnimationEvent : MonoBehaviour
{
	public GameObject[] m_Dialogs = new GameObject[0];

	int m_iCurrent = -1;

	static CGAnimationEvent st_Current;

	void Awake()
	{
		st_Current = this;
	}

	/// <summary>
	/// Called by the CG's animation events and by Lua; the int is the event's parameter. Past the
	/// last dialog nothing more is shown.
	/// </summary>
	public static void ShowNextDialog(int iEventParam)
	{
		if (st_Current == null)
			return;
		CGAnimationEvent cg = st_Current;
		if (cg.m_iCurrent >= 0 && cg.m_iCurrent < cg.m_Dialogs.Length)
			cg.m_Dialogs[cg.m_iCurrent].SetActive(false);
		cg.m_iCurrent++;
		if (cg.m_iCurrent < cg.m_Dialogs.Length)
			cg.m_Dialogs[cg.m_iCurrent].SetActive(true);
	}
}
