/*
 * Main menu pages, including demo ones, with None last so that Main is the default value.
 */
namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    public enum EMainMenuPage
    {
        Main,
        SpaceShip,
        Options,
        Credits,
        PlayerSelection,
        LoadGame,
        DroneSelection,
        DemoMain,
        DemoMissionSelection,
        AboutNimbatus,

        None
    }
}
