/*
 * Builds a sectioned list from ContactViewModel.Current.Contacts: one section header per contact
 * followed by one row per contact person. A parallel list keeps each person with their contact so
 * a tap can be mapped back to them. The activity only returns a result when opened as selectable.
 * The up button always finishes with Canceled.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using Result = Android.App.Result;

namespace ixdaNix.Activities
{
    /// <summary>
    /// Lists the persons of the project's contacts under their company. With the "selectable" extra a
    /// tap returns the person's name as "user" and the company as "company".
    /// </summary>
    [Activity(Label = "ContactListActivity")]
    public class ContactListActivity : BaseActivity
    {
        private RecyclerView _recyclerView;
        private bool _selectable;
        /// <summary>
        /// Holds one entry per person row, in row order. Section headers get no entry here.
        /// </summary>
        private readonly List<(Contact contact, ContactPerson person)> _persons = new List<(Contact, ContactPerson)>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ActivityContactList, ContactViewModel.TextTitle);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _selectable = Intent.GetBooleanExtra("selectable", false);
            _recyclerView = FindViewById<RecyclerView>(Resource.Id.list);
            _recyclerView.SetLayoutManager(new LinearLayoutManager(this));

            var data = new List<SelectableAdapter.ISectionedAdapterItem>();
            foreach (var contact in ContactViewModel.Current.Contacts)
            {
                data.Add(new SelectableAdapter.SelectableSectionedAdapterSection { Title = contact.Name });
                foreach (var person in contact.ContactPersons)
                {
                    data.Add(new SelectableAdapter.SelectableSectionedAdapterItem
                    {
                        Id = _persons.Count,
                        Title = person.Name,
                        Details = string.Join("\n", new[] { person.Position, person.Phone, person.Email }).Trim(),
                        Clickable = _selectable,
                        TextColor = Android.Graphics.Color.Black
                    });
                    _persons.Add((contact, person));
                }
            }

            var adapter = new SelectableAdapter(this, data);
            adapter.OnItemClick += Adapter_OnItemClick;
            _recyclerView.SetAdapter(adapter);
        }

        /// <summary>
        /// index is used directly as a position in _persons, which matches the Id given to each
        /// person row.
        /// </summary>
        private void Adapter_OnItemClick(object sender, int index)
        {
            if (!_selectable)
            {
                return;
            }

            var intent = new Intent();
            intent.PutExtra("user", _persons[index].person.Name);
            intent.PutExtra("company", _persons[index].contact.Name);
            SetResult(Result.Ok, intent);
            Finish();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                SetResult(Result.Canceled);
                Finish();
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
