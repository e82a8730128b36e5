using System.Collections;

// TutorialSequence: one step of the in-game tutorial (the TS_*
// classes). The manager plays the steps in the order it registers them; each Flow runs as a
// coroutine on the manager with the step's NPC lines and ends by asking the manager for the next.
[System.Serializable]
public abstract class TutorialSequence
{
	TutorialManager m_Manager;

	public NPCDialogControl[] m_Dialog_Arr;

	public abstract IEnumerator Flow(NPCDialogControl[] dialog_Arr);

	public virtual void InitSequence(TutorialManager manager)
	{
		m_Manager = manager;
		m_Manager.RegisterSequence(this);
	}

	public void PlaySequence()
	{
		m_Manager.StartCoroutine(Flow(m_Dialog_Arr));
	}
}
