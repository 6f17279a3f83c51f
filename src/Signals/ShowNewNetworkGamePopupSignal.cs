/*
 * A field-free signal class; firing its type is the message.
 */
namespace Signals
{
    public class ShowNewNetworkGamePopupSignal
    {
    }
}
