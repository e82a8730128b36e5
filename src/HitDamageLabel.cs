/*
 * Destroys the GameObject this component is attached to.
 */
using UnityEngine;

public class HitDamageLabel : MonoBehaviour 
{
    public void DeleteThis()
    {
        Destroy(gameObject);
    }
}
