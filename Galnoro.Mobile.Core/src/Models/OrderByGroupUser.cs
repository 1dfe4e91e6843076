/*
 * Sort keys for group members; the default zero sorts by points.
 */
namespace Galnoro.Mobile.Core.Models
{
    public enum OrderByGroupUser
    {
        Points = 0,
        Name = 1
    }
}
