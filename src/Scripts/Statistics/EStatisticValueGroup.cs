/*
 * Groups for statistics: player, enemy, global and highscores; Player is default.
 */
namespace Assets.Nimbatus.Scripts.Statistics
{
    public enum EStatisticValueGroup
    {
        Player,
        Enemy,
        Global,
        Highscores
    }
}
