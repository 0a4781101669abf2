/*
 * Named gameplay features such as item drops, gravity direction, camera control and pickups.
 * Values follow the implicit sequence 0 to 24, so inserting a member shifts the number of every
 * later one.
 */
namespace Assets.Nimbatus.Scripts.Persistence
{
    public enum ERunningModeSpecific
    {
        ItemDrops,
        ControlDrone,
        ScrollCamera,
        GainExperience,
        GenerateLocations,
        GenerateTerrain,
        SpawnEnemies,
        RandomWorldEvents,
        LastingMeteorShowerEvent,
        NoDroneRotation,
        AutomaticRestart,
        RefillEnergyOnClick,
        DropTransmitter,
        RemoveDronePartIcons,
        PlanetaryMissions,
        PlanetaryGravity,
        DownwardsGravity,
        FreeDroneBrainRotation,
        RotateCameraToPlayer,
        EnergyPickup,
        FuelPickup,
        RacePickups,
        ColoredBackground,
        EventMissions,
        ZoomCamera,
    }
}
