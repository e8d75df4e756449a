using System;

namespace AppLibrary.Model
{
    /// <summary>
    /// File in the project's document library (table doc). Path is the download address; Type is
    /// read from Extension.
    /// </summary>
    public class Document
    {
        public int Id { get; set; }
        public Guid UId { get; set; }
        public string Name { get; set; }
        public string Extension { get; set; }
        public DateTime Datetime { get; set; }
        public string Path { get; set; }

        public DocumentType Type
        {
            get
            {
                switch ((Extension ?? "").ToLowerInvariant())
                {
                    case ".pdf":
                        return DocumentType.Pdf;
                    case ".xls":
                    case ".xlsx":
                        return DocumentType.Excel;
                    case ".doc":
                    case ".docx":
                        return DocumentType.Word;
                    default:
                        return DocumentType.Document;
                }
            }
        }
    }
}
