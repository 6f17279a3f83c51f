/*
 * Sends a share request through the nested Android helper to WrapperPlugins.ShareApp, forwarding
 * only the text argument.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class ShareWrapper : MonoBehaviour
{
    public static void ShareApp(string title, string text) => ShareAndroid.ShareApp(text);

    private static class ShareAndroid
    {
        private const string pathToClass = "com.valnenex.puzzle.wrappers.ShareWrapper";

        public static void ShareApp(string text) =>
            WrapperPlugins.ShareApp(text);
    }

    private static class ShareIOS
    {
        /// <summary>
        /// "__Internal" makes the runtime resolve share_app from native code linked into the app
        /// binary itself rather than from a separate library.
        /// </summary>
        [DllImport("__Internal")]
        public static extern void share_app(string title, string text);
    }
}
