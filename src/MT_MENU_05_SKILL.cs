// The game's own MT_MENU_05_SKILL (missing from the first commit), written from its callers and
// its sibling steps: the menu tutorial's skill step, played after buying the characters and before
// entering a stage. The NPC says its lines, then the skill button is lifted above the shadow and
// pointed at until the player clicks it.
using UnityEngine;

[System.Serializable]
public class MT_MENU_05_SKILL : MenuTutorialSequence
{
	public GameObject	 Skill_Btn;
	public Vector3		 m_vGuidePos = new Vector3( 0f, -257f, 0f );

	public override System.Collections.IEnumerator Flow(NPCDialogControl[] dialog_Arr)
	{
		yield return new WaitForSeconds(1.0f);

		MenuTutorialManager.instance.ShadowOn();

		for( int i = 0; i < dialog_Arr.Length; i++ )
		{
			NPCDialog.instance.BalloonText( dialog_Arr[i].m_strText, dialog_Arr[i].m_iFontSize );
			NPCDialog.instance.EmotionOn( dialog_Arr[i].emotionType );

			if( dialog_Arr[i].m_bAutoDialog == true )
			{
				yield return new WaitForSeconds( dialog_Arr[i].m_fTextUpdateTime );
			}
			else
			{
				// Waits for a new click, so the one that closed the last line does not count.
				yield return new WaitForSeconds( 0.3f );

				while( Input.GetMouseButtonDown( 0 ) == false )
				{
					yield return null;
				}

				yield return new WaitForSeconds( 0.2f );
			}
		}

		NPCDialog.instance.DialogOff();

		yield return new WaitForSeconds(1.0f);

		UserInputGuide.instance.SetPosition_TouchGuide( true, m_vGuidePos );
		var _Click = MenuTutorialManager.instance.ModifyButtonLayer( Skill_Btn );
		while (_Click.IsButtonClick == false)
		{
			yield return null;
		}
		MenuTutorialManager.instance.ModifyButtonLayer( Skill_Btn );
		MenuTutorialManager.instance.ShadowOff();
		UserInputGuide.instance.SetPosition_TouchGuide( false );

		yield return new WaitForSeconds(0.5f);

		EndSequence();
	}
}
