/*
 * Combat effects, with None first so the default value means no effect.
 */
namespace Assets.Nimbatus.Scripts.Combat
{
    public enum ECombatEffect
    {
        None,
        Emp,
        Freeze,
        Pitch,
        Poison,
    }
}
