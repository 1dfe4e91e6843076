/*
 * Lists membership states with an Int16 backing type, so each value fits a 16-bit field.
 */
using System;

namespace Galnoro.Mobile.Core.Models
{
    public enum UserGroupStatus : Int16
    {
        Invited = 1,
        Active = 2,
        Rejected = 3
    }
}
