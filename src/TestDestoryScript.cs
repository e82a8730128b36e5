using UnityEngine;

/// <summary>
/// Logs a warning when the object is destroyed.
/// </summary>
public class TestDestoryScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnDestroy()
	{
		CLogger.LogWarning("Destroy!!");
	}
}
