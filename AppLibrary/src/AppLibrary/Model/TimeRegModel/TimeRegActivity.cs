/*
 * Time registration activity with a number and a name.
 */
namespace AppLibrary.Model.TimeRegModel
{
    public class TimeRegActivity
    {
        public int Id { get; set; }
        public string Number { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Joins number and name with one space, e.g. "12 Painting". A null part becomes empty,
        /// leaving a leading or trailing space.
        /// </summary>
        public string ActivityString { get { return string.Format("{0} {1}", Number, Name); } }
    }
}
