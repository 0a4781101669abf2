/*
 * Game running modes; Normal is value 0 and so the default, followed by ten specialised modes.
 */
namespace Assets.Nimbatus.Scripts.Persistence
{
    public enum ERunningMode
    {
        Normal,
        TestFlight,
        DroneCustomization,
        Menu,
        MeteorSimulation,
        ResearchCenter,
        MissionControl,
        DroneRace,
        CommCentral,
        AmbushEvent,
        BossFight
    }
}
