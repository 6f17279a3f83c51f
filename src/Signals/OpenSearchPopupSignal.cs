/*
 * Carries a player's level, avatar URL and name as public fields.
 */
namespace Signals
{
    public class OpenSearchPopupSignal
    {
        public int PlayerLevel;
        public string AvatarUrl;
        public string PlayerName;
    }
}
