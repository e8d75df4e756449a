/*
 * Keeps a static, paged in-memory list of push notifications mirrored in
 * PushMessageDatabaseManager, plus counts of total, unread and CommunicationPlus unread items, and
 * raises OnMessagesUpdated when the list or read state changes. Init deletes old records and loads
 * the first batch, and LoadNextPage appends further batches until the held count equals the
 * database total. Incoming messages can be buffered with QueueForDatabase and later flushed
 * through Add, which inserts new ones in newest-first order or updates the display mode of known
 * ones. The display methods pick the next message to show and set Read, ViewWithoutAction or
 * similar modes in both memory and database.
 */
using AppLibrary.Database;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.Service;
using AppLibrary.Service.NewDesign;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AppLibrary.ViewModels
{
    using Task = System.Threading.Tasks.Task;
    public class PushMessageController
    {
        /// <summary>
        /// Base size from which Reload derives how many records to request.
        /// </summary>
        private static readonly int PAGE_SIZE = 20;

        public static event Action OnMessagesUpdated;
        public static bool FullyLoaded { get; private set; }

        /// <summary>
        /// Messages waiting to be written by AddQueueToDatabase; created on first enqueue.
        /// </summary>
        private static Queue<PushMessageData> queuedMessagesForDatabase;
        /// <summary>
        /// Shared by paging, lookup and flag updates; null until Reload or Add first runs, so the
        /// members that use it without a null check depend on one of those having run.
        /// </summary>
        private static List<PushMessageData> queuedPushMessages;

        /// <summary>
        /// Starts at 0 and is incremented by LoadNextPage before each Reload; Init and Cleanup do
        /// not reset it.
        /// </summary>
        private static int pageNumber;

        #region Input
        public static string TextTitle => TextManager.Current.Get("App.Notifications", "Title");
        public static string TextHours => TextManager.Current.Get("App.Notifications", "Hours");
        public static string TextHour => TextManager.Current.Get("App.Notifications", "Hour");
        public static string TextMinutes => TextManager.Current.Get("App.Notifications", "Minutes");
        public static string TextMinute => TextManager.Current.Get("App.Notifications", "Minute");
        public static string TextSeconds => TextManager.Current.Get("App.Notifications", "Seconds");
        public static string TextAgo => TextManager.Current.Get("App.Notifications", "Ago");
        public static string TextYouHave => TextManager.Current.Get("App.Notifications", "YouHave");
        public static string TextNotification => TextManager.Current.Get("App.Notifications", "Notification");
        public static string TextNotifications => TextManager.Current.Get("App.Notifications", "Notifications");
        public static string TextInCreationInfo => TextManager.Current.Get("App.Notifications", "InCreationInfo");
        public static string TextNoAccess => TextManager.Current.Get("App.Notifications", "NoAccess");
        public static string TextReadAll => TextManager.Current.Get("App.Notifications", "ReadAll");
        public static string TextNoNotifications => TextManager.Current.Get("App.Notifications", "NoNotifications");

        public static string FirebaseDeviceToken
        {
            get
            {
                // Reads the stored token from Android shared preferences and returns an empty
                // string when none was saved.
                var pref = ixdaNix.App.Application.GetSharedPreferences("Melrotia", Android.Content.FileCreationMode.Private);
                return pref.GetString("FirebaseToken", "");
            }
            set
            {
            }
        }

        #endregion

        #region State
        public static int NotificationCount { get; private set; }
        public static int UnreadNotifications { get; private set; }

        public static int UnreadCommunicationPlusNotifications { get; private set; }

        /// <summary>
        /// Reports 0 before the list exists.
        /// </summary>
        public static int LoadedNotificationsCount => queuedPushMessages?.Count ?? 0;

        public static void NotifyNotificationPress()
        {
            OnMessagesUpdated?.Invoke();
        }
        #endregion

        #region Data Manipulation
        private static async Task Reload()
        {
            if (queuedPushMessages == null)
            {
                queuedPushMessages = new List<PushMessageData>();
            }

            var c = queuedPushMessages;

            // The first argument grows with the page counter: pageNumber 0 gives (0 + 1) * 20 =
            // 20, pageNumber 1 gives 40. The second is the count already held, and the results are
            // appended to the existing list rather than merged.
            var l = await PushMessageDatabaseManager.Get((pageNumber + 1) * PAGE_SIZE, LoadedNotificationsCount);
            c.AddRange(l);

            // Counts come from the database, not the list, so they cover records not yet loaded.
            NotificationCount = await PushMessageDatabaseManager.Count();
            UnreadNotifications = await PushMessageDatabaseManager.Count(true);

            UnreadCommunicationPlusNotifications = await CommunicationPlusService.Current.GetUnreadCount();
        }
        #endregion

        public static async Task LoadNextPage()
        {
            if (!FullyLoaded)
            {
                // The counter advances before reloading, so the first call after Init passes (1 +
                // 1) * 20 = 40.
                pageNumber++;
                await Reload();
                // Paging stops once the held list length equals the database total read by this
                // Reload.
                FullyLoaded = queuedPushMessages.Count == NotificationCount;
            }
        }

        /// <summary>
        /// Indexes straight into the loaded list; an index at or beyond LoadedNotificationsCount
        /// throws.
        /// </summary>
        public static PushMessageData GetForIndex(int index) => queuedPushMessages[index];

        /// <summary>
        /// Returns null when no list was ever created. On a miss in the loaded list it reruns Init,
        /// which appends another fetch, then uses First, which throws InvalidOperationException if
        /// the identifier is still absent.
        /// </summary>
        public static async Task<PushMessageData> GetForGuid(string guid)
        {
            if (queuedPushMessages == null)
                return null;

            var x = queuedPushMessages.FirstOrDefault(x => x.Identifier.Equals(guid));

            if (x == null)
            {
                await Init();
                x = queuedPushMessages.First(x => x.Identifier.Equals(guid));
            }

            return x;
        }

        public static async Task Init()
        {
            // Old records are removed first so the following fetch and counts exclude them.
            await ClearOld();
            await Reload();
        }

        /// <summary>
        /// Only buffers the message; nothing is stored or counted until AddQueueToDatabase runs.
        /// </summary>
        public static void QueueForDatabase(PushMessageData data)
        {
            if (queuedMessagesForDatabase == null)
            {
                queuedMessagesForDatabase = new Queue<PushMessageData>();
            }

            queuedMessagesForDatabase.Enqueue(data);
        }

        public static async Task AddQueueToDatabase()
        {
            if (queuedMessagesForDatabase != null)
            {
                // Drains in arrival order, awaiting each Add so inserts and count refreshes happen
                // one at a time.
                while (queuedMessagesForDatabase.Count > 0)
                {
                    await Add(queuedMessagesForDatabase.Dequeue());
                }
            }
        }

        public static async Task Add(PushMessageData data)
        {
            if (queuedPushMessages == null)
            {
                queuedPushMessages = new List<PushMessageData>();
            }

            // Messages are matched by Identifier, so a known identifier is never inserted twice.
            var existingMessage = queuedPushMessages.FirstOrDefault(x => x.Identifier.Equals(data.Identifier));
            if (existingMessage == null)
            {
                queuedPushMessages.Add(data);
                // Re-sorts newest first by Date ticks and replaces the list reference, so
                // positions used by GetForIndex can shift after an insert.
                queuedPushMessages = queuedPushMessages.OrderByDescending(x => x.Date.Ticks).ToList();
                await PushMessageDatabaseManager.Insert(data);
            }
            else if (existingMessage.DisplayMode != DisplayMode.DoNotShow)
            {
                // For a known message not in DoNotShow mode, the in-memory copy takes the incoming
                // mode and the database row is updated from the incoming object; a DoNotShow
                // message is left as it is.
                existingMessage.DisplayMode = data.DisplayMode;
                await PushMessageDatabaseManager.Update(data);
            }

            NotificationCount = await PushMessageDatabaseManager.Count();
            UnreadNotifications = await PushMessageDatabaseManager.Count(true);

            UnreadCommunicationPlusNotifications = await CommunicationPlusService.Current.GetUnreadCount();

            // Fires only for newly inserted messages, and after the counts are refreshed, so
            // listeners read current totals.
            if (existingMessage == null)
            {
                OnMessagesUpdated?.Invoke();
            }
        }

        #region Display process
        /// <summary>
        /// When set, NextToView returns this specific message once instead of searching by mode.
        /// </summary>
        public static string LatestMessageIdentifier { get; set; }

        public static async Task<PushMessageData> NextToView(DisplayMode mode)
        {
            PushMessageData message;

            if (!string.IsNullOrWhiteSpace(LatestMessageIdentifier))
            {
                message = await PushMessageDatabaseManager.GetFromIdentifier(LatestMessageIdentifier);
                // Cleared on use so the next call falls back to the mode search.
                LatestMessageIdentifier = "";
            }
            else
            {
                message = await PushMessageDatabaseManager.GetFirstWithMode(mode);
            }
            
            if (message != null)
            {
                // The returned object and its database row are marked Read at once; the loaded
                // list is not searched here.
                message.DisplayMode = DisplayMode.Read;
                await PushMessageDatabaseManager.Update(message);
            }

            return message;
        }

        public static async Task<int> GetForegroundMessageCount()
        {
            // Each matching message is switched to ViewWithoutAction, so a second call returns 0
            // unless new foreground messages are added; the returned count is the number switched.
            List<PushMessageData> messages = queuedPushMessages.Where(x => x.DisplayMode == DisplayMode.ViewFromForeground).ToList();

            foreach (var message in messages)
            {
                await SetNoActionFlag(message);
            }

            return messages.Count;
        }

        public static async Task SetNoActionFlag(PushMessageData message)
        {
            message.DisplayMode = DisplayMode.ViewWithoutAction;
            await PushMessageDatabaseManager.Update(message);
        }

        public static async Task SetReadFlag()
        {
            // Marks every row read in the database, mirrors that on the loaded list, then
            // refreshes counts and notifies listeners.
            await PushMessageDatabaseManager.MarkAllAsRead();

            foreach (PushMessageData item in queuedPushMessages)
            {
                item.DisplayMode = DisplayMode.Read;
            }

            NotificationCount = await PushMessageDatabaseManager.Count();
            UnreadNotifications = await PushMessageDatabaseManager.Count(true);

            UnreadCommunicationPlusNotifications = await CommunicationPlusService.Current.GetUnreadCount();

            OnMessagesUpdated?.Invoke();
        }

        public static async Task SetReadFlag(PushMessageData message)
        {
            message.DisplayMode = DisplayMode.Read;

            // The passed object may be a different instance from the list entry, so the entry with
            // the same Identifier is marked too.
            var x = queuedPushMessages.FirstOrDefault(x => x.Identifier.Equals(message.Identifier));
            if (x != null)
                x.DisplayMode = DisplayMode.Read;

            await PushMessageDatabaseManager.Update(message);

            NotificationCount = await PushMessageDatabaseManager.Count();
            UnreadNotifications = await PushMessageDatabaseManager.Count(true);

            UnreadCommunicationPlusNotifications = await CommunicationPlusService.Current.GetUnreadCount();

            // For task messages, every loaded message with the same LinkedId is also marked Read,
            // in memory only; their database rows are not updated here.
            if (message.MessageType == PushMessageType.Task)
            {
                IEnumerable<PushMessageData> query = from pmd in queuedPushMessages
                                   where pmd.LinkedId == message.LinkedId
                                   select pmd;

                foreach(var t in query)
                    t.DisplayMode = DisplayMode.Read;
            }

            OnMessagesUpdated?.Invoke();
        }

        public static async Task UpdateTokenOnServer()
        {
            // Sends the token only while a user is logged in.
            if (LoginHelper.Current.User != null)
            {
                await LoginService.Current.UpdateTokenOnServer(LoginModel.Current.DeviceIdentifier, FirebaseDeviceToken);
            }
        }

        private static async Task ClearOld()
        {
            await PushMessageDatabaseManager.DeleteOld();
        }

        #endregion

        /// <summary>
        /// Empties the loaded list but keeps pageNumber, FullyLoaded and the counts.
        /// </summary>
        public static void  Cleanup() => queuedPushMessages?.Clear();

        public static async Task UpdateUnreadCommunicationPlusNotificationsCountAsync()
        {
            // Starts from 0 so the count stays 0 when no CommunicationPlus service exists.
            UnreadCommunicationPlusNotifications = 0;
            if(CommunicationPlusService.Current != null)
                UnreadCommunicationPlusNotifications = await CommunicationPlusService.Current.GetUnreadCount();
        }
    }
}
