/*
 * Loads a worksheet by the guid extra into ExcelEditViewModel. Its two-dimensional Cells array is
 * flattened row by row into a grid with one span per sheet column. A tap maps the adapter position
 * back to a row and column, asks for text, writes it into the cell, records the position in
 * EditedCells and rebuilds the grid through OnCellChanged. Saving and leaving both check
 * EditedCells: with no edits the screen just closes, otherwise the edits are saved or discarding
 * them must be confirmed.
 */
using System;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.ViewModels.NewDesign;
using ixdaNix.Adapters;

namespace ixdaNix.Activities
{
    /// <summary>
    /// Edits the cells of an Excel sheet ("guid" extra, "title" as title) in a grid. Tapping a cell
    /// that is not a formula asks for its new value; the save menu sends the changed cells.
    /// </summary>
    [Activity(Label = "SpreadsheetActivity")]
    public class SpreadsheetActivity : BaseActivity, CellChangedListener
    {
        private readonly ExcelEditViewModel _viewModel = new ExcelEditViewModel();
        private RecyclerView _recyclerView;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ActivitySpreadsheet, Intent.GetStringExtra("title"));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            _recyclerView = FindViewById<RecyclerView>(Resource.Id.list);

            StartSpinner();
            await _viewModel.GetExcelData(Intent.GetStringExtra("guid"));
            StopSpinner();

            // A null Root after loading means the sheet could not be read. The alert closes the
            // screen when dismissed.
            if (_viewModel.Root == null)
            {
                ShowAlert(GeneralTexts.TextError, GeneralTexts.TextAlertCouldNotOpenDocument, Finish);
                return;
            }

            RunOnUiThread(() =>
            {
                // The span count is the sheet's ColumnCount, at least 1 so an empty sheet still
                // gets a valid grid. Position math uses Cells.GetLength(1), so that width must
                // equal this span for a tap to reach the cell drawn there.
                _recyclerView.SetLayoutManager(new GridLayoutManager(this, Math.Max(1, _viewModel.Root.ColumnCount)));
                OnCellChanged();
            });
        }

        /// <summary>
        /// Also serves as the CellChangedListener callback. Flattens row-major, so index i is row i
        /// / columns, column i % columns; with 4 columns, index 9 is row 2, column 1. A fresh
        /// adapter is set each time, so the grid always shows the current Cells.
        /// </summary>
        public void OnCellChanged()
        {
            int columns = _viewModel.Cells.GetLength(1);
            var values = new string[_viewModel.Cells.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = _viewModel.GetCellValue(_viewModel.Cells[i / columns, i % columns]);
            }

            var adapter = new EditableSpreadsheetAdapter(this, values);
            adapter.CellClick += Cell_Click;
            _recyclerView.SetAdapter(adapter);
        }

        /// <summary>
        /// Reverses the flattening: with 4 columns, position 9 edits Cells[2, 1]. A negative
        /// position, which RecyclerView reports when a holder is no longer bound, is ignored.
        /// Formula cells are never editable.
        /// </summary>
        private void Cell_Click(int position)
        {
            if (position < 0)
            {
                return;
            }

            int columns = _viewModel.Cells.GetLength(1);
            int row = position / columns, column = position % columns;
            if (_viewModel.Cells[row, column].Type == WorksheetCellType.Formula)
            {
                return;
            }

            // The dialog starts from the cell's current value, or empty for a null value, and the
            // callback uses the first entered text.
            ShowTextAlert(_viewModel.Cells[row, column].Value ?? "", texts =>
            {
                // A position without a cell gets its place in the sheet, which is 1-based.
                _viewModel.Cells[row, column].Row = row + 1;
                _viewModel.Cells[row, column].Column = column + 1;
                _viewModel.Cells[row, column].Value = texts[0];
                _viewModel.Cells[row, column].Edited = true;
                // Each position appears once in EditedCells. Section stores the zero-based row and
                // Row the zero-based column, unlike the 1-based Row and Column written on the
                // cell.
                if (!_viewModel.EditedCells.Any(x => x.Section == row && x.Row == column))
                {
                    _viewModel.EditedCells.Add(new EditedCell { Section = row, Row = column });
                }
                OnCellChanged();
            });
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.toolbar_save, menu);
            menu.FindItem(Resource.Id.menu_save).SetTitle(GeneralTexts.TextSave);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;
                case Resource.Id.menu_save:
                    Save();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        private async void Save()
        {
            // With no edits there is nothing to send, so the screen closes without a request.
            if (_viewModel.EditedCells.Count == 0)
            {
                Finish();
                return;
            }

            StartSpinner();
            var result = await _viewModel.SaveExcelData();
            StopSpinner();
            // Only a successful result closes the screen. A null result, or one without a message,
            // falls back to the generic error text, and the edits remain for another try.
            if (result != null && result.Success)
            {
                Finish();
            }
            else
            {
                ShowAlert(GeneralTexts.TextError, result?.Message ?? GeneralTexts.TextError);
            }
        }

        public override void OnBackPressed()
        {
            // Leaving with edits asks first; Yes closes and drops them, No keeps the screen open.
            if (_viewModel.EditedCells != null && _viewModel.EditedCells.Count > 0)
            {
                ShowConfirm(GeneralTexts.TextWarning, GeneralTexts.TextUnsavedChangesAlert, GeneralTexts.TextYes, GeneralTexts.TextNo, (s, e) => Finish(), null);
                return;
            }
            Finish();
        }

        /// <summary>
        /// Reports the position of a tapped cell.
        /// </summary>
        private class EditableSpreadsheetAdapter : SpreadsheetAdapter
        {
            public event Action<int> CellClick;

            public EditableSpreadsheetAdapter(Android.Content.Context context, string[] data) : base(context, data)
            {
            }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                var holder = base.OnCreateViewHolder(parent, viewType);
                // The handler is attached once per created holder and reads AdapterPosition at tap
                // time, so a recycled holder reports the position it currently shows.
                holder.ItemView.Click += (s, e) => CellClick?.Invoke(holder.AdapterPosition);
                return holder;
            }
        }
    }
}
