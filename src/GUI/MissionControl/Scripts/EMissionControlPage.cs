/*
 * Mission control pages, from travel to game over; None is last, leaving Main as default.
 */
namespace Assets.Nimbatus.GUI.MissionControl.Scripts
{
    public enum EMissionControlPage
    {
        Main,
        Travel,
        TravelEvent,
        TravelEventOutcome,
        DroneSelection,
        GameOver,
        None
    }
}
