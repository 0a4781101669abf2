namespace Assets.Nimbatus.Scripts.World.Terrain
{
    /// <summary>
    /// Define the dirt types
    /// </summary>
    public enum NimbatusDirtType
    {
        /// <summary>
        /// Starts at 1000, above every climate zone value (0 to 700), so the two ranges never
        /// overlap.
        /// </summary>
        Snow = 1000
    }
}
