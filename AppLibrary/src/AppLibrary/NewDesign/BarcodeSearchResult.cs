/*
 * Pairs a barcode lookup's found flag with the matched equipment.
 */
namespace AppLibrary.NewDesign
{
    public struct BarcodeSearchResult
    {
        public bool WasFound { get; set; }
        public Model.Equipment Equipment { get; set; }
    }
}
