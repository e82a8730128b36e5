using UnityEngine;

namespace OBVATO
{
    /// <summary>
    /// The result of a load: on success the field that matches request.type is filled, else error.
    /// </summary>
    public class LoaderResponse
    {
        public bool isSuccessful;
        public string error;
        public LoaderRequest request;
        public object extraData;
        public string text;
        public byte[] bytes;
        public Texture2D texture2D;
        public AssetBundle assetBundle;
    }
}
