/*
 * Pairs a project id with an entreprise id, with no behavior.
 */
namespace AppLibrary
{
    public class EntrepriseProjectException
    {
        public int ProjectId { get; set; }
        public int EntrepriseId { get; set; }

    }
}
