/*
 * Shows a list of schemes that also works as a folder browser. The view model first loads the top
 * level. A tapped folder is pushed on a stack and its contents are loaded. Back pops the stack and
 * reloads either the folder now on top or the top level. Adapter rows are rebuilt from the view
 * model's Schemes after every load, with each row's position as its id, so a clicked row maps
 * straight back to Schemes. Picking a row that is not a folder hands that row to the view model
 * and closes the screen.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration;

namespace ixdaNix.Activities.EquipmentAdministration
{
    /// <summary>
    /// Picks an inspection scheme or a status's scheme for the item being created or edited
    /// (EquipmentSchemeSelectionViewModel, sent by EquipmentAdministrationCreationViewModel): a
    /// folder opens its contents, back leaves it, and a tapped scheme is passed back.
    /// </summary>
    [Activity(Label = "")]
    public class EquipmentAdministrationCreationSchemeSelectionActivity : BaseActivity
    {
        EquipmentSchemeSelectionViewModel _viewModel;
        SelectableAdapter _adapter;
        /// <summary>
        /// Folders entered so far, with the innermost on top; an empty stack means the top level is
        /// showing.
        /// </summary>
        readonly Stack<SchemeFolder> _openFolders = new Stack<SchemeFolder>();

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ActivityEquipmentAdministrationCreationSchemeSelection, SchemeModel.Current.TextSelectScheme);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            var list = FindViewById<RecyclerView>(Resource.Id.list);
            list.SetLayoutManager(new LinearLayoutManager(this));
            _adapter = new SelectableAdapter(this, new List<SelectableAdapter.ISectionedAdapterItem>());
            list.SetAdapter(_adapter);

            _viewModel = new EquipmentSchemeSelectionViewModel();
            await _viewModel.Initialize();
            ShowSchemes();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The click handler is attached only while the screen is resumed and detached again in
            // OnPause, so each resume adds exactly one handler.
            _adapter.OnItemClick += Adapter_OnItemClick;
        }

        protected override void OnPause()
        {
            base.OnPause();
            _adapter.OnItemClick -= Adapter_OnItemClick;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
            }

            return base.OnOptionsItemSelected(item);
        }

        public override async void OnBackPressed()
        {
            if (_openFolders.Count == 0)
            {
                Finish();
                return;
            }

            // Leaves the current folder, so the parent is now on top. With two folders open, one
            // pop reloads the outer folder; with one open, the top level is loaded again.
            _openFolders.Pop();
            if (_openFolders.Count > 0)
                await _viewModel.LoadFolderContents(_openFolders.Peek());
            else
                await _viewModel.Initialize();
            ShowSchemes();
        }

        void ShowSchemes()
        {
            _adapter.SetData(_viewModel.Schemes.Select((scheme, row) =>
            {
                // A folder is recognised by the IS_FOLDER menu item name rather than by its type.
                // Folders get no details text and are the only rows marked clickable.
                bool isFolder = scheme.MenuItemName == EquipmentSchemeSelectionViewModel.IS_FOLDER;
                return (SelectableAdapter.ISectionedAdapterItem)new SelectableAdapter.SelectableSectionedAdapterItem
                {
                    Id = row, Title = scheme.Name, Details = isFolder ? null : scheme.MenuItemName, Clickable = isFolder, TextColor = Color.Black
                };
            }).ToList());
        }

        async void Adapter_OnItemClick(object sender, int row)
        {
            var scheme = _viewModel.Schemes[row];
            if (scheme.MenuItemName == EquipmentSchemeSelectionViewModel.IS_FOLDER)
            {
                // A folder row shares its Id with an entry of SchemeFolders; First throws if no
                // entry matches.
                var folder = _viewModel.SchemeFolders.First(x => x.Id == scheme.Id);
                _openFolders.Push(folder);
                await _viewModel.LoadFolderContents(folder);
                ShowSchemes();
            }
            else
            {
                // The row is the same position in Schemes, because ShowSchemes numbered the rows
                // by that position.
                _viewModel.SelectScheme(0, row);
                Finish();
            }
        }
    }
}
