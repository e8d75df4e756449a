/*
 * Separates equipment files into documents (zero) and receipts (one), as IThumbnailProvider uses
 * them.
 */
namespace AppLibrary.Model
{
    public enum EquipmentDocumentType
    {
        Document,
        Receipt
    }
}
