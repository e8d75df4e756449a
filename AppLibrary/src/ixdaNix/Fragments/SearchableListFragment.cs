/*
 * Shows a dialog with a search box and a tickable list, and reports the ticked option strings when
 * Done is pressed. The data source's Search returns indexes into Items, and Search(null) is used
 * as the full list. Each row's Id holds one of those indexes. The adapter's CheckedIds keeps ticks
 * by index. Typing only swaps the rows that are shown; CheckedIds is never reset while the dialog
 * is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AppLibrary.NewDesign;
using ixdaNix.CustomViews;
using DialogFragment = Android.Support.V4.App.DialogFragment;

namespace ixdaNix.Fragments
{
    /// <summary>
    /// Dialog with a search field over a list of options to tick; OnFinished gets the ticked
    /// options, in option order, when the user is done.
    /// </summary>
    public class SearchableListFragment : DialogFragment
    {
        /// <summary>
        /// Supplies Items, the preselected SelectedItems, and Search, which maps query text to
        /// Items indexes.
        /// </summary>
        readonly SearchableTableViewDataSource _dataSource;
        SelectableAdapter _adapter;

        public event Action<string[]> OnFinished;

        public SearchableListFragment(SearchableTableViewDataSource dataSource)
        {
            _dataSource = dataSource;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout._SearchableListDialog, container, false);

            var searchBar = view.FindViewById<EditText>(Resource.Id.searchBar);
            var list = view.FindViewById<RecyclerView>(Resource.Id.list);
            var doneButton = view.FindViewById<Button>(Resource.Id.btn_done);

            searchBar.Hint = GeneralTexts.TextSpecifySearchText;
            doneButton.Text = GeneralTexts.TextOk;

            // Ids are indexes into Items, so ticks survive filtering.
            _adapter = new SelectableAdapter(Activity, new List<SelectableAdapter.ISectionedAdapterItem>());
            _adapter.SetEditMode(true);
            // Preselects by value. Every index whose string is in SelectedItems gets ticked, so
            // duplicate option strings are all ticked together.
            _adapter.CheckedIds.AddRange(_dataSource.Search(null).Where(i => _dataSource.SelectedItems.Contains(_dataSource.Items[i])));
            list.SetLayoutManager(new LinearLayoutManager(Activity));
            list.SetAdapter(_adapter);
            // Fills the list with every option before any text is typed.
            ShowItems(null);

            // Each keystroke rebuilds the shown rows. Ticks on rows that are hidden stay in
            // CheckedIds.
            searchBar.TextChanged += (sender, e) => ShowItems(searchBar.Text);
            doneButton.Click += (sender, e) =>
            {
                // The result follows Search(null) order, not tick order, and includes ticked rows
                // hidden by the filter. If Items is A, B, C and the user ticks 2 then 0, the
                // result is A, C.
                OnFinished?.Invoke(_dataSource.Search(null).Where(i => _adapter.CheckedIds.Contains(i)).Select(i => _dataSource.Items[i]).ToArray());
                Dismiss();
            };

            return view;
        }

        void ShowItems(string text)
        {
            // Replaces the adapter's rows with the matches for text, keeping each match's Items
            // index as its Id.
            _adapter.SetData(_dataSource.Search(text)
                .Select(i => (SelectableAdapter.ISectionedAdapterItem)new SelectableAdapter.SelectableSectionedAdapterItem
                {
                    Id = i,
                    Title = _dataSource.Items[i],
                    Clickable = false,
                    TextColor = Color.Black
                })
                .ToList());
        }
    }
}
