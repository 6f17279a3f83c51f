/*
 * Outcomes of using a booster; Ok is zero, the default value.
 */
namespace Enums
{
    public enum UseBoosterResponses
    {
        Ok,
        NoMoreLetters,
        NotEnoughCoins,
        WrongTargetLetter,
        Undefined
    }
}
