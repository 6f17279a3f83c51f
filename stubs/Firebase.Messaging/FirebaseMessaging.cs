// Stand-in for Firebase Cloud Messaging (namespace Firebase.Messaging): the static TokenReceived and
// MessageReceived events, RequestPermissionAsync and the Error codes. This installation's registration
// token is its own (derived from the data folder). A TokenReceived handler gets the token once after it
// is added; MessageReceived is raised for each message sent to this token. Handlers run on the thread
// (SynchronizationContext) that added them, the main thread.
// Stand-in API: FirebaseMessaging.CurrentToken, FirebaseMessaging.Deliver(token, data)
// (the game server stand-in calls Deliver for its pushes).
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Messaging
{
    public enum Error
    {
        None = 0,
        Unknown = 1
    }

    public sealed class FirebaseMessage
    {
        internal FirebaseMessage(IDictionary<string, string> data)
        {
            Data = data;
        }

        public IDictionary<string, string> Data { get; private set; }

        public bool NotificationOpened { get; }
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
        internal MessageReceivedEventArgs(FirebaseMessage message)
        {
            Message = message;
        }

        public FirebaseMessage Message { get; private set; }
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        internal TokenReceivedEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; private set; }
    }

    public static class FirebaseMessaging
    {
        private static readonly MainThreadHandlers<MessageReceivedEventArgs> s_messageHandlers =
            new MainThreadHandlers<MessageReceivedEventArgs>();
        private static readonly MainThreadHandlers<TokenReceivedEventArgs> s_tokenHandlers =
            new MainThreadHandlers<TokenReceivedEventArgs>();

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived
        {
            add { s_messageHandlers.Add(value); }
            remove { s_messageHandlers.Remove(value); }
        }

        // The SDK hands the registration token to each new listener.
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                s_tokenHandlers.Add(value);
                MainThreadHandlers<TokenReceivedEventArgs>.Raise(value, SynchronizationContext.Current,
                    new TokenReceivedEventArgs(CurrentToken));
            }
            remove { s_tokenHandlers.Remove(value); }
        }

        // Stand-in API: this installation's registration token.
        public static string CurrentToken
        {
            get { return "fcm-" + StandInIds.FromDataFolder("messaging", 40); }
        }

        public static Task RequestPermissionAsync()
        {
            return Task.CompletedTask;
        }

        // Stand-in API: the push service delivers a data message to the device that owns the token.
        // Messages to other tokens do not reach this installation.
        public static void Deliver(string token, IDictionary<string, string> data)
        {
            if (token != CurrentToken)
            {
                Debug.Log("FirebaseMessaging: message for another device's token dropped");
                return;
            }
            if (s_messageHandlers.Count == 0)
            {
                Debug.Log("FirebaseMessaging: message arrived with no listener");
                return;
            }
            var copy = new Dictionary<string, string>(data);
            s_messageHandlers.Raise(new MessageReceivedEventArgs(new FirebaseMessage(copy)));
        }
    }
}
