/*
 * Each frame, copies renderQueue onto the shared material, which changes every renderer using it;
 * runOnlyOnce stops after one play-mode frame.
 */
using UnityEngine;

public class ControlParticle : MonoBehaviour {

	public bool runOnlyOnce = false;

	public int renderQueue = 30001;
	void Start () {
	
	}
	void Update(){ 
		if(renderer != null && renderer.sharedMaterial != null){ 
			renderer.sharedMaterial.renderQueue = renderQueue;
		}
		if(runOnlyOnce && Application.isPlaying){ 
			enabled = false;
		}
	} 
}
