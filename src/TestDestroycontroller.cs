/*
 * Deactivates target on start, then destroys it one second later from a coroutine.
 */
using UnityEngine;
using System.Collections;

public class TestDestroycontroller : MonoBehaviour {
	public GameObject target;

	// Use this for initialization
	void Start () 
	{
		target.gameObject.SetActive(false);
		StartCoroutine(Cr());
	}
	
	IEnumerator Cr()
	{
		yield return new WaitForSeconds(1);
		Destroy(target);
	}
}
