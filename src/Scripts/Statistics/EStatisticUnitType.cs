/*
 * Unit kinds for statistics, with None first as the zero default.
 */
namespace Assets.Nimbatus.Scripts.Statistics
{
    public enum EStatisticUnitType
    {
        None,
        Length,
        Angle,
        Time
    }
}
