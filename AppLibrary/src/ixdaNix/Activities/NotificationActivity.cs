using System;
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using AppLibrary.ViewModels;
using ixdaNix.Activities.Communication;

namespace ixdaNix.Activities
{
    /// <summary>
    /// The notification inbox, newest first, loading further pages when scrolled to the end. A
    /// tapped notification is marked read and opens what it links to.
    /// </summary>
    [Activity(Label = "NotificationActivity")]
    public class NotificationActivity : BaseActivity
    {
        RecyclerView _recyclerView;
        SelectableAdapter _adapter;
        ScrollListener _scrollListener;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ActivityNotification, PushMessageController.TextTitle);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _recyclerView = FindViewById<RecyclerView>(Resource.Id.list);
            _recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            _adapter = new SelectableAdapter(this, new List<SelectableAdapter.ISectionedAdapterItem>());
            _recyclerView.SetAdapter(_adapter);
            _scrollListener = new ScrollListener();
            _recyclerView.AddOnScrollListener(_scrollListener);

            StartSpinner();
            await PushMessageController.Init();
            StopSpinner();
            SetData();
        }

        protected override void OnResume()
        {
            base.OnResume();

            _adapter.OnItemClick += Adapter_OnItemClick;
            _scrollListener.ScrollStateChanged += ScrollListener_ScrollStateChanged;
        }

        protected override void OnPause()
        {
            base.OnPause();

            _adapter.OnItemClick -= Adapter_OnItemClick;
            _scrollListener.ScrollStateChanged -= ScrollListener_ScrollStateChanged;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.toolbar_notificationlist, menu);
            menu.FindItem(Resource.Id.menu_readall).SetTitle(PushMessageController.TextReadAll);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    break;
                case Resource.Id.menu_readall:
                    ReadAll();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        async void ReadAll()
        {
            await PushMessageController.SetReadFlag();
            SetData();
        }

        /// <summary>
        /// Ids are positions in the controller's loaded list; -1 is the "no notifications" row.
        /// </summary>
        void SetData()
        {
            var items = new List<SelectableAdapter.ISectionedAdapterItem>();

            for (int i = 0; i < PushMessageController.LoadedNotificationsCount; i++)
            {
                var message = PushMessageController.GetForIndex(i);
                items.Add(new SelectableAdapter.SelectableSectionedAdapterItem
                {
                    Id = i,
                    Title = message.LocalizedTitle,
                    Details = message.LocalizedMessage + "\n" + TimeAgo(message.Date),
                    TextColor = message.DisplayMode == DisplayMode.Read ? Color.Gray : Color.Black
                });
            }

            if (items.Count == 0)
            {
                items.Add(new SelectableAdapter.SelectableSectionedAdapterItem
                {
                    Id = -1,
                    Title = PushMessageController.TextNoNotifications,
                    Clickable = false,
                    TextColor = Color.Black
                });
            }

            _adapter.SetData(items);
        }

        /// <summary>
        /// For example "5 minutes ago"; a day or more shows the date.
        /// </summary>
        static string TimeAgo(DateTime date)
        {
            var span = DateTime.Now - date;

            if (span.TotalDays >= 1)
                return date.ToString("dd-MM-yyyy HH:mm");
            if (span.TotalHours >= 1)
                return $"{(int)span.TotalHours} {((int)span.TotalHours == 1 ? PushMessageController.TextHour : PushMessageController.TextHours)} {PushMessageController.TextAgo}";
            if (span.TotalMinutes >= 1)
                return $"{(int)span.TotalMinutes} {((int)span.TotalMinutes == 1 ? PushMessageController.TextMinute : PushMessageController.TextMinutes)} {PushMessageController.TextAgo}";

            return $"{(int)span.TotalSeconds} {PushMessageController.TextSeconds} {PushMessageController.TextAgo}";
        }

        async void ScrollListener_ScrollStateChanged(int state)
        {
            var layoutManager = (LinearLayoutManager)_recyclerView.GetLayoutManager();

            if (state == RecyclerView.ScrollStateIdle && !PushMessageController.FullyLoaded &&
                layoutManager.FindLastVisibleItemPosition() == _adapter.ItemCount - 1)
            {
                await PushMessageController.LoadNextPage();
                SetData();
            }
        }

        async void Adapter_OnItemClick(object sender, int index)
        {
            if (index < 0)
                return;

            var message = PushMessageController.GetForIndex(index);
            await PushMessageController.SetReadFlag(message);
            SetData();

            switch (message.MessageType)
            {
                case PushMessageType.Task:
                    ShowTask(message);
                    break;
                case PushMessageType.Document:
                    ShowDocument(message);
                    break;
                case PushMessageType.Drawing:
                    ShowDrawing(message);
                    break;
                case PushMessageType.MultipleDocuments:
                    ShowDocumentList(message);
                    break;
                case PushMessageType.MultipleDrawings:
                    ShowDrawingList(message);
                    break;
                case PushMessageType.MultipleTasks:
                    ShowTasks(message);
                    break;
                case PushMessageType.CommunicationMessageRecieved:
                    StartNewActivity(typeof(ActivityCommunication));
                    break;
            }
        }
    }
}
