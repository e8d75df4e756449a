/*
 * Template project summary holding a numeric id, a name and breadcrumb text.
 */
namespace AppLibrary.Model
{
    public struct TemplateProject
    {
        public int Id;
        public string Name;
        public string Breadcrumbs;
    }
}
