namespace Services
{
    /// <summary>
    /// Local notifications. Bound project-wide; nothing in the game asks it for anything yet.
    /// </summary>
    public class NotificationHelper
    {
    }
}
