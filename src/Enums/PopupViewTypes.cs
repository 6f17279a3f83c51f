/*
 * Popup view kinds; currently LevelCompletePopup is the only member.
 */
namespace Enums
{
    public enum PopupViewTypes
    {
        LevelCompletePopup
    }
}
