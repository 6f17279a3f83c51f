/*
 * Carries no data; the signal's type alone is the whole message.
 */
namespace Signals
{
    public class ChangePvpLevelSignal
    {
    }
}
