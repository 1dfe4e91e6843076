/*
 * Lists tournament kinds numbered 1 to 7; a default zero names no tournament.
 */
namespace Galnoro.Mobile.Core.Models
{
    public enum TournamentType
    {
        WorldCup = 1,
        AmericaCup = 2,
        Libertadores = 3,
        ChampionsLeague = 4,
        Eliminatorias = 5,
        AmericaCup2Groups = 6,
        Euro = 7
    }
}
