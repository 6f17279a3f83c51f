/*
 * Fired by InternetManager.Update when reachability changes back to connected.
 */
namespace Signals
{
    public class YesInternetConnectionSignal
    {
    }
}
