/*
 * Supplies the BadgeTagViewLayout that holds badges for an implementer.
 */
using ixdaNix.CustomViews;

namespace ixdaNix.Adapters.ViewHolders
{
    public interface IOnBadgeViewProvider
    {
        BadgeTagViewLayout GetBadgeContainer();
    }
}
