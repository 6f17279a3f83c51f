/*
 * Fired by InternetManager.CheckInternetConnection when reachability reports no connection.
 */
namespace Signals
{
    public class NoInternetConnectionSignal
    {
    }
}
