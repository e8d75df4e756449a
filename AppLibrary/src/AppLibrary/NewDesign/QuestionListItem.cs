namespace AppLibrary.NewDesign
{
    /// <summary>
    /// Row of the question list: a question or a scheme section.
    /// </summary>
    public interface QuestionListItem
    {
    }
}
