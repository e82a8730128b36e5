using System.Collections.Generic;

namespace OBVATO
{
    /// <summary>
    /// A set of loader queues (LoaderBundle holds LoaderQueue of Loader).
    /// </summary>
    public class LoaderBundleBase<TQueue, TLoader> : List<TQueue>
        where TQueue : LoaderQueueBase<TLoader>
        where TLoader : Loader
    {
    }
}
