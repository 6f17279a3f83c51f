namespace Worlds
{
    /// <summary>
    /// Gift for finishing a chapter. Stored as an int in the worlds asset, so the values are fixed.
    /// </summary>
    public enum ChapterReward
    {
        Hint_1 = 0,
        Hint_2 = 1,
        Hint_3 = 2,
        Coins = 3
    }
}
