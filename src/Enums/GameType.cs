/*
 * Game mode: player versus player or player versus environment.
 */
namespace Enums
{
    public enum GameType
    {
        Pvp,
        Pve
    }
}
