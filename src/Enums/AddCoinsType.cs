/*
 * Reasons for adding coins, from level completion to purchases and rewards.
 */
namespace Enums
{
    public enum AddCoinsType
    {
        LevelComplete,
        OpenGoldenWord,
        OpenLetter,
        Purchase,
        Video,
        Daily
    }
}
