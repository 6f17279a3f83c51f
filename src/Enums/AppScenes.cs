namespace Enums
{
    /// <summary>
    /// App screens by name; the name is used as a command queue key.
    /// </summary>
    public enum AppScenes
    {
        mainMenu
    }
}
