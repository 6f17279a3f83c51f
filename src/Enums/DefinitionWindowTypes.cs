/*
 * Which dictionary a definition window shows: bonus, game or global.
 */
namespace Enums
{
    public enum DefinitionWindowTypes
    {
        BonusWords,
        GameDictionary,
        GlobalDictionary
    }
}
