using UnityEngine;

//////////////////////////////////////////////////////
/// Summery
/// Trigger_Parachute는 영구 파라쉬트
/// Trigger_Indicator_BridgeDown의 파라쉬트와 다른 스크립트
/// 다른 파라쉬트는 OnSwitchState가 되면서 작동됨.
/////////////////////////////////////////////////////
public class Trigger_Parachute : MonoBehaviour
{
	public bool m_bAppear = false;

	public bool m_bBrDown = true;
}
