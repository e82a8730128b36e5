using UnityEngine;

namespace OBVATO
{
    /// <summary>
    /// Pieces of load addresses: file + streamingAssetsPath is the streaming assets folder as a URL.
    /// </summary>
    public static class URL
    {
        public const string file = "file://";

        public static string streamingAssetsPath
        {
            get { return Application.streamingAssetsPath; }
        }
    }
}
