using System;

namespace AppLibrary.Model
{
    /// <summary>
    /// One media item of a documentation (table reportInput). Type is "image", "sound" or "text".
    /// </summary>
    public abstract class DocumentationBase
    {
        public int Id { get; set; }
        public int DocumentationHeaderId { get; set; }
        public string Type { get; set; }
        public string Extension { get; set; }
        public DateTime Datetime { get; set; }
    }
}
