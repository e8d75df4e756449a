/*
 * Responsible kinds; None is -1, so Profession takes zero.
 */
namespace AppLibrary.NewDesign
{
    public enum ResponsibleType
    {
        None = -1,
        Profession,
        UserGroup,
        User,
        Observer
    }
}
