/*
 * Tracked statistic values, each paired with a Description attribute that holds its display text.
 * Values run 0 to 8 in declaration order, so EnemiesKilled is the default and reordering changes
 * each member's number.
 */
namespace Assets.Nimbatus.Scripts.Statistics
{
    using System.ComponentModel;

    public enum EStatisticValue
    {
        [Description("Enemies killed")]
        EnemiesKilled,
        [Description("Projectiles fired")]
        ProjectilesFired,
        [Description("Time survived")]
        TimeSurvived,
        [Description("Damage done")]
        DamageDone,
        [Description("Damage taken")]
        DamageTaken,
        [Description("Bosses killed")]
        BossesKilled,
        [Description("Meteor Simulation Highscore")]
        MeteorSimulationHighscore,
        [Description("Combat Simulation Highscore")]
        CombatSimulationHighscore,
        [Description("Enemy Portals destroyed")]
        EnemyPortalsDestroyed
    }
}
