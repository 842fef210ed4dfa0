// Stand-in for the ObservableDictionary that BestHTTP ships (PlatformSupport): a dictionary of the
// extra query parameters of a Socket.IO connection. The change notifications of the original are
// not used, so it is a plain dictionary.
using System.Collections.Generic;

namespace PlatformSupport.Collections.ObjectModel
{
    public class ObservableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
