/*
 * Teaches buying and picking characters in one coroutine. It switches the NPC to rex, then plays
 * fixed ranges of dialog_Arr between guided clicks. Indexes 0 to 2 come before Buy_Btn[0], index 3
 * before Buy_Btn[1], and index 4 before Join_Btn[0]. It then walks through the pair Join_Btn[0]
 * and Character_Slot[0], then the pair Join_Btn[1] and Character_Slot[1]. Any remaining lines play
 * after those picks. Every guided click uses paired ModifyButtonLayer calls, and the shadow stays
 * on from the first dialog line to the end.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MT_MENU_02_BUY_CHARACTER : MenuTutorialSequence
{

	public GameObject[] Buy_Btn;
	public GameObject[] Join_Btn;
	public GameObject[] Character_Slot;

	public override IEnumerator Flow( NPCDialogControl[] dialog_Arr )
	{
		NPCDialog.instance.ChangeNpc( NPC_NAME.NPC_rex );

		yield return new WaitForSeconds(1.0f);

		MenuTutorialManager.instance.ShadowOn();

		// The split points 3, 4 and 5 are fixed, so dialog_Arr needs at least five entries;
		// indexes 3 and 4 are read unconditionally. Each loop runs from the previous bound to the
		// next: 0..2, then 3, then 4, then 5 to the end.
		int _frist = 3;
		for( int i = 0; i < _frist; i++ )
		{
			NPCDialog.instance.BalloonText( dialog_Arr[i].m_strText, dialog_Arr[i].m_iFontSize );
			NPCDialog.instance.EmotionOn( dialog_Arr[i].emotionType );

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


		// 캐릭터 보러가기1
		UserInputGuide.instance.SetPosition_TouchGuide( true, new Vector3(0, -88, 0) );
		// Buy_Btn, Join_Btn and Character_Slot are each read at indexes 0 and 1, so each array
		// needs two entries. The button stays lifted and highlighted until the paired call below
		// restores it.
		var _Click = MenuTutorialManager.instance.ModifyButtonLayer( Buy_Btn[0] );
		while (_Click.IsButtonClick == false)
		{
			yield return null;
		}
		MenuTutorialManager.instance.ModifyButtonLayer( Buy_Btn[0] );

		UserInputGuide.instance.SetPosition_TouchGuide( false );

		// The dialog is reopened after the click; BalloonText is called again without an explicit
		// open step.
		int mid = 4;
		for( int i = _frist; i < mid; i++ )
		{
			NPCDialog.instance.BalloonText( dialog_Arr[i].m_strText, dialog_Arr[i].m_iFontSize );
			NPCDialog.instance.EmotionOn( dialog_Arr[i].emotionType );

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


		// 스위스1
		UserInputGuide.instance.SetPosition_TouchGuide( true, new Vector3(153, -88, 0f) );
		_Click = MenuTutorialManager.instance.ModifyButtonLayer( Buy_Btn[1] );
		while (_Click.IsButtonClick == false)
		{
			yield return null;
		}
		MenuTutorialManager.instance.ModifyButtonLayer( Buy_Btn[1] );

		UserInputGuide.instance.SetPosition_TouchGuide( false );


		// With end at 5, this loop shows only dialog_Arr[4].
		int end = 5;
		for( int i = mid; i < end; i++ )
		{
			NPCDialog.instance.BalloonText( dialog_Arr[i].m_strText, dialog_Arr[i].m_iFontSize );
			NPCDialog.instance.EmotionOn( dialog_Arr[i].emotionType );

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


		// 스위스 사용 버튼
		UserInputGuide.instance.SetPosition_TouchGuide( true, new Vector3(0, -88, 0f) );
		// This join click and the slot click right after it form one pair with no dialog between
		// them. Only one button is lifted at a time, because ModifyButtonLayer keeps a single
		// saved layer and parent.
		_Click = MenuTutorialManager.instance.ModifyButtonLayer( Join_Btn[0] );
		while (_Click.IsButtonClick == false)
		{
			yield return null;
		}
		MenuTutorialManager.instance.ModifyButtonLayer( Join_Btn[0] );
		UserInputGuide.instance.SetPosition_TouchGuide( false );

		// 선택 버튼
		UserInputGuide.instance.SetPosition_TouchGuide( true, new Vector3( -36, -283, 0 ), Quaternion.AngleAxis(180, new Vector3 (0, 0, 1)) );
		// For slot buttons the guide is rotated 180 degrees about the z axis, unlike the join and
		// buy guides, which use the default rotation.
		_Click = MenuTutorialManager.instance.ModifyButtonLayer( Character_Slot[0] );
		while (_Click.IsButtonClick == false)
		{
			yield return null;
		}
		MenuTutorialManager.instance.ModifyButtonLayer( Character_Slot[0] );
		UserInputGuide.instance.SetPosition_TouchGuide( false );

		yield return new WaitForSeconds( 1.0f );


		// 프로스트
		UserInputGuide.instance.SetPosition_TouchGuide( true, new Vector3(153, -88, 0f) );
		// The second pair repeats the first with index 1, at x 153 for the join button and x 91
		// for the slot.
		_Click = MenuTutorialManager.instance.ModifyButtonLayer( Join_Btn[1] );
		while (_Click.IsButtonClick == false)
		{
			yield return null;
		}
		MenuTutorialManager.instance.ModifyButtonLayer( Join_Btn[1] );
		UserInputGuide.instance.SetPosition_TouchGuide( false );

		// 선택버튼
		UserInputGuide.instance.SetPosition_TouchGuide( true, new Vector3( 91, -283, 0 ), Quaternion.AngleAxis(180, new Vector3 (0, 0, 1)) );
		_Click = MenuTutorialManager.instance.ModifyButtonLayer( Character_Slot[1] );
		while (_Click.IsButtonClick == false)
		{
			yield return null;
		}
		MenuTutorialManager.instance.ModifyButtonLayer( Character_Slot[1] );
		UserInputGuide.instance.SetPosition_TouchGuide( false );

		yield return new WaitForSeconds(1.0f);
		
				
		// If dialog_Arr has exactly five entries, this loop does nothing and the step goes
		// straight to closing the dialog.
		for( int i = end; i < dialog_Arr.Length; i++ )
		{
			NPCDialog.instance.BalloonText( dialog_Arr[i].m_strText, dialog_Arr[i].m_iFontSize );
			NPCDialog.instance.EmotionOn( dialog_Arr[i].emotionType );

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
		
		// The shadow is turned off only here, after all clicks and dialog, and not after each
		// click.
		MenuTutorialManager.instance.ShadowOff();

		yield return new WaitForSeconds(0.5f);
		
		EndSequence();
	}
}
