/*
 * World event kinds: meteor shower, acid rain, snow and harvester attack.
 */
namespace Assets.Nimbatus.Scripts.World.Events
{
    public enum WorldEventType
    {
        MeteorShower,
        AcidRain,
        Snow,
        HarvesterAttack
    }
}
