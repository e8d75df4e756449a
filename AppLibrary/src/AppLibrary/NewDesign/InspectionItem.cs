/*
 * A value-type list row implementing IListItem that carries an inspection's id, title, details
 * text with a red flag, status colour, remark visibility, response state and highlighted fields.
 */
using System.Collections.Generic;
using AppLibrary.Model;


namespace AppLibrary.NewDesign
{
    public struct InspectionItem: IListItem
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Details { get; set; }
        public bool DetailsRed { get; set; }
        public string StatusColor { get; set; }
        public bool ShowRemark { get; set; }
        public bool? HasResponse { get; set; }
        public List<Equipment.HighlightDataItem> HighlightedFields { get; set; }
    }
}
