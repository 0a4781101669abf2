/*
 * Pages of the boss location screen; None is last, so Main is the default.
 */
namespace Assets.Nimbatus.GUI.BossLocation.Scripts
{
    public enum EBossLocationPage
    {
        Main,
        DroneSelection,
        None
    }
}
