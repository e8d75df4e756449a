/*
 * Holds the left and right text views of a two-column list row, looked up once when the holder is
 * created.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace ixdaNix.Adapters.ViewHolders
{
	public class EquipmentAdministrationStorageResponsibleViewHolder : RecyclerView.ViewHolder
	{
		public TextView LeftText {get; private set;}

		public TextView RightText {get; private set;}

		/// <summary>
		/// Both views are looked up by id in the row's inflated layout.
		/// </summary>
		public EquipmentAdministrationStorageResponsibleViewHolder(View v) : base (v)
		{
			LeftText = v.FindViewById<TextView>(Resource.Id.leftText);
			RightText = v.FindViewById<TextView>(Resource.Id.rightText);
		}
	}
}
