/*
 * Three seconds after Start, enables movement and control on targetParty; each left mouse click
 * then flips its side direction.
 */
using UnityEngine;
using System.Collections;

public class PVPUserInput : MonoBehaviour
{
	public PVPParty targetParty;
	
	void Start()
	{
		StartCoroutine(TestCode());
	}
	
	IEnumerator TestCode()
	{
		yield return new WaitForSeconds(3.0f);
		targetParty.moveAvailable = true;
		targetParty.controlAvailable = true;
	}
	
	void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			targetParty.ChangeSideDirection();
		}
	}
}
