/// <summary>
/// Logging entry points for messages, warnings and errors, whose bodies do nothing with the
/// message.
/// </summary>
public static class DebugLogger
{
	public static void LogWarning(string message){}

	public static void LogError(string message){}

	public static void Log(string message){}
}
