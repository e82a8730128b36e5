using UnityEngine;

namespace OBVATO
{
    /// <summary>
    /// Scene data built next to a map prefab in its bundle ("Map/name.prefab.lightmap").
    /// </summary>
    public static class BuildAssetBundleData
    {
        /// <summary>
        /// The lightmap data of the map in use. Nothing renders here, so setting it up keeps it
        /// until the next map replaces it.
        /// </summary>
        public static Object lightmap { get; private set; }

        public static void SetupLightmap(Object lightmapData)
        {
            lightmap = lightmapData;
        }
    }
}
