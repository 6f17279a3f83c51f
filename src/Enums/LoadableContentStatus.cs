/*
 * Load lifecycle states; Undefined is zero and so the default value.
 */
namespace Enums
{
    public enum LoadableContentStatus
    {
        Undefined,
        NotLoaded,
        Loading,
        Loaded,
        Failed,
    }
}
