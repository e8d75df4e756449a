/*
 * Carries a file path with a validity flag; Bytes reads the whole file from disk again on every
 * access.
 */
namespace AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration
{
    public struct DocumentFileHandle
    {
        public bool IsValid;
        public string FilePath;
        public byte[] Bytes => System.IO.File.ReadAllBytes(FilePath);
    }
}
