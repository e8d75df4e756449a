/*
 * Extra details for one equipment item: manuals and receipts as name/Guid pairs, and its log
 * entries.
 */
using System;
using System.Collections.Generic;

namespace AppLibrary.Model
{
    public class EquipmentMetaData
    {
        public List<(string name, Guid guid)> Manuals { get; set; }
        public List<(string name, Guid guid)> Receipts { get; set; }
        public List<EquipmentLogEntry> LogEntries { get; set; }
    }
}
