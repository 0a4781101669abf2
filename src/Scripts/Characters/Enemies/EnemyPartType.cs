/*
 * Kinds of enemy part: body, head, tail and wing; Body is the default.
 */
namespace Assets.Nimbatus.Scripts.Characters.Enemies
{
    public enum EnemyPartType 
    {
        Body,
        Head,
        Tail,
        Wing
    }
}
