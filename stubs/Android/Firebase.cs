// Stand-in for Firebase (Xamarin.Firebase.Iid and .Messaging). The host gets no push: no token, no messages.
using System.Collections.Generic;

namespace Firebase.Iid
{
    public sealed class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        /// <summary>
        /// Always null in this stub; Firebase returns the registration token once issued.
        /// </summary>
        public string Token => null;
    }

    public class FirebaseInstanceIdService : Android.App.Service
    {
        public virtual void OnTokenRefresh() { }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }
    }

    public sealed class RemoteMessage : Java.Lang.Object
    {
        public IDictionary<string, string> Data { get; } = new Dictionary<string, string>();
    }
}
