using System.Collections.Generic;

namespace OBVATO
{
    /// <summary>
    /// A queue of loaders (LoaderQueue holds Loader).
    /// </summary>
    public class LoaderQueueBase<TLoader> : Queue<TLoader> where TLoader : Loader
    {
    }
}
