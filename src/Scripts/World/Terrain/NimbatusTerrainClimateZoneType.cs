/*
 * Climate zone values spaced in steps of 100, from Rock at 100 to Background at 700, with None as
 * 0 and the default.
 */
namespace Assets.Nimbatus.Scripts.World.Terrain
{
    /// <summary>
    /// Defines the climate zones
    /// </summary>
    public enum NimbatusTerrainClimateZoneType
    {
        None = 0,
        Rock = 100,
        Snow = 200,
        Desert = 300,
        Grass = 400,
        Lava = 500,
        Forest = 600,
        Background = 700
    }
}
