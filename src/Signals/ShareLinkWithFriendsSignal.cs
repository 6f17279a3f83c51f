/*
 * Carries no data; the signal's type alone is the message.
 */
namespace Signals
{
    public class ShareLinkWithFriendsSignal
    {
    }
}
