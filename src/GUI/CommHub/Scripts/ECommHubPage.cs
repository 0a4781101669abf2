/*
 * Pages of the comm hub screen; None is last, so Main is the default.
 */
namespace Assets.Nimbatus.GUI.CommHub.Scripts
{
    public enum ECommHubPage
    {
        Main,
        None
    }
}
