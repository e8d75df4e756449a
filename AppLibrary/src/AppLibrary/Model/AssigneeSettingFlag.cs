/*
 * Combinable bit flags for users, entreprise and user group, valued 1, 2 and 4.
 */
using System;

namespace AppLibrary.Model
{
    [Flags]
    public enum AssigneeSettingFlag
    {
        UsersAllowed = 1 << 0,
        EntrepriseAllowed = 1 << 1,
        UserGroupAllowed = 1 << 2
    }
}
