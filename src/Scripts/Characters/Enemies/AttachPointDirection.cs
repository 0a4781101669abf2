/*
 * Four directions, Up, Down, Left and Right, for enemy attach points.
 */
namespace Assets.Nimbatus.Scripts.Characters.Enemies
{
    public enum AttachPointDirection
    {
        Up,
        Down,
        Left,
        Right
    }
}
