/*
 * Kinds of entries in the online game list: matches or new.
 */
namespace Enums
{
    public enum OnlineGameListType
    {
        PvpMatch,
        Pve,
        NewGame
    }
}
