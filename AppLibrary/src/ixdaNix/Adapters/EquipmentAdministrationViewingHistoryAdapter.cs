/*
 * Renders an equipment item's history log as rows, each with a headline, an author-and-time line
 * and a colour strip. For status-change entries, AttributedStringForLogWithStatus builds a
 * two-colour headline from the status name and colour that the view model resolves from the
 * entry's StatusId; other entries show their preformatted message. Rows whose entry has a non-zero
 * SchemeResponseHeaderId are clickable. Their Tag holds the position while other rows hold -1, and
 * ItemView_Click raises OnItemClick only for non-negative Tags.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using AppLibrary;
using AppLibrary.Helpers.NewArchitecture;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration;
using FFImageLoading;
using FFImageLoading.Transformations;
using ixdaNix.Adapters.ViewHolders;
using Java.Lang;
using static Android.Support.V7.Widget.RecyclerView;

namespace ixdaNix.Adapters
{
    public class EquipmentAdministrationViewingHistoryAdapter :
        Adapter {
        private Context _context;
        private LayoutInflater _inflater;
        private EquipmentLogEntry[] _logEntries;
        private EquipmentAdministrationViewingViewModel _viewModel;
        public event Action<object, int> OnItemClick;

        public override int ItemCount {
            get {
                if (_logEntries == null) {
                    return 0;
                }

                return _logEntries.Length;
            }
        }

        public EquipmentLogEntry[] Items {
            set {
                _logEntries = value;
                NotifyDataSetChanged();
            }
        }

        public EquipmentAdministrationViewingHistoryAdapter(Context context, EquipmentLogEntry[] logEntries,
            EquipmentAdministrationViewingViewModel viewModel)
        {
            _context = context;
            _inflater = LayoutInflater.From(context);
            _logEntries = logEntries;
            _viewModel = viewModel;
        }

        public override void OnBindViewHolder(ViewHolder holder,
            int position) {
            EquipmentLogEntry log = _logEntries[position];

            EquipmentAdministrationViewingHistoryViewHolder castHolder =
                holder as EquipmentAdministrationViewingHistoryViewHolder;

            // A StatusId of -1 marks an entry without a status change. A missing status name
            // becomes an empty string, while the status colour string goes straight to
            // Color.ParseColor, which throws on a string it cannot parse.
            if (log.StatusId != -1) {
                castHolder.TopText.TextFormatted =
                    AttributedStringForLogWithStatus(EquipmentAdministrationViewingViewModel.TextStatusChangedTo + ": ",
                        _viewModel.StatusNameForId(log.StatusId) ?? "",
                        Color.ParseColor(_viewModel.StatusColorForId(log.StatusId)));
            }
            else {
                // The HTML character reference in stored messages is shown as a plain ASCII arrow.
                castHolder.TopText.Text = log.FormattedMessage.Replace("&#10140;", "->");
            }

            // The pattern gives day-month-year followed by a 24-hour time; with yyy, a four-digit
            // year still prints in full.
            castHolder.BottomText.Text = GeneralTexts.TextBy + log.User + " - " +
                                         log.Created.ToString("dd-MM-yyy - HH:mm");


            // A SchemeResponseHeaderId of 0 makes the row unclickable and stores -1 in the Tag,
            // which ItemView_Click ignores.
            castHolder.CanClick = log.SchemeResponseHeaderId != 0;
            castHolder.ItemView.Tag = log.SchemeResponseHeaderId != 0 ? position : -1;

                // A blank HexColor clears the strip to transparent. This has to be set explicitly
                // because a recycled holder keeps the previous row's background.
                if (string.IsNullOrWhiteSpace(log.HexColor)) {
                    castHolder.StatusColorView.Background = new ColorDrawable(Color.Transparent);
                    return;
                }
                castHolder.StatusColorView.Background = new ColorDrawable(Color.ParseColor(log.HexColor)); 
            
        }

        public static SpannableString AttributedStringForLogWithStatus(
            string normalText,
            string coloredText,
            Color textColor) {
            // For a normalText of 8 characters and a coloredText of 4, black covers 0 to 8 and
            // textColor covers 8 to 12. ExclusiveExclusive keeps text inserted at either edge
            // outside the span.
            SpannableString str = new SpannableString(normalText + coloredText);
            str.SetSpan(new ForegroundColorSpan(Color.Black), 0, normalText.Length,
                SpanTypes.ExclusiveExclusive);
            str.SetSpan(new ForegroundColorSpan(textColor), normalText.Length,
                normalText.Length + coloredText.Length,
                SpanTypes.ExclusiveExclusive);
            return str;
        }

        public override ViewHolder OnCreateViewHolder(
            ViewGroup parent,
            int viewType) {
            View v = _inflater.Inflate(Resource.Layout.element_login_equipmentadmin_with_status, parent, false);

            var viewHolder = new EquipmentAdministrationViewingHistoryViewHolder(v);
            viewHolder.ItemView.Click += this.ItemView_Click;

            return viewHolder;
        }

        private void ItemView_Click(object sender, EventArgs e) {
            int position = (int)((View)sender).Tag;
            // Negative Tags come from rows bound as not clickable.
            if (position >= 0) {
                this.OnItemClick?.Invoke(sender, position);
            }
        }
    }
}
