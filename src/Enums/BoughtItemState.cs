/*
 * Purchase state of an item: unknown, newly bought, or restored.
 */
namespace Enums
{
    public enum BoughtItemState
    {
        Unknown,
        Bought,
        Restored
    }
}
