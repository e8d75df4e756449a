namespace AppLibrary.Model
{
    /// <summary>
    /// Field value of a scheme on a project, with its control amount counters.
    /// </summary>
    public class SchemesFieldValue
    {
        public int Id { get; set; }
        public int SchemeId { get; set; }
        public int ProjectId { get; set; }
        public string FieldName { get; set; }
        public string Value { get; set; }
        public int ControlAmountCurrent { get; set; }
        public int ControlAmountMax { get; set; }
        public MasterFieldType MasterType { get; set; }

        /// <summary>
        /// Stored and sent as its number; no value is named in the app.
        /// </summary>
        public enum MasterFieldType
        {
        }
    }
}
