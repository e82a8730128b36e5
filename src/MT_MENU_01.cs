/*
 * Runs one menu tutorial step as a coroutine. After a 1 s pause it dims the menu and shows every
 * dialog line in turn. It then points the touch guide at Character_Btn and waits for that button
 * to be clicked. The manager starts Flow through PlaySequance, and the closing EndSequence call
 * hands control to the next step.
 */
using UnityEngine;

[System.Serializable]
public class MT_MENU_01 : MenuTutorialSequence 
{
	public GameObject	 Character_Btn;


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
				// Input.GetMouseButtonDown is true only in the frame a press begins, so a press
				// during this 0.3 s does not count. The loop below re-reads it after every frame
				// until a new press shows up.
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


		// 캐릭터 버튼
		UserInputGuide.instance.SetPosition_TouchGuide( true, new Vector3( -200, -435, 0f ), Quaternion.AngleAxis(180, new Vector3 (0, 0, 1)) );
		// The first ModifyButtonLayer call lifts the button above the shadow and returns the click
		// watcher polled below. The second call on the same object puts it back.
		var _Click = MenuTutorialManager.instance.ModifyButtonLayer( Character_Btn );
		while (_Click.IsButtonClick == false)
		{
			yield return null;
		}
		MenuTutorialManager.instance.ModifyButtonLayer( Character_Btn );
		MenuTutorialManager.instance.ShadowOff();
		UserInputGuide.instance.SetPosition_TouchGuide( false );

		yield return new WaitForSeconds(0.5f);

		NPCDialog.instance.DialogOff();

		EndSequence();
	}

}
