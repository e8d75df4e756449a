/*
 * Source of equipment document and receipt arrays and their thumbnails. GetThumbnail and IsVideo
 * take an index together with an EquipmentDocumentType, and the filename flags are asked
 * separately for documents and for receipts.
 */
using System.Threading.Tasks;
using AppLibrary.Model;

namespace AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration
{
    public interface IThumbnailProvider
    {
        bool ShouldShowDocumentFilenames();
        bool ShouldShowReceiptFilenames();
        EquipmentDocument[] GetDocuments();
        EquipmentDocument[] GetReceipts();
        Task<byte[]> GetThumbnail(int index, EquipmentDocumentType type);
        bool IsVideo(int index, EquipmentDocumentType type);
    }
}
