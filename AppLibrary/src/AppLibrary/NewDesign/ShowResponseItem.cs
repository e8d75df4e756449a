/*
 * Response entry holding its ResponseItemType, id, title, subtitle and date.
 */
using System;

namespace AppLibrary.NewDesign
{
    public struct ShowResponseItem
    {
        public ResponseItemType Type;
        public int Id;
        public string Title;
        public string Subtitle;
        public DateTime Date;
    }
}
