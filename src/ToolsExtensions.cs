using System;
using UnityEngine;

/// <summary>
/// Device helpers that open other apps.
/// </summary>
public static class ToolsExtensions
{
    public static void SendEmail(string to, string subject, string body)
    {
        Application.OpenURL("mailto:" + to + "?subject=" + Uri.EscapeDataString(subject ?? string.Empty) +
                            "&body=" + Uri.EscapeDataString(body ?? string.Empty));
    }
}
