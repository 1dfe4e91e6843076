/*
 * Sort keys for league matches; only ClosingDateDesc names a descending direction.
 */
namespace Galnoro.Mobile.Core.Models
{
    public enum OrderByLeagueMatch
    {
        Group = 0,
        Date = 1,
        ClosingDateDesc = 2
    }
}
