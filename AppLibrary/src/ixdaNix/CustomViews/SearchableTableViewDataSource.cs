using System;
using System.Linq;

namespace ixdaNix.CustomViews
{
    /// <summary>
    /// Options of a searchable multi-choice list and the ones chosen when it opens.
    /// </summary>
    public class SearchableTableViewDataSource
    {
        public string[] Items { get; private set; }

        public string[] SelectedItems { get; private set; }

        public SearchableTableViewDataSource(string[] items, string[] selectedItems)
        {
            Items = items ?? new string[0];
            SelectedItems = selectedItems ?? new string[0];
        }

        /// <summary>
        /// Indexes into Items of the options containing the text, ignoring case; all for a blank
        /// text.
        /// </summary>
        public int[] Search(string text)
        {
            return Enumerable.Range(0, Items.Length)
                .Where(i => string.IsNullOrWhiteSpace(text) || Items[i].IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                .ToArray();
        }
    }
}
