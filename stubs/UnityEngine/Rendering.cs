// Stand-in for the Unity engine's rendering types. Nothing is drawn: they keep the values that
// are set, so the game can read them back. Written for this project.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }
}
