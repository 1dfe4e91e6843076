/*
 * Player sort keys, running from Name at zero to MinutesPlayed at five.
 */
namespace Galnoro.Mobile.Core.Models
{
    public enum OrderByPlayers
    {
        Name = 0,
        Goals = 1,
        Assists = 2,
        RedCards = 3,
        YellowCards = 4,
        MinutesPlayed = 5
    }
}
