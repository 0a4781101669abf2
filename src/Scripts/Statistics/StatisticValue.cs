using System.IO;
using System.Linq;
using Assets.Nimbatus.Scripts.Common.Helpers;

namespace Assets.Nimbatus.Scripts.Statistics
{
    /// <summary>
    /// Represents a statistic value.
    /// </summary>
    public class StatisticValue
    {
        /// <summary>
        /// The current value
        /// </summary>
        private double _currentValue;

        /// <summary>
        /// The unit type
        /// </summary>
        public EStatisticUnitType UnitType;

        /// <summary>
        /// The group of the value, used for displaying
        /// </summary>
        public EStatisticValueGroup Group;

        /// <summary>
        /// Gets the value.
        /// </summary>
        public double GetValue()
        {
            return _currentValue;
        }

        /// <summary>
        /// Adds the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void Add(double value)
        {
            _currentValue += value;
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void Set(double value)
        {
            _currentValue = value;
        }

        /// <summary>
        /// Gets the unit string.
        /// </summary>
        public string GetUnitString()
        {
            // Each unit string carries its own leading space, so callers can append it directly to
            // the number.
            switch (UnitType)
            {
                case EStatisticUnitType.None:
                    return string.Empty;
                case EStatisticUnitType.Length:
                    return " m";
                case EStatisticUnitType.Angle:
                    return " °";
                case EStatisticUnitType.Time:
                    return " s";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Loads this object from the specified reader.
        /// </summary>
        public void Load(BinaryReader reader)
        {
            // The read order must match Save exactly: a double, then unit and group as Int32.
            _currentValue = reader.ReadDouble();
            UnitType = (EStatisticUnitType)reader.ReadInt32();
            Group = (EStatisticValueGroup)reader.ReadInt32();
        }

        /// <summary>
        /// Saves this object using the specified writer.
        /// </summary>
        public void Save(BinaryWriter writer)
        {
            writer.Write(_currentValue);
            writer.Write((int)UnitType);
            writer.Write((int)Group);
        }
    }
}
