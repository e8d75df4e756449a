/*
 * Displays an equipment item's label/value rows, buttons for a pending response and a pending
 * inspection, and two horizontal lists of manuals and receipts, all read from a view model passed
 * to the constructor. UpdateData may run before the views exist: it then only sets a flag, and
 * OnCreateView repeats the call once the views are found. Adapter and button events are subscribed
 * in OnResume and unsubscribed in OnPause, and taps are passed to Delegate as add, open, play or
 * delete requests. The fragment also supplies thumbnails and video flags to both adapters from the
 * view model. Deletion is requested through the delegate and carried out with RemoveDocument or
 * RemoveVideo.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AppLibrary.Helpers.NewArchitecture;
using AppLibrary.Model;
using AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration;
using ixdaNix.Activities;
using ixdaNix.Adapters;
using ixdaNix.CustomViews;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ixdaNix.Fragments.EquipmentAdministration
{
	using Task = System.Threading.Tasks.Task;
	/// <summary>
	/// Implements the adapters' image provider, so the manual and receipt lists get thumbnails and
	/// video flags from the same view model that drives the rest of the screen.
	/// </summary>
	public class EquipmentAdministrationViewingInfoFragment : Fragment, ManualAndReceiptAdapter.IImageProvider
	{
		/// <summary>
		/// Each callback carries an EquipmentDocumentType, so one host can tell manual requests
		/// (Document) from receipt requests (Receipt).
		/// </summary>
		public interface IViewingInfoFragmentDelegate
		{
			void OnAddDocument(EquipmentDocumentType type);
			void OnDocumentTapped(EquipmentDocument document);
			void OnVideoTapped(EquipmentDocumentType type);
			void OnDocumentDelete(int index, EquipmentDocumentType type, bool isVideo);
		}

		/// <summary>
		/// Every call goes through a null-conditional, so taps are dropped with no error while no
		/// delegate is set.
		/// </summary>
		public IViewingInfoFragmentDelegate Delegate;

		/// <summary>
		/// Position the adapters report for their add tile: click handlers turn it into
		/// OnAddDocument, and long-click handlers ignore it.
		/// </summary>
		const int ADD_BUTTON_INDEX = -1;

		LayoutInflater _inflater;
		TextView _pendingResponseText;
		TextView _pendingInspectionText;
		/// <summary>
		/// Cells are kept across UpdateData calls and reused by position, so a refresh refills
		/// existing views; the list grows but is never trimmed.
		/// </summary>
		List<EquipmentAdministrationViewingCell> _infoCellViews;
		LinearLayout _infoCellContainer;

		LinearLayout _manualsAndReceiptsContainer;

		LinearLayout _manualsContainer;
		TextView _manualsTitle;
		TextView _manualsCount;
		RecyclerView _manualsList;
		ManualAndReceiptAdapter _manualsAdapter;

		LinearLayout _receiptsContainer;
		TextView _receiptsTitle;
		TextView _receiptsCount;
		RecyclerView _receiptsList;
		ManualAndReceiptAdapter _receiptsAdapter;

		/// <summary>
		/// True when UpdateData ran before OnCreateView had found the views.
		/// </summary>
		bool _readyToLoad = false;
		EquipmentAdministrationViewingViewModel _viewModel;

		BaseActivity BaseActivity => Activity as BaseActivity;

		public EquipmentAdministrationViewingInfoFragment()
		{
		}

		/// <summary>
		/// The view model is read by UpdateData, the click handlers and the image-provider members.
		/// </summary>
		public EquipmentAdministrationViewingInfoFragment(EquipmentAdministrationViewingViewModel viewModel)
		{
			_viewModel = viewModel;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// attachToRoot is false because the fragment manager attaches the returned view;
			// container only supplies layout parameters.
			View view = inflater.Inflate(Resource.Layout.EquipmentAdministrationViewingInfoFragment, container, false);

			_inflater = inflater;
			_infoCellContainer = view.FindViewById<LinearLayout>(Resource.Id.infoCellContainer);
			_manualsAndReceiptsContainer = view.FindViewById<LinearLayout>(Resource.Id.manualsAndReceiptsContainer);
			_manualsContainer = view.FindViewById<LinearLayout>(Resource.Id.manualsContainer);
			_manualsTitle = view.FindViewById<TextView>(Resource.Id.manualsTitle);
			_manualsCount = view.FindViewById<TextView>(Resource.Id.manualsCount);
			_manualsList = view.FindViewById<RecyclerView>(Resource.Id.manualsList);
			_receiptsContainer = view.FindViewById<LinearLayout>(Resource.Id.receiptsContainer);
			_receiptsTitle = view.FindViewById<TextView>(Resource.Id.receiptsTitle);
			_receiptsCount = view.FindViewById<TextView>(Resource.Id.receiptsCount);
			_receiptsList = view.FindViewById<RecyclerView>(Resource.Id.receiptsList);
			_pendingResponseText = view.FindViewById<TextView>(Resource.Id.pendingResponseText);
			_pendingInspectionText = view.FindViewById<TextView>(Resource.Id.pendingInspectionText);

			_pendingResponseText.Text = EquipmentAdministrationViewingViewModel.TextPressToAnswerPendingScheme;

			_manualsList.SetLayoutManager(new LinearLayoutManager(Activity, LinearLayoutManager.Horizontal, false));
			_receiptsList.SetLayoutManager(new LinearLayoutManager(Activity, LinearLayoutManager.Horizontal, false));

			// Both adapters start with empty arrays; UpdateData later replaces Items when the view
			// model has data.
			_manualsAdapter = new ManualAndReceiptAdapter(Activity, EquipmentDocumentType.Document, new EquipmentDocument[0]);
			_receiptsAdapter = new ManualAndReceiptAdapter(Activity, EquipmentDocumentType.Receipt, new EquipmentDocument[0]);
			_manualsList.SetAdapter(_manualsAdapter);
			_receiptsList.SetAdapter(_receiptsAdapter);

			// Repeats an UpdateData call that arrived before these views existed.
			if (_readyToLoad)
			{
				UpdateData();
			}

			return view;
		}

		public override void OnResume()
		{
			base.OnResume();

			// Each subscription here is removed in OnPause, so handlers don't pile up over
			// repeated resumes. ImageProvider is cleared on pause so adapters stop calling back
			// into a paused fragment.
			_pendingResponseText.Click += PendingResponseText_Click;
			_pendingInspectionText.Click += PendingInspectionText_Click;
			_manualsAdapter.ImageProvider = this;
			_manualsAdapter.OnItemClick += ManualsAdapter_OnItemClick;
			_manualsAdapter.OnItemLongClick += ManualsAdapter_OnItemLongClick;
			_receiptsAdapter.ImageProvider = this;
			_receiptsAdapter.OnItemClick += ReceiptsAdapter_OnItemClick;
			_receiptsAdapter.OnItemLongClick += ReceiptsAdapter_OnItemLongClick;
		}

		public override void OnPause()
		{
			base.OnPause();

			_pendingResponseText.Click -= PendingResponseText_Click;
			_pendingInspectionText.Click -= PendingInspectionText_Click;
			_manualsAdapter.ImageProvider = null;
			_manualsAdapter.OnItemClick -= ManualsAdapter_OnItemClick;
			_manualsAdapter.OnItemLongClick -= ManualsAdapter_OnItemLongClick;
			_receiptsAdapter.ImageProvider = null;
			_receiptsAdapter.OnItemClick -= ReceiptsAdapter_OnItemClick;
			_receiptsAdapter.OnItemLongClick -= ReceiptsAdapter_OnItemLongClick;
		}

		public void UpdateData()
		{
			// A null container means OnCreateView hasn't run yet, so the work is deferred through
			// _readyToLoad.
			if (_infoCellContainer != null)
			{
				if (_viewModel.HasPendingLogEntry)
				{
					_pendingResponseText.Visibility = ViewStates.Visible;
				}
				else
				{
					_pendingResponseText.Visibility = ViewStates.Gone;
				}

				var inspectionData = _viewModel.InspectionData;

				// The inspection button appears only when settings allow inspecting and the view
				// model reports ShouldInspect; its colour comes from a hex string read by
				// Color.ParseColor.
				if (EquipmentAdministrationHelper.CurrentSettings.CanInspectEquipment)
				{
					_pendingInspectionText.Visibility = inspectionData.ShouldInspect ? ViewStates.Visible : ViewStates.Gone;
					if (inspectionData.ShouldInspect)
					{
						_pendingInspectionText.Text = inspectionData.ButtonText;
						_pendingInspectionText.Background = new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.ParseColor(inspectionData.HexColor));
					}
				}
                else
                {
					_pendingInspectionText.Visibility = ViewStates.Gone;
                }

				_readyToLoad = false;

				if (_infoCellViews == null)
				{
					_infoCellViews = new List<EquipmentAdministrationViewingCell>();
				}

				// Reused cells are still children from the previous pass, and AddView refuses a
				// view that already has a parent, so they are detached first.
				_infoCellContainer.RemoveAllViews();

				// Example: a first call with 3 rows creates 3 cells; a later call with 2 rows
				// refills cells 0 and 1, and cell 2 stays in _infoCellViews but is not added back.
				for (int i = 0; i < _viewModel.ViewingData.Length; ++i)
				{
					EquipmentAdministrationViewingViewModel.EquipmentLabelData data = _viewModel.ViewingData[i];
					EquipmentAdministrationViewingCell viewingCell = null;
					if (i < _infoCellViews.Count)
					{
						viewingCell = _infoCellViews[i];
					}
					else
					{
						viewingCell = new EquipmentAdministrationViewingCell(Activity);
						_infoCellViews.Add(viewingCell);
					}
					viewingCell.LeftText.Text = data.Label;
					viewingCell.RightText.Text = data.Value;
					// The circle is shown with the row's colour, or hidden when the row has no colour.
					if (!string.IsNullOrWhiteSpace(data.Color))
					{
						viewingCell.ColorCircle.Visibility = ViewStates.Visible;
						viewingCell.ColorCircle.Background.SetColor(Android.Graphics.Color.ParseColor(data.Color));
					}
					else
					{
						viewingCell.ColorCircle.Visibility = ViewStates.Gone;
					}
					_infoCellContainer.AddView(viewingCell);
				}

				// With manuals enabled but Documents null, the adapter and the count keep their
				// previous values. Otherwise the count shows the array length, such as "3".
				if (!EquipmentAdministrationViewingViewModel.EnableManuals)
				{
					_manualsContainer.Visibility = ViewStates.Gone;
				}
				else if (_viewModel.Documents != null)
				{
					_manualsAdapter.Items = _viewModel.Documents;
					_manualsCount.Text = $"{_viewModel.Documents.Length}";
				}

				if (!EquipmentAdministrationViewingViewModel.EnableReceipts)
				{
					_receiptsContainer.Visibility = ViewStates.Gone;
				}
				else if (_viewModel.Receipts != null)
				{
					_receiptsAdapter.Items = _viewModel.Receipts;
					_receiptsCount.Text = $"{_viewModel.Receipts.Length}";
				}

				// The shared container is hidden only when both sections are hidden.
				if (_manualsContainer.Visibility == ViewStates.Gone &&
				    _receiptsContainer.Visibility == ViewStates.Gone)
				{
					_manualsAndReceiptsContainer.Visibility = ViewStates.Gone;
				}
			}
			else
			{
				_readyToLoad = true;
			}
		}

		/// <summary>
		/// The thumbnail bytes come from the view model by list position and document type.
		/// </summary>
		async Task<byte[]> ManualAndReceiptAdapter.IImageProvider.GetImageForPosition(int position, EquipmentDocumentType type)
		{
			var result = await _viewModel.GetThumbnail(position, type);
			return result;
		}

		bool ManualAndReceiptAdapter.IImageProvider.IsVideo(int position, EquipmentDocumentType type)
		{
			return _viewModel.IsVideo(position, type);
		}

		/// <summary>
		/// Index is ADD_BUTTON_INDEX for the add tile, otherwise a position in Documents. For a
		/// video the view model records the selection before the delegate is told, so the host is
		/// only given the type.
		/// </summary>
		private void ManualsAdapter_OnItemClick(object sender, int index)
		{
			if (index == ADD_BUTTON_INDEX)
			{
				Delegate?.OnAddDocument(EquipmentDocumentType.Document);
			}
			else if (_viewModel.IsVideo(index, EquipmentDocumentType.Document))
			{
				_viewModel.SelectVideo(index, EquipmentDocumentType.Document);
				Delegate?.OnVideoTapped(EquipmentDocumentType.Document);
			}
			else
			{
				Delegate?.OnDocumentTapped(_viewModel.Documents[index]);
			}
		}

		/// <summary>
		/// The spinner covers the awaited preparation. On success CreateEditSchemeActivity is
		/// started, otherwise the scheme-not-found alert is shown.
		/// </summary>
		async void PendingResponseText_Click(object sender, System.EventArgs e)
		{
			BaseActivity.StartSpinner();

			bool didCreatePendingResponse = await _viewModel.PreparePendingResponse();

			if (didCreatePendingResponse)
			{
				BaseActivity.StartNewActivity(typeof(CreateEditSchemeActivity));
			}
			else
			{
				BaseActivity.ShowAlert(EquipmentAdministrationViewingViewModel.TextAlertSchemeNotFound);
			}

			BaseActivity.StopSpinner();
		}

		/// <summary>
		/// PrepareInspection returns a success flag and a message; the message is shown only when
		/// preparation failed.
		/// </summary>
		async void PendingInspectionText_Click(object sender, System.EventArgs e)
		{
			BaseActivity.StartSpinner();

			var(success, errorMessage) = await _viewModel.PrepareInspection();

			if (success)
			{
				BaseActivity.StartNewActivity(typeof(CreateEditSchemeActivity));
			}
			else
			{
				BaseActivity.ShowAlert(errorMessage);
			}

			BaseActivity.StopSpinner();
		}

		/// <summary>
		/// Same as the manuals handler, but with Receipt as the type and positions in Receipts.
		/// </summary>
		private void ReceiptsAdapter_OnItemClick(object sender, int index)
		{
			if (index == ADD_BUTTON_INDEX)
			{
				Delegate?.OnAddDocument(EquipmentDocumentType.Receipt);
			}
			else if (_viewModel.IsVideo(index, EquipmentDocumentType.Receipt))
			{
				_viewModel.SelectVideo(index, EquipmentDocumentType.Receipt);
				Delegate?.OnVideoTapped(EquipmentDocumentType.Receipt);
			}
			else
			{
				Delegate?.OnDocumentTapped(_viewModel.Receipts[index]);
			}
		}

		/// <summary>
		/// A long press on the add tile is ignored. Otherwise the delegate gets the position, the
		/// type and whether the item is a video, the same split RemoveDocument and RemoveVideo
		/// make.
		/// </summary>
		private void ManualsAdapter_OnItemLongClick(object sender, int index)
		{
			if (index != ADD_BUTTON_INDEX)
			{
				Delegate?.OnDocumentDelete(index, EquipmentDocumentType.Document, _viewModel.IsVideo(index, EquipmentDocumentType.Document));
			}
		}

		private void ReceiptsAdapter_OnItemLongClick(object sender, int index)
		{
			if (index != ADD_BUTTON_INDEX)
			{
				Delegate?.OnDocumentDelete(index, EquipmentDocumentType.Receipt, _viewModel.IsVideo(index, EquipmentDocumentType.Receipt));
			}
		}

		/// <summary>
		/// Removes through the view model only; this method does not call UpdateData, so the lists
		/// show the change only after a later refresh.
		/// </summary>
		public async Task RemoveDocument(int index, EquipmentDocumentType type)
		{
			await _viewModel.RemoveDocumentByIndex(index, type);
		}

		/// <summary>
		/// Only the index reaches the view model; the type argument is not passed on.
		/// </summary>
		public async Task RemoveVideo(int index, EquipmentDocumentType type)
		{
			await _viewModel.RemoveVideo(index);
		}
	}
}
