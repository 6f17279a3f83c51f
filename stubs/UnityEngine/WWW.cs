// Stand-in for UnityEngine.WWW: only the static EscapeURL helper (form-style URL encoding, space as '+').
using System.Web;

namespace UnityEngine
{
    public class WWW
    {
        public static string EscapeURL(string s)
        {
            return HttpUtility.UrlEncode(s);
        }
    }
}
