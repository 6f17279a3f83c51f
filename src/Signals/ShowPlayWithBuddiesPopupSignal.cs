/*
 * Holds no fields; only the signal type itself carries meaning.
 */
namespace Signals
{
    public class ShowPlayWithBuddiesPopupSignal
    {
    }
}
