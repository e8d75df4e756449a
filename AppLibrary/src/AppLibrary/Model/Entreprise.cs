namespace AppLibrary.Model
{
    /// <summary>
    /// Trade (entreprise) on a project; Me is set on the device when the user belongs to it.
    /// </summary>
    public class Entreprise
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int ProjectId { get; set; }
        public bool Me { get; set; }
    }
}
