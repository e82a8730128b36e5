/*
 * Plays the rex dialog under the shadow and then guides one click on Play_Btn. The shadow is
 * turned off right after that click, with no pause, before the manager is told to advance.
 * Start_Btn is declared but is not read by Flow.
 */
using UnityEngine;

[System.Serializable]
public class MT_MENU_09_SELECT_FRIEND : MenuTutorialSequence 
{
	public GameObject	 Play_Btn;
	public GameObject	 Start_Btn;

	public override System.Collections.IEnumerator Flow(NPCDialogControl[] dialog_Arr)
	{
		NPCDialog.instance.ChangeNpc( NPC_NAME.NPC_rex );

		yield return new WaitForSeconds(1.0f);

		MenuTutorialManager.instance.ShadowOn();

		for( int i = 0; i < dialog_Arr.Length; i++ )
		{
			NPCDialog.instance.BalloonText( dialog_Arr[i].m_strText, dialog_Arr[i].m_iFontSize );
			NPCDialog.instance.EmotionOn( dialog_Arr[i].emotionType );

			// Auto lines time out on their own; manual lines wait 0.3 s, then for a new press,
			// then 0.2 s more.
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

		// 플레이 버튼
		UserInputGuide.instance.SetPosition_TouchGuide( true, new Vector3( -100f, -253, 0 ) );
		// The button keeps the lifted layer and parent until the paired call after the loop
		// restores them.
		var _Click = MenuTutorialManager.instance.ModifyButtonLayer( Play_Btn );
		while (_Click.IsButtonClick == false)
		{
			yield return null;
		}
		MenuTutorialManager.instance.ModifyButtonLayer( Play_Btn );
		UserInputGuide.instance.SetPosition_TouchGuide( false );

		MenuTutorialManager.instance.ShadowOff();

		EndSequence();
	}

}
