/*
 * Internal list of six icon identifiers, visible only within this assembly.
 */
namespace AppLibrary.Model
{
    internal enum IconNames
    {
        icon_checkmark,
        icon_checkmarkDoc,
        icon_star,
        icon_thumbs,
        icon_truck,
        icon_watch
    }
}
