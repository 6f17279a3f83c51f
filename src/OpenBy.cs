/// <summary>
/// How the app was opened: push, local or icon.
/// </summary>
public enum OpenBy
{
    push,
    local,
    icon
}
