/*
 * Equipment category holding a map from an int key to a (schemeId, schemeName) pair, plus a
 * modification time and an optional deletion time.
 */
using System;
using System.Collections.Generic;

namespace AppLibrary.Model
{
    public class OLDEquipmentCategory
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public Dictionary<int, (int schemeId, string schemeName)> StatusSchemes { get; set; }
        public DateTime LastModified { get; set; }
        public DateTime? Deleted { get; set; }
    }
}
