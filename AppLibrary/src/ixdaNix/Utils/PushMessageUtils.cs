/*
 * Handles Firebase push traffic on Android. A token refresh is saved to the "Melrotia" shared
 * preferences and then sent to the server through PushMessageController. The messaging service
 * ignores messages, while the broadcast receiver turns each intent's extras into a PushMessageData
 * and posts a notification. The message type is parsed first because it decides which extras fill
 * LinkedGuid, LinkedId or Data. A message that arrives while the app is uninitialized or in the
 * background is appended to a JSON array in preferences; otherwise it goes to
 * PushMessageController.Add. Either way, tapping the notification opens
 * NotificationControlActivity with the serialized message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AppLibrary.ViewModels;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Firebase.Iid;
using Firebase.Messaging;
using Newtonsoft.Json;
using Android.Graphics;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Media;
using Android.Util;
using Android.Content.PM;

namespace ixdaNix.Utils
{
    #region MyFirebaseIIDService

    [Service(), IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class MyFirebaseIIDService : FirebaseInstanceIdService
    {
        const string TAG = "FirebaseIIDService";

        // Stores the new token in preferences before pushing it to the server.
        public override async void OnTokenRefresh()
        {
            var refreshedToken = FirebaseInstanceId.Instance.Token;
            // This is the same preference file the receiver uses for its queued "messages" array,
            // so both keys live side by side.
            var prefs = this.GetSharedPreferences("Melrotia", FileCreationMode.Private);
            prefs.Edit().PutString("FirebaseToken", refreshedToken).Apply();

            // The server update starts only after the preference write is queued, so the new token
            // is already readable from preferences when it runs.
            await PushMessageController.UpdateTokenOnServer();
        }
    }
    #endregion

    #region branoVikFirebaseMessagingService

    [Service(Name = "dk.melrotia.branovik.branoVikFirebaseMessagingService"), IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class branoVikFirebaseMessagingService : FirebaseMessagingService
    {
        public static bool isHandled = false;

        const string TAG = "FirebaseIIDService";
        // Intentionally left empty, since notifications are built in the receiver.
        public override void OnMessageReceived(RemoteMessage message)
        {
            //NO-OP
            //All Notifications are handled in branoVikBroadcastReceiver
        }
    }

    #endregion

    #region branoVikBroadcastReceiver

    [Service(Name = "dk.melrotia.branovik.branoVikBroadcastReceiver")]
    public class branoVikBroadcastReceiver : BroadcastReceiver
    {
        //Overridden so we can control Notifications

        private const string NOTIFICATION_GROUP_KEY = "BRANOVIK_NOTIFICATION_GROUP";

        /// <summary>
        /// Builds a localized notification from the FCM data extras and records the message.
        /// </summary>
        public override async void OnReceive(Context context, Intent intent)
        {
            var notificationManager = context.GetSystemService(Context.NotificationService) as NotificationManager;
            Android.Net.Uri notificationSoundUri = RingtoneManager.GetDefaultUri(RingtoneType.Notification);

            // Date is when the device received the broadcast, not when the message was sent.
            PushMessageData pushMessage = new PushMessageData
            {
                Date = DateTime.Now,
            };

            int type;
            // A missing or invalid type parses to 0.
            int.TryParse(intent.GetStringExtra("messageType"), out type);
            // Any integer is cast without a range check; a value outside the enum matches no case
            // below and leaves the link fields unset.
            pushMessage.MessageType = (PushMessageType)type;

            // The title and body extras hold localization keys and argument arrays, not display
            // text; LocalizedTitle and LocalizedMessage resolve them further down.
            pushMessage.Title = intent.GetStringExtra("title_loc_key");

            string[] titleArgs = null;
            string[] messageArgs = null;

            try
            {
                // A missing or malformed argument array becomes empty so localization still works.
                titleArgs = JsonConvert.DeserializeObject<string[]>(intent.GetStringExtra("title_loc_args"));
            }
            catch
            {
                titleArgs = new string[0];
            }

            try
            {
                messageArgs = JsonConvert.DeserializeObject<string[]>(intent.GetStringExtra("body_loc_args"));
            }
            catch
            {
                messageArgs = new string[0];
            }

            pushMessage.TitleArgs = titleArgs;
            pushMessage.Message = intent.GetStringExtra("body_loc_key");
            pushMessage.MessageArgs = messageArgs;
            // Defaulting to an empty string keeps the messageGuid extra non-null in both intents
            // below.
            pushMessage.Identifier = intent.GetStringExtra("identifier") ?? "";

            // Only the listed types fill link fields; any other type, including 0 from a failed
            // parse, keeps their defaults.
            switch (pushMessage.MessageType)
            {
                case PushMessageType.Document:
                    // A Document is linked by a string id, and its extension goes into Data rather
                    // than a dedicated field.
                    pushMessage.LinkedGuid = intent.GetStringExtra("id");
                    pushMessage.Data = intent.GetStringExtra("extension");
                    break;
                case PushMessageType.Task:
                case PushMessageType.Drawing:
                case PushMessageType.MultipleDocuments:
                case PushMessageType.MultipleDrawings:
                    // For these types the id is numeric, and a failed parse leaves LinkedId at 0.
                    int.TryParse(intent.GetStringExtra("id"), out int id);
                    pushMessage.LinkedId = id;
                    break;
                case PushMessageType.MultipleTasks:
                    // MultipleTasks stores the raw id string unparsed in Data instead of LinkedId.
                    pushMessage.Data = intent.GetStringExtra("id");
                    break;
            }

            // The localized text is read only after every field above is set and is then used for
            // both the content text and the big-text style.
            var title = pushMessage.LocalizedTitle;
            var message = pushMessage.LocalizedMessage;

            var notificationBuilder = new NotificationCompat.Builder(context)
                .SetSmallIcon(Resource.Drawable.notification_icon)
                .SetColor(ContextCompat.GetColor(context, Resource.Color.branovikBlue))
                .SetLargeIcon(BitmapFactory.DecodeResource(context.Resources, Resource.Mipmap.icon))
                .SetContentTitle(title)
                .SetContentText(message)
                .SetAutoCancel(true)
                .SetOnlyAlertOnce(true)
                .SetSound(notificationSoundUri)
                .SetStyle(new NotificationCompat.BigTextStyle().BigText(title))
                .SetStyle(new NotificationCompat.BigTextStyle().BigText(message));

            // A random id keeps each notification separate instead of replacing the previous one.
            pushMessage.AndroidNotificationId = new Random().Next();

            // While the app is not running in the foreground, messages are queued in preferences
            // for later pickup.
            if (!App.IsInitialized || App.InBackground)
            {
                // The two branches differ in DisplayMode: ViewFromBackground for queued messages
                // and ViewWithoutAction for messages handled while the app is in the foreground.
                pushMessage.DisplayMode = DisplayMode.ViewFromBackground;

                Intent resultIntent = new Intent(context, typeof(Activities.NotificationControlActivity));
                resultIntent.PutExtra("messageGuid", pushMessage.Identifier);
                // The whole message travels in the intent, so the opened activity can rebuild it
                // from the extras alone.
                resultIntent.PutExtra("message", JsonConvert.SerializeObject(pushMessage));
                // With SingleTop, an instance of the activity that is already on top receives this
                // intent instead of a new instance being launched.
                resultIntent.SetFlags(ActivityFlags.SingleTop);
                // The notification id as request code gives each notification its own
                // PendingIntent, so it keeps its own extras.
                var pendingIntent = PendingIntent.GetActivity(context, pushMessage.AndroidNotificationId, resultIntent, PendingIntentFlags.UpdateCurrent);
#pragma warning disable 0618
                notificationBuilder.SetContentIntent(pendingIntent);
#pragma warning restore 0618

                var pref = context.GetSharedPreferences("Melrotia", FileCreationMode.Private);
                // The queue is rewritten in full, read, appended and saved, so each background
                // message adds one element; nothing here ever removes entries.
                var json = pref.GetString("messages", "");
                List<PushMessageData> pushMessages = new List<PushMessageData>();
                if (!string.IsNullOrWhiteSpace(json))
                {
                    var pmArray = JsonConvert.DeserializeObject<PushMessageData[]>(json);
                    pushMessages.AddRange(pmArray);
                }
                pushMessages.Add(pushMessage);

                // The new array is written with Apply, so the call returns before the write
                // reaches disk.
                pref.Edit().PutString("messages", JsonConvert.SerializeObject(pushMessages.ToArray())).Apply();

            }
            else
            {
                pushMessage.DisplayMode = DisplayMode.ViewWithoutAction;
                Intent resultIntent = new Intent(context, typeof(Activities.NotificationControlActivity));
                resultIntent.PutExtra("messageGuid", pushMessage.Identifier);
                resultIntent.PutExtra("message", JsonConvert.SerializeObject(pushMessage));
                resultIntent.SetFlags(ActivityFlags.SingleTop);
                var pendingIntent = PendingIntent.GetActivity(context, pushMessage.AndroidNotificationId, resultIntent, PendingIntentFlags.UpdateCurrent);
#pragma warning disable 0618
                notificationBuilder.SetContentIntent(pendingIntent);
#pragma warning restore 0618
                // Because Add is awaited, the foreground notification is posted only after the
                // message has been stored.
                await PushMessageController.Add(pushMessage);
            }

            string channelID = "fcm_fallback_notification_channel";
            // Android 8 and later require a channel; it is created once and then reused.
            if ((int)Build.VERSION.SdkInt >= 26)
            {
                NotificationChannel channel = notificationManager.GetNotificationChannel(channelID);

                if (channel == null)
                {
                    channel = new NotificationChannel(channelID, "branoVik", NotificationImportance.Default);
                    channel.Description = "branoVik NOTIFICATION";
                    channel.EnableLights(true);
                    channel.LightColor = Color.Green;
                    channel.EnableVibration(true);
                    notificationManager.CreateNotificationChannel(channel);
                }

                notificationBuilder.SetChannelId(channelID);
            }

            // The same random id serves as the notification id and the PendingIntent request code,
            // which ties each notification to its own intent.
            notificationManager.Notify(pushMessage.AndroidNotificationId, notificationBuilder.Build());
        }
    }

    #endregion
}
