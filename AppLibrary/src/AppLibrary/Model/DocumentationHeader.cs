using System;

namespace AppLibrary.Model
{
    /// <summary>
    /// Documentation header as listed by the server; Documentation extends it with the local
    /// record.
    /// </summary>
    public class DocumentationHeader
    {
        public int Id { get; set; }
        public string UniqueId { get; set; }
        public string DocumentationName { get; set; }
        public DateTime Datetime { get; set; }
        public int EntrepriseId { get; set; }
    }
}
