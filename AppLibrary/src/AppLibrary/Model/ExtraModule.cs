namespace AppLibrary.Model
{
    /// <summary>
    /// Extra module enabled for the company (table ExtraModule, keyed by TypeId).
    /// </summary>
    public class ExtraModule
    {
        public int TypeId { get; set; }
        public string Headline { get; set; }
    }
}
