/*
 * Equipment status definition with display color, modification time, optional deletion time and a
 * flag that blocks loans.
 */
using System;

namespace AppLibrary.Model
{
    public class EquipmentStatus
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Color { get; set; }
        public DateTime LastModified { get; set; }
        public DateTime? Deleted { get; set; }
        public bool PreventLoan { get; set; }
    }
}
