using UnityEngine;

namespace Crossword
{
    /// <summary>
    /// The profile a new player starts with.
    /// </summary>
    [CreateAssetMenu(fileName = "PlayerProfileBase", menuName = "Crosswords/Base Player Profile", order = 55)]
    public class BasePlayerProfileData : ScriptableObject
    {
        public PlayerProfile PlayerProfile;
    }
}
