/*
 * Holds the world iteration coordinates and stores them, together with WorldController's static
 * seed and difficulty, as four Int32 values. Load reads them back in the same order and then marks
 * the level as loaded.
 */
using System.IO;
using Assets.Nimbatus.Scripts.World;

namespace Assets.Nimbatus.Scripts.Persistence
{
    public class LevelInformation
    {
        public LevelInformation()
        {
            HasBeenLoaded = false;
            WorldIterationX = 0;
            WorldIterationY = 0;
        }

        public bool HasBeenLoaded { get; set; }

        public int WorldIterationX { get; set; }
        public int WorldIterationY { get; set; }

        /// <summary>
        /// The write order must match Load exactly; any new field has to be added to both in the
        /// same position.
        /// </summary>
        public void Save(BinaryWriter writer)
        {
            writer.Write(WorldIterationX);
            writer.Write(WorldIterationY);
            writer.Write(WorldController.Seed);
            writer.Write((int)WorldController.DifficultyLevel);
        }

        public void Load(BinaryReader reader)
        {
            WorldIterationX = reader.ReadInt32();
            WorldIterationY = reader.ReadInt32();
            WorldController.Seed = reader.ReadInt32();
            WorldController.DifficultyLevel = (DifficultyLevel) reader.ReadInt32();

            HasBeenLoaded = true;
        }
    }
}
