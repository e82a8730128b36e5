/*
 * Resets local rotation to identity every frame, after Update runs.
 */
using UnityEngine;

public class IdentityRotation : UnityEngine.MonoBehaviour
{
    public IdentityRotation()
    { }

    void LateUpdate()
    {
        transform.localRotation = Quaternion.identity;
    }
}
