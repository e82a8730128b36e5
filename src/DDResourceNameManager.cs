/*
 * Two MonoBehaviours, each keeping a reference to itself in a private static field that only its
 * own private getter reads.
 */
using UnityEngine;

public class DDResourceNameManager : MonoBehaviour
{
    /// <summary>
    /// Each construction overwrites the static field, so the most recently constructed instance is
    /// the one returned.
    /// </summary>
    private DDResourceNameManager() { st_Manager = this; }
    private static DDResourceNameManager st_Manager = null;
    private static DDResourceNameManager GetManager() { return st_Manager; }
}

public class DDResourceNameParser : MonoBehaviour
{
    private DDResourceNameParser() { st_Manager = this; }
    private static DDResourceNameParser st_Manager = null;
    private static DDResourceNameParser GetManager() { return st_Manager; }
}
