/*
 * Four document kinds, Pdf, Excel, Word and Document, numbered zero to three.
 */
namespace AppLibrary.Model
{
    public enum DocumentType
    {
        Pdf,
        Excel,
        Word,
        Document
    }
}
