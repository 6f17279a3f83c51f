/*
 * Booster kinds; MegaHint is zero, so it is the enum's default.
 */
namespace Enums
{
    public enum BoostersType
    {
        Hint = 100,
        MegaHint = 0,
        TargetHint = 150
    }
}
