/*
 * Scene identifiers with explicit values; zero is unnamed, so default matches none.
 */
namespace Enums
{
    public enum ProjectScenes
    {
        Menu = 1,
        Profile = 4,
        Game = 2,
        Empty = 3
    }
}
