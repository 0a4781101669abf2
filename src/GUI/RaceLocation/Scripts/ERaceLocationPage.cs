/*
 * Race location pages, including a demo page; None is last, so Main is default.
 */
namespace Assets.Nimbatus.GUI.RaceLocation.Scripts
{
    public enum ERaceLocationPage
    {
        Main,
        DroneSelection,
        DemoMain,
        None
    }
}
