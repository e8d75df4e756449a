/*
 * Lets the user browse document folders level by level and pick a document, with each level held
 * by its own view model on a stack. Folders and documents share one list and are told apart by the
 * sign of their ids, which the click handler turns back into zero-based indices. Picking a
 * document, or getting an Ok result back from another activity, ends the screen with Ok; backing
 * out of the top level ends it with Canceled.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Views;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration;
using Android.Support.V7.Widget;
using System.Collections.Generic;
using Newtonsoft.Json;
using Result = Android.App.Result;

namespace ixdaNix.Activities.EquipmentAdministration
{
    [Activity(Label = "EquipmentSelectDocumentActivity")]

    public class EquipmentSelectDocumentActivity : BaseActivity
    {
        private Stack<EquipmentDocumentSelectionViewModel> _viewModels;
        private RecyclerView _recyclerView;
        private NameAndBadgesAdapter _adapter;

        /// <summary>
        /// The null-conditional returns null before the stack exists, but Initialize is only called
        /// after a level is pushed.
        /// </summary>
        private EquipmentDocumentSelectionViewModel ViewModel => _viewModels?.Peek();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.RecyclerViewActivity, string.Empty);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            _recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            _adapter = new NameAndBadgesAdapter(this, new List<NameAndBadgesAdapter.NameAndBadgeItem>());
            _recyclerView.SetAdapter(_adapter);

            _viewModels = new Stack<EquipmentDocumentSelectionViewModel>();
            _viewModels.Push(new EquipmentDocumentSelectionViewModel());

            Initialize();
        }

        protected override void OnResume()
        {
            base.OnResume();
            _adapter.OnItemClick += Adapter_OnItemClick;
        }

        protected override void OnPause()
        {
            base.OnPause();
            _adapter.OnItemClick -= Adapter_OnItemClick;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // While more than one level is on the stack, Home returns to the parent folder
                    // instead of leaving.
                    if (_viewModels.Count > 1)
                    {
                        GoBack();
                    }
                    else
                    {
                        SetResult(Result.Canceled);
                        OnBackPressed();
                    }
                    break;
            }

            return true;
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Android.Content.Intent data)
        {
            // Any Ok result is passed on to the caller and ends this screen, whatever the request
            // code.
            if (resultCode == Result.Ok)
            {
                SetResult(Result.Ok);
                Finish();
            }
        }

        private async void Initialize()
        {
            StartSpinner();
            var vmInitialized = await ViewModel.Initialize();
            if (vmInitialized)
            {
                var items = new List<NameAndBadgesAdapter.NameAndBadgeItem>();
                // Folders get ids -1, -2, … and documents 1, 2, …, so with two folders and three
                // documents the ids are -1, -2, 1, 2, 3.
                var id = 1;
                foreach (DocumentFolder folder in ViewModel.Folders)
                {
                    items.Add(new NameAndBadgesAdapter.NameAndBadgeItem
                    {
                        Id = -id++,
                        Name = folder.FolderName,
                        IconResource = Resource.Drawable.ic_folder_2,
                    });
                }
                id = 1;
                foreach (Document document in ViewModel.Documents)
                {
                    items.Add(new NameAndBadgesAdapter.NameAndBadgeItem
                    {
                        Id = id++,
                        Name = document.Name,
                    });
                }
                _adapter.SetData(items);
            }
            // The spinner is stopped even when loading fails, and the list then keeps its previous
            // contents.
            StopSpinner();
        }

        private async void Adapter_OnItemClick(object sender, int index)
        {
            if (index < 0)
            {
                // Turns a folder id back into its index: -2 gives 1, the second folder.
                index = -index - 1;
                // The folder is selected on the current level before a new level is pushed and
                // loaded.
                var result = ViewModel.SelectFolder(index);
                _viewModels.Push(new EquipmentDocumentSelectionViewModel());
                Initialize();
            }
            else
            {
                // Document ids start at 1, so id 3 becomes index 2.
                index -= 1;

                StartSpinner();
                await ViewModel.SelectDocument(index);
                StopSpinner();

                // Success is reported only after SelectDocument has completed.
                SetResult(Result.Ok);
                Finish();
            }
        }

        private void GoBack()
        {
            // The current level is discarded and the parent level is loaded again from scratch.
            _viewModels.Pop();
            Initialize();
        }
    }
}
