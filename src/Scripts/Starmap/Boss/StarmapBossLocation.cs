namespace Assets.Nimbatus.Scripts.Starmap.Boss
{
    /// <summary>
    /// A star map location where a boss waits; its scene is the boss location.
    /// </summary>
    public class StarmapBossLocation : StarmapLocation
    {
    }
}
