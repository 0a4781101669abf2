/*
 * Pools the energy of all registered batteries into one current total and one maximum, which drone
 * parts draw from and refill. Each battery adds its amounts once when registered. When removed, it
 * takes back its capacity share of what is left. Usage is clamped to zero and refills are clamped
 * to the maximum. Reset, called when a drone manager wakes, empties the pool and the battery list.
 */
using System.Collections.Generic;
using System;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Batteries;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts
{
    public static class EnergyManager
    {
        #region Constructors
        static EnergyManager()
        {
            // The list must exist before Reset, since Reset clears it.
            Batteries = new List<Battery>();
            Reset();
        }
        #endregion Constructors
        #region Fields
        private static readonly List<Battery> Batteries;

        private static float _totalEnergy;
        private static float _maxEnergy;
        #endregion Fields

        #region Static methods
        public static void Reset()
        {
            _totalEnergy = 0f;
            _maxEnergy = 0f;

            Batteries.Clear();
        }
        public static float GetMaxCapacity()
        {
            return _maxEnergy;
        }

        public static float GetCurrentCapacity()
        {
            return _totalEnergy;
        }

        public static void RegisterBattery(Battery battery)
        {
            // The Contains check keeps a battery registered twice from being counted twice.
            if (!Batteries.Contains(battery))
            {
                Batteries.Add(battery);

                _totalEnergy += battery.CurrentEnergyAmount;
                _maxEnergy += battery.MaxEnergyAmount;
            }
        }

        /// <summary>
        /// The pool's energy is spread over the batteries by their capacity, so a battery takes
        /// its share of what is left: 100/200 minus a battery of 50 gives 75/150. With destroyed
        /// false only that energy leaves the pool: 75/200.
        /// </summary>
        public static void UnregisterBattery(Battery battery, bool destroyed = true)
        {
            if (Batteries.Contains(battery))
            {
                Batteries.Remove(battery);

                // The Min limits the loss to what the battery itself holds. With 100/200, a
                // battery of 50 holding 10 removes 10, not its share of 25. With a maximum of 0,
                // nothing is removed.
                _totalEnergy -= Mathf.Min(battery.CurrentEnergyAmount, _maxEnergy > 0f ? _totalEnergy * battery.MaxEnergyAmount / _maxEnergy : 0f);

                if (destroyed)
                {
                    _maxEnergy -= battery.MaxEnergyAmount;
                }
            }
        }

        public static bool HasEnergy(float amount)
        {
            // Inclusive: with exactly 5 left, HasEnergy(5) is true.
            if (_totalEnergy >= amount)
            {
                return true;
            }
            return false;
        }

        public static void UseEnergy(float amount)
        {
            // Drawing 50 from 30 leaves 0, not -20.
            _totalEnergy = Mathf.Max(_totalEnergy - amount, 0f);
        }

        public static void AddEnergy(float amount)
        {
            // Capped at the pool maximum. With no batteries the maximum is 0, so nothing can be
            // stored.
            _totalEnergy = Math.Min(_totalEnergy + amount, _maxEnergy);
        }
        #endregion Static methods
    }
}
