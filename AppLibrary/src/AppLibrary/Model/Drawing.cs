using System;
using System.Collections.Generic;

namespace AppLibrary.Model
{
    /// <summary>
    /// Drawing of a project (table drawing). Id is the server id as delivered; once saved locally
    /// it holds the row id and ServerId keeps the server id. Image holds the picture bytes.
    /// </summary>
    public class Drawing
    {
        public int Id { get; set; }
        public int ServerId { get; set; }
        public Guid UId { get; set; }
        public int RevId { get; set; }
        public int RevNr { get; set; }
        public int MasterProjectId { get; set; }
        public string Name { get; set; }
        public int OrderBy { get; set; }
        public bool HasImage { get; set; }
        public byte[] Image { get; set; }
        public int JpgWidth { get; set; }
        public int JpgHeight { get; set; }
        public bool IsOld { get; set; }
        public DateTime LastImageUsed { get; set; }
        public List<int> SubProjectIds { get; set; }

        public Drawing()
        {
            SubProjectIds = new List<int>();
        }
    }
}
