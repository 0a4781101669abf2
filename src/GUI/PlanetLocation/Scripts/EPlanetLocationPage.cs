/*
 * Planet location pages, including a demo page; None is last, so Main is default.
 */
namespace Assets.Nimbatus.GUI.PlanetLocation.Scripts
{
    public enum EPlanetLocationPage
    {
        Main,
        DroneSelection,
        DemoMain,
        None
    }
}
