/*
 * Plays the attached Animation each time this object is enabled.
 */
using UnityEngine;

public class NewRewardAnimation : MonoBehaviour {
	
    private void OnEnable()
    {
        animation.Play();
    }
}
