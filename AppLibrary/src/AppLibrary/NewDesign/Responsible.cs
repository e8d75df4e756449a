/*
 * Plain data holder: an id, a name, a ResponsibleType and a selection flag.
 */
namespace AppLibrary.NewDesign
{
    public class Responsible
    {
        public int Id;
        public string Name;
        public ResponsibleType Type;
        public bool Selected;
    }
}
