/*
 * Carries one settable EquipmentFieldList selection and nothing else.
 */
using AppLibrary.Model;

namespace AppLibrary
{
    public class CreateEquipmentViewModel
    {
        public EquipmentFieldList SelectedEquipmentFieldList { get; set; }
    }
}
