/*
 * Defines a component with no fields or callbacks.
 */
using UnityEngine;

public class Trigger_PlayerBulletBomb : MonoBehaviour
{
}
