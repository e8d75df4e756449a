/*
 * Plain data record for a named section that belongs to a scheme by SchemeId and sorts by OrderBy.
 */
namespace AppLibrary
{
    public class SchemeQuestionSection
    {
        public int Id { get; set; }
        public int SchemeId { get; set; }
        public string Name { get; set; }
        public int OrderBy { get; set; }
    }
}
