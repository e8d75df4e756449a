/*
 * Menu item model modes: Normal as the default, then Readout and Global.
 */
namespace AppLibrary.NewDesign
{
    public enum MenuItemModelMode
    {
        Normal,
        Readout,
        Global
    }
}
