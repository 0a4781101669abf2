/*
 * Track part directions; None is last (value 4), so the default is North.
 */
namespace Assets.Nimbatus.Scripts.Starmap.Races.RacetrackGeneration
{
    public enum ETrackPartDirection
    {
        North,
        South,
        West,
        East,
        None
    }
}
