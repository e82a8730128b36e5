/*
 * Checks the rigidbody every physics step and wakes it if it sleeps.
 */
using UnityEngine;

public class RigidbodyWakeUp : MonoBehaviour {

    void FixedUpdate() {
        if (rigidbody.IsSleeping())
        {
            rigidbody.WakeUp();
        }
    }
}
