using UnityEngine;

namespace Services
{
    /// <summary>
    /// Sends the player to the store page of the app to rate it.
    /// </summary>
    public static class RateUsTool
    {
        public static void OpenRateUs()
        {
            Application.OpenURL("market://details?id=" + Application.identifier);
        }
    }
}
