using System;

namespace Assets.Nimbatus.Scripts.Persistence
{
    /// <summary>
    /// One save game: the player's name, its folder and when it was last saved.
    /// </summary>
    public class SaveGameInformation
    {
        public string Name;
        public string Path;
        public DateTime LastSaved;

        public override string ToString()
        {
            return Name + " (" + LastSaved.ToString("yyyy-MM-dd HH:mm") + ")";
        }
    }
}
