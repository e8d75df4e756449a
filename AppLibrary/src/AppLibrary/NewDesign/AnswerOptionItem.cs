/*
 * Answer option pairing a numeric id with its display text.
 */
namespace AppLibrary.NewDesign
{
    public struct AnswerOptionItem
    {
        public int Id;
        public string Text;
    }
}
