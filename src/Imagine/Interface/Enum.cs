/*
 * Enums for how the application caches data and how it reaches the network, as reported by
 * IApplication.
 */
namespace Imagine.Interface.Enum
{
    public enum CachingMode
    {
        None,
        SimpleServerCaching
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }
}
