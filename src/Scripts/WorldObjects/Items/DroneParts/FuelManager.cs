/*
 * Pools the fuel of all registered tanks into one current total and one maximum, in the same way
 * as the energy pool. Tanks add their amounts once on registering. On removal they take back their
 * capacity share of what is left. Use and refill are clamped to zero and the maximum, and Reset
 * empties everything when a drone manager wakes.
 */
using System.Collections.Generic;
using System;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.FuelTanks;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts
{
    public static class FuelManager
    {
        #region Constructors
        static FuelManager()
        {
            // Created before Reset, which clears it.
            FuelTanks = new List<FuelTank>();
            Reset();
        }
        #endregion Constructors
        #region Fields
        private static readonly List<FuelTank> FuelTanks;

        private static float _totalFuel;
        private static float _maxFuel;
        #endregion Fields

        #region Static methods
        public static void Reset()
        {
            _totalFuel = 0f;
            _maxFuel = 0f;

            FuelTanks.Clear();
        }
        public static float GetMaxCapacity()
        {
            return _maxFuel;
        }

        public static float GetCurrentCapacity()
        {
            return _totalFuel;
        }

        public static void RegisterFuelTank(FuelTank tank)
        {
            // The Contains check keeps a tank from being counted twice.
            if (!FuelTanks.Contains(tank))
            {
                FuelTanks.Add(tank);

                _totalFuel += tank.CurrentFuelAmount;
                _maxFuel += tank.MaxFuelAmount;
            }
        }

        public static void UnregisterFuelTank(FuelTank tank, bool destroyed = true)
        {
            if (FuelTanks.Contains(tank))
            {
                FuelTanks.Remove(tank);

                // A tank takes its share of the fuel that is left, by its capacity.
                _totalFuel -= Mathf.Min(tank.CurrentFuelAmount, _maxFuel > 0f ? _totalFuel * tank.MaxFuelAmount / _maxFuel : 0f);

                // For example, with 60/120, a full tank of 40 has a share of 20 and removes 20.
                // That gives 40/80 when destroyed, or 40/120 when destroyed is false.
                if (destroyed)
                {
                    _maxFuel -= tank.MaxFuelAmount;
                }
            }
        }

        public static bool HasFuel(float amount)
        {
            // Inclusive comparison: an amount equal to the total is allowed.
            if (_totalFuel >= amount)
            {
                return true;
            }
            return false;
        }

        public static void UseFuel(float amount)
        {
            // Never below zero: using 50 of 30 leaves 0.
            _totalFuel = Mathf.Max(_totalFuel - amount, 0f);
        }

        public static void AddFuel(float amount)
        {
            // Capped at the maximum, so with no tanks registered the total stays 0.
            _totalFuel = Math.Min(_totalFuel + amount, _maxFuel);
        }
        #endregion Static methods
    }
}
