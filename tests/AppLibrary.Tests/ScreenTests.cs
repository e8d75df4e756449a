/*
 * Checks that the sectioned list adapter gives section headers and items their own view types by
 * position, binds each kind into its own holder and raises its click event with the item's id. One
 * test builds the adapter from a mixed list, reads the view type of every position, then creates
 * and binds a holder for a section and for an item before clicking the item's view.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using ixdaNix;
using Xunit;
using static ixdaNix.SectionedAdapter;

namespace AppLibrary.Tests
{
    public class ScreenTests
    {
        [Fact]
        public void SectionedAdapterMixesSectionsAndItemsByPositionAndReportsTheTappedId()
        {
            var context = new App(System.IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer);
            var adapter = new SectionedAdapter(context, new List<ISectionedAdapterItem>
            {
                new SectionedAdapterSection { Title = "Storage A" },
                new SectionedAdapterItem { Id = 7, Title = "Crane" },
                new SectionedAdapterItem { Id = 9, Title = "Scaffold", Details = "Due Monday", Clickable = false },
                new SectionedAdapterSection { Title = "Storage B" },
            });
            // Sections report view type 1 and items view type 2, so positions 0 to 3 read 1, 2, 2,
            // 1 in list order.
            Assert.Equal(new[] { 1, 2, 2, 1 }, new[] { 0, 1, 2, 3 }.Select(adapter.GetItemViewType));

            var section = adapter.OnCreateViewHolder(null, adapter.GetItemViewType(3));
            adapter.OnBindViewHolder(section, 3);
            Assert.Equal("Storage B", ((SectionViewHolder)section).TxtTitle.Text);

            var row = adapter.OnCreateViewHolder(null, adapter.GetItemViewType(2));
            adapter.OnBindViewHolder(row, 2);
            var holder = (NameAndBadgesViewHolder)row;
            Assert.Equal("Scaffold", holder.TxtName.Text);
            Assert.Equal(ViewStates.Visible, holder.TxtDetails.Visibility);
            // For the item made with Clickable false, the accessory image is gone, while its
            // details text shows because Details is set.
            Assert.Equal(ViewStates.Gone, holder.ImgAccessory.Visibility);

            int tapped = 0;
            adapter.OnItemClick += (s, id) => tapped = id;
            // The click still reports id 9, even though that item was made with Clickable false.
            row.ItemView.PerformClick();
            Assert.Equal(9, tapped);
        }
    }
}
