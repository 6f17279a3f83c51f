// Stand-in for Firebase Authentication (namespace Firebase.Auth): FirebaseAuth.DefaultInstance and
// anonymous sign-in. The user id is this installation's own (derived from the data folder, so it stays
// the same across runs); signing in needs the network, as the real service does.
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Auth
{
    public sealed class FirebaseUser
    {
        internal FirebaseUser(string userId)
        {
            UserId = userId;
            DisplayName = "";
        }

        public string UserId { get; private set; }

        public string DisplayName { get; private set; }
    }

    public sealed class FirebaseAuth
    {
        private static readonly FirebaseAuth s_defaultInstance = new FirebaseAuth();

        public static FirebaseAuth DefaultInstance
        {
            get { return s_defaultInstance; }
        }

        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                return Task.FromException<FirebaseUser>(new FirebaseException(1, "A network error has occurred."));
            }
            return Task.FromResult(new FirebaseUser(StandInIds.FromDataFolder("auth", 28)));
        }
    }
}
