namespace OBVATO
{
    /// <summary>
    /// What to load: the address and the kind of result wanted.
    /// </summary>
    public class LoaderRequest
    {
        public string url;
        public LoaderType type;

        public LoaderRequest(string url, LoaderType type)
        {
            this.url = url;
            this.type = type;
        }
    }
}
