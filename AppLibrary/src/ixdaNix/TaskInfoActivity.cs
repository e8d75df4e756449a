/*
 * Shows the current task from TaskViewModel as a read-only list of label and value rows. Text1
 * always comes first, Text2 follows only when ShowText2 is set, and then there is one row for each
 * task text field value. Up navigation closes the screen.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AppLibrary;
using AppLibrary.ViewModels.NewDesign;
using System.Collections.Generic;
using System.Linq;

namespace ixdaNix
{
    [Activity]
    public class TaskInfoActivity : Activities.BaseActivity
    {
        private RecyclerView mRecyclerView;
        private SelectableAdapter mAdapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_module_report_info, TaskViewModel.Current.TaskName);
            EnableBackButton();

            mRecyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            mRecyclerView.SetLayoutManager(new LinearLayoutManager(this));
            SetupList();
        }

        private void SetupList()
        {
            var items = new List<SelectableAdapter.ISectionedAdapterItem>();
            items.Add(new SelectableAdapter.SelectableSectionedAdapterItem
            {
                Title = TaskViewModel.Current.Text1Label,
                Details = TaskViewModel.Current.Text1,
                Clickable = false
            });

            if (TaskViewModel.Current.ShowText2)
            {
                items.Add(new SelectableAdapter.SelectableSectionedAdapterItem
                {
                    Title = TaskViewModel.Current.Text2Label,
                    Details = TaskViewModel.Current.Text2,
                    Clickable = false
                });
            }

            foreach (var val in TaskViewModel.Current.TaskTextFieldValues)
            {
                // Each value's TaskMultiFieldId must match a field Id in the menu item's
                // TaskTextFields, because the row title is read from that match. The rows keep the
                // order of TaskTextFieldValues.
                var taskMultiField = TaskViewModel.Current.MenuItem.TaskTextFields.FirstOrDefault(x => x.Id == val.TaskMultiFieldId);
                items.Add(new SelectableAdapter.SelectableSectionedAdapterItem
                {
                    Title = taskMultiField.Name,
                    Details = val.Value,
                    Clickable = false
                });
            }

            mAdapter = new SelectableAdapter(this, items);
            mRecyclerView.SetAdapter(mAdapter);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var key = item.ItemId;
            // The Home id is the up arrow shown by EnableBackButton. The base handler is still
            // called afterwards.
            if (key == Android.Resource.Id.Home)
            {
                Finish();
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
