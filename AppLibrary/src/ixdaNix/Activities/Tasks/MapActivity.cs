/*
 * Shows tasks as custom markers on a Google map and opens a task when its marker is tapped.
 * OnCreate adds a MapFragment and requests the map. OnMapReady stores the map and calls OnUpdate,
 * which reloads the view model on a worker thread and posts marker creation to the UI thread,
 * filling _markers (marker number to task) and _markerOptions. OnMarkerClick uses both collections
 * to open a single task, open a chooser for markers stacked on one spot, or zoom in on a cluster.
 * OnShowTask sets shared view-model state and starts the matching task or inspection screen, or
 * downloads an inspection PDF.
 */
using Android.App;
using Android.Content.PM;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using AppLibrary;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.ViewModels.NewArchitecture.Overviews;
using AppLibrary.ViewModels.NewDesign;
using ixdaNix.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Color = Android.Graphics.Color;
using Task = System.Threading.Tasks.Task;

namespace ixdaNix.Activities.Tasks
{
    /// <summary>
    /// With orientation and screen size handled here, rotation does not recreate the activity, so
    /// the map and its markers are kept.
    /// </summary>
    [Activity(Label = "branoVik", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MapActivity : BaseActivity, GoogleMap.IOnMapLoadedCallback, GoogleMap.IOnMarkerClickListener, IOnMapReadyCallback
    {
        private MapOverviewViewModel _viewModel;
        private MapFragment _mapFragment;
        private GoogleMap _map;
        /// <summary>
        /// One entry per placed task, in step with _markers; read by ShowAll and OnMarkerClick.
        /// </summary>
        private List<MarkerOptions> _markerOptions;
        /// <summary>
        /// Keyed by the marker number that OnUpdate writes into each marker's snippet.
        /// </summary>
        private Dictionary<int, MinimalTaskData> _markers;
        /// <summary>
        /// Built in OpenPdf and completed in DownloadComplete once the file exists.
        /// </summary>
        private Android.Content.Intent mPdfIntent;
        public bool IsInited { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.Map, GeneralTexts.TextMapView);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _mapFragment = new MapFragment();
            var trans = FragmentManager.BeginTransaction();
            trans.Add(Resource.Id.map, _mapFragment);
            trans.Commit();

            // OnMapReady is called back later on the main thread.
            _mapFragment.GetMapAsync(this);

            // Because the map callback cannot run until OnCreate returns on the main thread, the
            // view model exists before OnUpdate uses it.
            _viewModel = new MapOverviewViewModel();

        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returns true directly rather than the base result, so the inflated filter menu is
            // shown.
            MenuInflater.Inflate(Resource.Menu.task_list_filters_menu, menu);

            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    break;
                case Resource.Id.filter:
                    StartNewActivity(typeof(FiltersOverviewActivity));
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        private string GetStatusColor(MinimalTaskData task)
        {
            return GetStatusColorCode(task.StatusId);
        }

        public string GetStatusColorCode(int statusId)
        {
            // Null when no status has this id.
            return _viewModel.TaskStatuses.FirstOrDefault(x => x.StatusId == statusId)?.Color;
        }

        /// <summary>
        /// Reloads the view model and rebuilds all markers off the UI thread; map calls and marker
        /// collection updates are posted back with RunOnUiThread.
        /// </summary>
        public async void OnUpdate()
        {
            StartSpinner();

            // Loading and marker building run on the thread pool. The map and the two shared
            // collections are touched only inside RunOnUiThread.
            await Task.Run(async () =>
            {
                if (TaskViewModel.Current.MenuItem != null && TaskViewModel.Current.MenuItem.ModuleType == ModuleTypeEnum.Inspection)
                {
                    _viewModel.SelectedModuleType = ModuleTypeEnum.Inspection;
                }
                
                // If loading fails or the map is not ready yet, the map is left unchanged and only
                // the spinner is stopped.
                bool result = await _viewModel.Initialize();

                if (result && _map != null)
                {
                    // Posted before any marker action, and UI-thread posts run in order, so the
                    // clear and fresh collections come before the new markers.
                    RunOnUiThread(() =>
                    {
                        _map.Clear();
                        _markers = new Dictionary<int, MinimalTaskData>();
                        _markerOptions = new List<MarkerOptions>();
                    });

                    // A worker-thread copy of _markers, since the UI-thread collection may not yet
                    // hold the posted entries.
                    var markers = new Dictionary<int, MinimalTaskData>();

                    // Ids of tasks already placed, so a task appearing twice or in both sources
                    // gets one marker. Example: annotation tasks A, B, A give marker 1 for A and
                    // marker 2 for B, and the second A is skipped.
                    List<int> addedTasks = new List<int>();
                    // Starts at 1 and only advances when a marker is actually placed; the snippet
                    // carries it so a click can find the task.
                    int markerId = 1;

                    foreach (var t in _viewModel.AnnotationTasks)
                    {
                        if (t.MapPoint != null)
                        {
                            var markerOp1 = new MarkerOptions();
                            markerOp1.SetPosition(new LatLng(t.MapPoint.Latitude, t.MapPoint.Longitude));
                            markerOp1.SetTitle(t.MinimalTaskData.Text1);
                            markerOp1.SetIcon(GetMarkerForTask(t.MinimalTaskData));
                            markerOp1.SetSnippet(markerId.ToString());
                            if (!addedTasks.Contains(t.MinimalTaskData.Id))
                            {
                                bool isNew = !markers.Any(x => x.Value.Id == t.MinimalTaskData.Id);
                                // Copies of this iteration's values for the posted lambda, which
                                // runs after markerId has moved on.
                                int id = markerId;
                                var data = t.MinimalTaskData;
                                RunOnUiThread(() => {
                                    _map.AddMarker(markerOp1);
                                    if (isNew)
                                    {
                                        _markerOptions.Add(markerOp1);
                                        _markers.Add(id, data);
                                    }
                                });
                                if (isNew)
                                {
                                    markers.Add(id, data);
                                    addedTasks.Add(t.MinimalTaskData.Id);
                                }
                                markerId++;
                            }
                        }
                    }

                    // Tasks with 0 or -1 on either coordinate have no usable position and get no
                    // marker.
                    var taskswithPos = _viewModel.MinimalTasks.Where(x => x.GpsX != 0 && x.GpsY != 0 && x.GpsX != -1 && x.GpsY != -1);
                    foreach (var task in taskswithPos)
                    {
                        var markerOp1 = new MarkerOptions();
                        // GpsX is used as latitude and GpsY as longitude.
                        markerOp1.SetPosition(new LatLng(task.GpsX, task.GpsY));
                        markerOp1.SetTitle(task.Text1);
                        markerOp1.SetIcon(GetMarkerForTask(task));
                        markerOp1.SetSnippet(markerId.ToString());
                        // Tasks already placed from an annotation are skipped here.
                        if (!addedTasks.Contains(task.Id))
                        {
                            bool isNew = !markers.Any(x => x.Value.Id == task.Id);
                            int id = markerId;
                            RunOnUiThread(() => {
                                _map.AddMarker(markerOp1);
                                if (isNew)
                                {
                                    _markerOptions.Add(markerOp1);
                                    _markers.Add(id, task);
                                }
                            });
                            if (isNew)
                            {
                                markers.Add(id, task);
                                addedTasks.Add(task.Id);
                            }
                            markerId++;
                        }
                    }
                }
            });

            StopSpinner();
        }

        public void OnMapReady(GoogleMap googleMap)
        {
            _map = googleMap;
            _map.MyLocationEnabled = true;
            _map.SetOnMarkerClickListener(this);
            _map.SetOnMapLoadedCallback(this);
            // OnUpdate is async void and returns at its first await, so the markers may not exist
            // yet when ShowAll runs. OnMapLoaded calls ShowAll again later.
            OnUpdate();
            try
            {
                ShowAll();
            }
            catch { }
        }

        public void OnMapLoaded()
        {
            // Runs once the map has finished rendering, and fits the camera to the markers.
            ShowAll();
        }

        private void ShowAll()
        {
            try
            {
                // A built LatLngBounds needs at least one point and the map must have been laid
                // out; otherwise an exception is thrown and absorbed by the catch below.
                if (_map != null && _markerOptions != null)
                {
                    LatLngBounds.Builder b = new LatLngBounds.Builder();
                    foreach (var m in _markerOptions)
                    {
                        b.Include(m.Position);
                    }
                    LatLngBounds bounds = b.Build();

                    Display display = WindowManager.DefaultDisplay;
                    DisplayMetrics displaymetrics = new DisplayMetrics();
                    display.GetMetrics(displaymetrics);
                    int width = displaymetrics.WidthPixels;
                    // The padding is 21 percent of the screen width; on a 1080 px wide screen that
                    // is 226 px.
                    int padding = (int)(0.21 * width);

                    CameraUpdate cu = CameraUpdateFactory.NewLatLngBounds(bounds, padding);
                    _map.AnimateCamera(cu);
                }
            }
            catch (Exception)
            {
            }

        }

        public bool OnMarkerClick(Marker marker)
        {
            // Markers whose coordinates differ by no more than 0.001 degrees count as the same
            // place.
            double threshold = 0.001;
            // The snippet holds the marker number that keys _markers.
            MinimalTaskData markerClicked = _markers[int.Parse(marker.Snippet)];
            var tappedPoint = _map.Projection.ToScreenLocation(marker.Position);

            List<LatLng> markerPositions = new List<LatLng>();
            List<MarkerOptions> possibleMarkers = new List<MarkerOptions>();
            foreach (var m in _markerOptions)
            {
                var p = _map.Projection.ToScreenLocation(m.Position);
                // Any marker within 20 screen pixels on both axes counts as overlapping, including
                // the tapped marker itself.
                if (Math.Abs(tappedPoint.X - p.X) < 20 && Math.Abs(tappedPoint.Y - p.Y) < 20)
                {
                    possibleMarkers.Add(m);
                    markerPositions.Add(m.Position);
                }
            }

            // With several overlapping markers, those on the same spot open a chooser, because
            // zooming cannot separate them. Markers that only look close get a camera zoom with
            // 100 px padding so they spread apart.
            if (markerPositions.Count > 1)
            {
                bool allSame = true;
                LatLng first = markerPositions.FirstOrDefault();
                foreach (var p in markerPositions)
                {
                    if (Math.Abs(first.Latitude - p.Latitude) > threshold || Math.Abs(first.Longitude - p.Longitude) > threshold)
                    {
                        allSame = false;
                        break;
                    }
                }

                if (allSame)
                {
                    List<MinimalTaskData> selectedTasks = new List<MinimalTaskData>();
                    foreach (var m in possibleMarkers)
                    {
                        selectedTasks.Add(_markers[int.Parse(m.Snippet)]);
                    }
                    ShowTaskChooser(selectedTasks);
                }
                else
                {
                    LatLngBounds.Builder b = new LatLngBounds.Builder();
                    foreach (var m in markerPositions)
                    {
                        b.Include(m);
                    }
                    LatLngBounds bounds = b.Build();
                    var update = CameraUpdateFactory.NewLatLngBounds(bounds, 100);
                    _map.AnimateCamera(update);
                }
            }
            else
            {
                // Only the tapped marker is near this point, so its task opens directly.
                OnShowTask(markerClicked);
            }
            // True marks the click as handled, which stops the map's default info window and
            // camera move.
            return true;
        }

        public async void OnShowTask(MinimalTaskData task)
        {
            var menuItem = _viewModel.MenuItems.FirstOrDefault(x => x.Id == task.MenuItemId);

            // Inspection tasks are prepared on a worker thread. Status code 2 leads to the PDF
            // report; any other code opens the equipment inspection list.
            if (menuItem.ModuleType == ModuleTypeEnum.Inspection)
            {
                await Task.Run(async () =>
                {
                    var status = AppLibrary.Database.TaskManager.Current.TaskStatusGetById(task.StatusId);
                    if (status.StatusCode != 2)
                    {
                        QuestionResponseViewModel.Current.InInspectionMode = true;

                        AppLibrary.Model.Result result = await AppLibrary.Service.NewDesign.TaskService.Current.GetTask(task.Id);

                        InspectionViewModel.Current.CurrentTask = result.GetData<AppLibrary.Model.Task>();
                        QuestionResponseViewModel.Current.InInspectionMode = true;
                        InspectionViewModel.Current.IsGlobal = MenuItemModel.Current.Mode == MenuItemModelMode.Global;

                        await MenuItemModel.Current.SelectById(InspectionViewModel.Current.CurrentTask.MenuItemId);

                        // The project is reloaded only when none is selected or a different one
                        // is, and its master project is then fetched too.
                        if (ProjectModel.Current.SelectedProject == null || ProjectModel.Current.SelectedProject.Id != InspectionViewModel.Current.CurrentTask.ProjectId)
                        {
                            ProjectModel.Current.SelectedProject = await ProjectHelper.ProjectGet(InspectionViewModel.Current.CurrentTask.ProjectId);

                            if (ProjectModel.Current.SelectedProject != null)
                            {
                                ProjectModel.Current.SelectedMasterProject = await ProjectHelper.ProjectGet(ProjectModel.Current.SelectedProject.MasterProjectId);
                            }
                        }

                        EquipmentAndInspections equipmentAndInspections = new EquipmentAndInspections();

                        // Stored data is used in offline mode or when there is no connection.
                        if (SettingsHelper.Current.OfflineModeEnabled || !branoVik.NetworkManager.IsConnected)
                        {
                            equipmentAndInspections = await InspectionViewModel.Current.GetEquipmentAndInspectionsOffline(task.Id);
                        }
                        else
                        {
                            equipmentAndInspections = await InspectionViewModel.Current.GetEquipmentAndInspections(task.Id);
                        }

                        if (equipmentAndInspections != null && equipmentAndInspections.Equipment.Count > 0)
                        {
                            EquipmentList equipmentList = new EquipmentList()
                            {
                                Equipment = new System.Collections.Generic.List<Equipment>()
                            };

                            foreach (Equipment equipment in equipmentAndInspections.Equipment)
                            {
                                // Each equipment item gets a one-entry list holding its first
                                // matching inspection, which may be null when none matches.
                                equipment.EquipmentInspections = new System.Collections.Generic.List<EquipmentInspection>
                                {
                                    equipmentAndInspections.EquipmentInspections.FirstOrDefault(x => x.EquipmentId == equipment.Id)
                                };
                                equipmentList.Equipment.Add(equipment);
                            }
                            // A single list, keyed by the task's equipment list id.
                            InspectionViewModel.Current.EquipmentLists = new System.Collections.Generic.List<EquipmentList>
                            {
                                new EquipmentList { Id = InspectionViewModel.Current.CurrentTask.EquipmentListId, Equipment = equipmentAndInspections.Equipment }
                            };
                        }
                        else
                        {
                            // Also used when no data came back at all.
                            InspectionViewModel.Current.EquipmentLists = new System.Collections.Generic.List<EquipmentList>();
                        }

                        StorageEqTaskEvent storageEvent = AppLibrary.Database.ProductManager.Current.GetStorageEqTaskEvent(task.Id);
                        StopSpinner();
                        Bundle bundle = new Bundle();
                        // 0 when the task has no storage event.
                        bundle.PutInt("currentStorageId", storageEvent?.StorageId ?? 0);
                        bundle.PutInt("currentTaskId", task.Id);
                        StartNewActivity(typeof(EquipmentInspectionListActivity), bundle);
                    }
                    else
                    {
                        if (branoVik.NetworkManager.IsConnected)
                        {
                            StopSpinner();
                            OpenPdf(task.Id);
                        }
                        else
                        {
                            StopSpinner();
                            ShowAlert(AppLibrary.Localization.TextManager.Current.Get("App.General", "Warning"),
                                AppLibrary.Localization.TextManager.Current.Get("App.Alerts", "AlertRequiresInternet"));
                        }
                    }

                });
            }
            else
            {
                // Other module types load the task first. They then open either the task view, or
                // the inspection list after the task is selected for inspection.
                await TaskViewModel.Current.Init(task.Id);
                if (!menuItem.IsForInspection)
                {
                   StartNewActivity(typeof(TaskViewActivity));
                }
                else
                {
                    StartSpinner();
                    await Task.Run(async () =>
                    {
                        await TaskListHelper.SelectTaskForInspection(task.Id);
                    });
                    StopSpinner();
                    StartNewActivity(typeof(InspectionListActivity));
                }
            }
        }

        private void ShowTaskChooser(List<MinimalTaskData> tasks)
        {
            Android.Content.Intent intent = new Android.Content.Intent();
            intent.SetClass(this, typeof(TaskFromMarkingListActivity));
            Android.OS.Bundle bundle = new Android.OS.Bundle();
            // The chooser gets the stacked task ids and the current module type as extras.
            bundle.PutIntArray("ids", tasks.Select(x => x.Id).ToArray());
            bundle.PutInt("selectedModuleType", (int)_viewModel.SelectedModuleType);
            intent.ReplaceExtras(bundle);
            StartActivity(intent);
            // Applied after StartActivity so the chooser opens with the custom enter and exit
            // animations.
            OverridePendingTransition(Resource.Animation.enter, Resource.Animation.exit);
        }

        public Android.Gms.Maps.Model.BitmapDescriptor GetMarkerForTask(MinimalTaskData task)
        {
            Display display = WindowManager.DefaultDisplay;
            DisplayMetrics displaymetrics = new DisplayMetrics();
            display.GetMetrics(displaymetrics);
            int width = displaymetrics.WidthPixels;

            // Every size scales with screen width. At 1080 px the marker is 154 px square, with a
            // head radius of (int)(154 / 2.9) = 53.
            int mediumMarkerWidth = width / 7;
            int mediumMarkerHeight = width / 7;
            int radius = (int)(mediumMarkerWidth / 2.9);
            int whiteCircleRadius = radius - radius / 5;

            Paint paint = new Paint();

            Bitmap bmp = Bitmap.CreateBitmap(mediumMarkerWidth, mediumMarkerHeight, Bitmap.Config.Argb8888);
            Canvas c = new Canvas(bmp);
            var currMenuItem = _viewModel.MenuItems.FirstOrDefault(x => x.Id == task.MenuItemId);

            // With priority coloring the paint keeps its default colour, black; otherwise the task
            // status colour is used.
            if(currMenuItem.ColoringMode != ColoringMode.FromPriority)
            {
                var statusColor = GetStatusColor(task);
                paint.Color = Color.ParseColor(statusColor);
            }

            c.DrawCircle(mediumMarkerWidth / 2, radius, radius, paint);
            Path p = new Path();
            p.SetFillType(Path.FillType.EvenOdd);
            // A triangle from the bottom centre (77, 154 at 1080 px) up to (30, 77) and (124, 77)
            // forms the pin's point below the head.
            p.MoveTo(mediumMarkerWidth / 2, mediumMarkerHeight);
            p.LineTo(mediumMarkerWidth / 5, mediumMarkerHeight / 2);
            p.LineTo(mediumMarkerWidth - mediumMarkerWidth / 5, mediumMarkerHeight / 2);
            p.Close();
            c.DrawPath(p, paint);
            // A white disc inside the coloured head, at 1080 px centred at (77, 51) with radius
            // 41, as a background for the letter.
            c.DrawCircle(mediumMarkerWidth / 2, mediumMarkerWidth / 3, mediumMarkerWidth / 3 - mediumMarkerWidth / 15, new Paint()
            {
                Color = Color.White,
                AntiAlias = true,
                Flags = PaintFlags.AntiAlias
            });

            // The first letter of the menu item name. At 1080 px the text size is 70 and the
            // baseline starts at x = 77 - 23 = 54, y = 77, which roughly centres it.
            c.DrawText(currMenuItem.Name.Substring(0, 1), mediumMarkerWidth / 2 - 70 * width / 1080 / 3,
                mediumMarkerHeight / 2, new Paint()
                {
                    AntiAlias = true,
                    Color = Color.Black,
                    TextSize = 70 * width / 1080,
                    Flags = PaintFlags.AntiAlias
                });

            return Android.Gms.Maps.Model.BitmapDescriptorFactory.FromBitmap(bmp);
        }

        private void OpenPdf(int taskId)
        {
            // The base URI is formatted with the API key and the task id is added as a query
            // parameter.
            string url = string.Format(AppLibrary.Constants.BaseUri, AppLibrary.LoginHelper.Current.ApiKey) + "Equipment/GetInspectionPdf?taskId=" + taskId.ToString();
            mPdfIntent = new Android.Content.Intent(Android.Content.Intent.ActionView);
            mPdfIntent.SetType("application/pdf");
            StartSpinner(AppLibrary.Localization.TextManager.Current.Get("App.ChooseContact", "ProgressGenerateReport"));
            // A GUID file name keeps repeated downloads apart; DownloadComplete receives the saved
            // path.
            DocumentDownloader.GetDownloadFile(url, Guid.NewGuid().ToString(), DownloadComplete, "pdf");
        }

        public void DownloadComplete(string path)
        {
            // An empty path means the download gave no file: no viewer opens and the spinner is
            // stopped.
            if (!string.IsNullOrWhiteSpace(path))
            {
                Java.IO.File file = new Java.IO.File(path);
                file.SetReadable(true);
                // The file is shared through a FileProvider content URI, and the read grant lets
                // the chosen viewer app open it.
                Android.Net.Uri uri = Android.Support.V4.Content.FileProvider.GetUriForFile(this, "dk.melrotia.branovik.fileprovider", file);
                mPdfIntent.SetDataAndType(uri, "application/pdf");
                mPdfIntent.AddFlags(Android.Content.ActivityFlags.GrantReadUriPermission);
                // NoHistory keeps the viewer out of the back stack once the user leaves it.
                mPdfIntent.AddFlags(Android.Content.ActivityFlags.NoHistory);
                StopSpinner();
                StartActivity(mPdfIntent);
            }
            else
            {
                StopSpinner();
            }
        }
    }
}
