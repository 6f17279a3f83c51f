// Stand-in for Firebase Dynamic Links (namespace Firebase.DynamicLinks): links built from their
// components, short links and the DynamicLinkReceived event. The long link is the link domain with
// the deep link and the platform and social parameters in its query; the short link is the domain
// with a code derived from the long link (the same input gives the same short link). Opening a link
// hands the deep link inside it to the app, on the thread that added the handler (the main thread).
// Stand-in API: DynamicLinks.Open(string url) (the player opens a link on this device).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.DynamicLinks
{
    public sealed class IOSParameters
    {
        public IOSParameters(string bundleId)
        {
            BundleId = bundleId;
        }

        internal string BundleId { get; private set; }

        public string AppStoreId { get; set; }

        public Uri FallbackUrl { get; set; }
    }

    public sealed class AndroidParameters
    {
        public AndroidParameters(string packageName)
        {
            PackageName = packageName;
        }

        internal string PackageName { get; private set; }

        public Uri FallbackUrl { get; set; }
    }

    public sealed class SocialMetaTagParameters
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public Uri ImageUrl { get; set; }
    }

    public sealed class DynamicLinkComponents
    {
        public DynamicLinkComponents(Uri link, string domainUriPrefix)
        {
            Link = link;
            DomainUriPrefix = domainUriPrefix;
        }

        internal Uri Link { get; private set; }

        internal string DomainUriPrefix { get; private set; }

        public IOSParameters IOSParameters { get; set; }

        public AndroidParameters AndroidParameters { get; set; }

        public SocialMetaTagParameters SocialMetaTagParameters { get; set; }

        public Uri LongDynamicLink
        {
            get
            {
                var query = new List<string>();
                Add(query, "link", Link.OriginalString);
                if (AndroidParameters != null)
                {
                    Add(query, "apn", AndroidParameters.PackageName);
                    Add(query, "afl", AndroidParameters.FallbackUrl);
                }
                if (IOSParameters != null)
                {
                    Add(query, "ibi", IOSParameters.BundleId);
                    Add(query, "isi", IOSParameters.AppStoreId);
                    Add(query, "ifl", IOSParameters.FallbackUrl);
                }
                if (SocialMetaTagParameters != null)
                {
                    Add(query, "st", SocialMetaTagParameters.Title);
                    Add(query, "sd", SocialMetaTagParameters.Description);
                    Add(query, "si", SocialMetaTagParameters.ImageUrl);
                }
                return new Uri(DynamicLinks.DomainUrl(DomainUriPrefix) + "?" + string.Join("&", query));
            }
        }

        private static void Add(List<string> query, string key, object value)
        {
            if (value != null)
            {
                string text = value is Uri ? ((Uri)value).OriginalString : value.ToString();
                query.Add(key + "=" + Uri.EscapeDataString(text));
            }
        }
    }

    public sealed class ShortDynamicLink
    {
        internal ShortDynamicLink(Uri url)
        {
            Url = url;
            Warnings = new List<string>();
        }

        public Uri Url { get; private set; }

        public IEnumerable<string> Warnings { get; private set; }
    }

    public sealed class ReceivedDynamicLink
    {
        internal ReceivedDynamicLink(Uri url)
        {
            Url = url;
        }

        public Uri Url { get; private set; }
    }

    public sealed class ReceivedDynamicLinkEventArgs : EventArgs
    {
        internal ReceivedDynamicLinkEventArgs(ReceivedDynamicLink link)
        {
            ReceivedDynamicLink = link;
        }

        public ReceivedDynamicLink ReceivedDynamicLink { get; private set; }
    }

    public static class DynamicLinks
    {
        private static readonly MainThreadHandlers<ReceivedDynamicLinkEventArgs> s_handlers =
            new MainThreadHandlers<ReceivedDynamicLinkEventArgs>();

        // Short link -> the deep link it stands for (the link service's table).
        private static readonly Dictionary<string, Uri> s_shortLinks = new Dictionary<string, Uri>();

        public static event EventHandler<ReceivedDynamicLinkEventArgs> DynamicLinkReceived
        {
            add { s_handlers.Add(value); }
            remove { s_handlers.Remove(value); }
        }

        public static Task<ShortDynamicLink> GetShortLinkAsync(DynamicLinkComponents components)
        {
            string longLink = components.LongDynamicLink.OriginalString;
            string code;
            using (var sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(longLink));
                code = Convert.ToBase64String(hash, 0, 9).Replace('+', 'x').Replace('/', 'y');
            }
            var shortLink = new Uri(DomainUrl(components.DomainUriPrefix) + code);
            lock (s_shortLinks)
            {
                s_shortLinks[shortLink.OriginalString] = components.Link;
            }
            return Task.FromResult(new ShortDynamicLink(shortLink));
        }

        // Stand-in API: the player opens url (a short or long dynamic link, or a plain deep link) and
        // the app receives the deep link it carries.
        public static void Open(string url)
        {
            Uri deepLink;
            lock (s_shortLinks)
            {
                s_shortLinks.TryGetValue(url, out deepLink);
            }
            if (deepLink == null)
            {
                string link = LinkParameter(new Uri(url));
                deepLink = new Uri(link ?? url);
            }
            Debug.Log("DynamicLinks: opened " + url + " -> " + deepLink.OriginalString);
            s_handlers.Raise(new ReceivedDynamicLinkEventArgs(new ReceivedDynamicLink(deepLink)));
        }

        // "https://" + domain + "/" when the domain is given without a scheme.
        internal static string DomainUrl(string domainUriPrefix)
        {
            string prefix = domainUriPrefix.Contains("://") ? domainUriPrefix : "https://" + domainUriPrefix;
            return prefix.EndsWith("/") ? prefix : prefix + "/";
        }

        private static string LinkParameter(Uri uri)
        {
            foreach (string pair in uri.Query.TrimStart('?').Split('&'))
            {
                if (pair.StartsWith("link="))
                {
                    return Uri.UnescapeDataString(pair.Substring(5));
                }
            }
            return null;
        }
    }
}
