/*
 * Equipment remark on a task response; its Created value is kept as a string.
 */
namespace AppLibrary {
    public struct TaskEquipmentResponseRemark
    {
        public int EquipmentId;
        public string EquipmentName;
        public string Created;
        public string User;
        public string Remark;
    }
}
