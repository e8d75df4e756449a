using System;
using System.Collections.Generic;
using System.Linq;

namespace AppLibrary.Model
{
    /// <summary>
    /// App function of the project menu (table ProjectMenu). Type is MasterTypeId read as
    /// MenuItemType; FilteredEntreprises is the comma list FilteredEntrepriseIds as ids, empty when
    /// blank. MandatoryDrawingMarking comes from the project link and is only read per project.
    /// </summary>
    public class MenuItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int MasterTypeId { get; set; }
        public int OrderBy { get; set; }
        public int IconId { get; set; }
        public bool Active { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowSeeOwn { get; set; }
        public bool AllowSeeAll { get; set; }
        public bool AllowMapMarking { get; set; }
        public bool AllowBarcodeAsLocation { get; set; }
        public bool AllowAnswerAllWithDefaultValue { get; set; }
        public bool MandatoryPlacementText { get; set; }
        public bool MandatoryDrawingMarking { get; set; }
        public bool IsForInspection { get; set; }
        public bool ShowLocation { get; set; }
        public string TerminologyLocationText { get; set; }
        public int DefaultAddToDeadline { get; set; }
        public string FilteredEntrepriseIds { get; set; }
        public ColoringMode ColoringMode { get; set; }
        public AssigneeSettingFlag AssigneeSetting { get; set; }
        public ModuleTypeEnum ModuleType { get; set; }
        public Dictionary<string, string> Properties { get; set; }
        public List<TaskTextField> TaskTextFields { get; set; }

        public MenuItemType Type => (MenuItemType)MasterTypeId;

        public int[] FilteredEntreprises => string.IsNullOrWhiteSpace(FilteredEntrepriseIds)
            ? new int[0]
            : FilteredEntrepriseIds.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
    }
}
