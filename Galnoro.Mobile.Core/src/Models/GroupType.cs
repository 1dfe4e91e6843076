/*
 * Lists group kinds; values start at 1, so a default zero matches no member.
 */
namespace Galnoro.Mobile.Core.Models
{
    public enum GroupType
    {
        League = 1,
        Match = 2,
        Rounds = 3
    }
}
