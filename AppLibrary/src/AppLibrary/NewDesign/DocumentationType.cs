/*
 * Documentation kinds; QuestionNote is an alias of SchemeQuestion, whose value is 3.
 */
namespace AppLibrary.NewDesign
{
    public enum DocumentationType
    {
        Documentation,
        Scheme,
        Task,
        SchemeQuestion,
        QuestionNote = SchemeQuestion
    }
}
