/*
 * Sends the player into a stage. It switches the NPC to rex, dims the menu and plays every dialog
 * line. It then points the touch guide at Stage_Btn and waits for that button to be clicked. The
 * shadow and the guide are removed right after the click, followed by a 0.5 s pause before the
 * manager moves on.
 */
using UnityEngine;

[System.Serializable]
public class MT_MENU_07_INTO_STAGE : MenuTutorialSequence 
{
	public GameObject	 Stage_Btn;

	public override System.Collections.IEnumerator Flow(NPCDialogControl[] dialog_Arr)
	{
		NPCDialog.instance.ChangeNpc( NPC_NAME.NPC_rex );

		yield return new WaitForSeconds(1.0f);

		MenuTutorialManager.instance.ShadowOn();

		for( int i = 0; i < dialog_Arr.Length; i++ )
		{
			NPCDialog.instance.BalloonText( dialog_Arr[i].m_strText, dialog_Arr[i].m_iFontSize );
			NPCDialog.instance.EmotionOn( dialog_Arr[i].emotionType );

			// An auto line stays for its own m_fTextUpdateTime. Any other line waits 0.3 s and
			// then for a fresh left-button press, polled once per frame.
			if( dialog_Arr[i].m_bAutoDialog == true )
			{
				yield return new WaitForSeconds( dialog_Arr[i].m_fTextUpdateTime );
			}
			else
			{
				yield return new WaitForSeconds( 0.3f );

				bool bMouseButtonDown = Input.GetMouseButtonDown( 0 );

				while( bMouseButtonDown == false )
				{
					yield return null;

					bMouseButtonDown = Input.GetMouseButtonDown( 0 );
				}

				yield return new WaitForSeconds( 0.2f );
			}
		}

		NPCDialog.instance.DialogOff();

		yield return new WaitForSeconds(1.0f);
		
		// 스테이지 버튼
		UserInputGuide.instance.SetPosition_TouchGuide( true, new Vector3( 68f, -257, 0 ), Quaternion.AngleAxis(180, new Vector3 (0, 0, 1)) );
		// _Click is the ButtonClickCheck added by the first call; the loop below polls it every
		// frame until IsButtonClick turns true.
		var _Click = MenuTutorialManager.instance.ModifyButtonLayer( Stage_Btn );
		while (_Click.IsButtonClick == false)
		{
			yield return null;
		}
		MenuTutorialManager.instance.ModifyButtonLayer( Stage_Btn );
		MenuTutorialManager.instance.ShadowOff();
		UserInputGuide.instance.SetPosition_TouchGuide( false );

		yield return new WaitForSeconds(0.5f);

		EndSequence();
	}
}
