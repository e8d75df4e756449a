/*
 * Record linking a task, a piece of equipment and a scheme response header, with creation details,
 * color, note, and upload and done flags.
 */
using System;

namespace AppLibrary
{
    public class TaskEquipmentResponse
    {
        public int TaskId { get; set; }
        public int EquipmentId { get; set; }
        public int SchemeResponseHeaderId { get; set; }
        public DateTime Created { get; set; }
        public string Color { get; set; }
        public bool IsUploaded { get; set; }
        public string Note { get; set; }
        public string CreatedBy { get; set; }
        public bool Done { get; set; }
    }
}
