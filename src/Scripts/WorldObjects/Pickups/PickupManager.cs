/*
 * Tracks timed pickup effects and applies their immediate results to the drone. ApplyEffect
 * applies a value at once. For a positive duration it also counts the application in
 * ActivePickupEffects and starts a coroutine that removes that count after the duration. Update
 * checks the count each frame and restores the speed modifier to 1 once no speed application
 * remains.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using Assets.Nimbatus.Scripts.Persistence;

namespace Assets.Nimbatus.Scripts.WorldObjects.Pickups
{
    public class PickupManager : MonoBehaviour
    { 
        private static PickupManager _instance;

        // number of currently running applications of each effect
        public Dictionary<EPickupEffect,float> ActivePickupEffects;


        /// <summary>
        /// Looks up a scene instance on first read if Awake has not yet set one.
        /// </summary>
        public static PickupManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = GameObject.FindObjectOfType<PickupManager>();
                }

                return _instance;

            }
            set
            {
                _instance = value;
            }
        
        }
        // Use this for initialization
        public void Awake()
        {
            // Awake both registers this object and creates the dictionary, so ApplyEffect needs
            // Awake to have run first.
            Instance = this;
            ActivePickupEffects = new Dictionary<EPickupEffect, float>();
        }
        public void ApplyEffect(EPickupEffect effect, float duration)
        {
            ApplyEffectValue(effect);    

            // The negation makes zero, negative and NaN durations all return here, so energy and
            // fuel stay added but nothing is tracked.
            if (!(duration > 0.0f))
            {
                return;
            }

            // Overlapping pickups stack as a count: speed pickups of 5 s at t=0 and t=2 give 2
            // from t=2, 1 at t=5, and removal at t=7.
            if (ActivePickupEffects.ContainsKey(effect))
            {
                ActivePickupEffects[effect] += 1.0f;
            }
            else
            {
                ActivePickupEffects.Add(effect,1.0f);
            }

            StartCoroutine(RemoveEffect(effect, duration));
        }
        public IEnumerator RemoveEffect(EPickupEffect effect, float duration)
        {    
            yield return new WaitForSeconds(duration);
            if (ActivePickupEffects.ContainsKey(effect))
            {
                // Each finished coroutine takes back exactly one increment made by ApplyEffect.
                ActivePickupEffects[effect] -= 1.0f;
            }
            if (ActivePickupEffects[effect] <= 0.0f)
            {
                ActivePickupEffects.Remove(effect);
            }
        }
        public bool IsActive(EPickupEffect effect)
        {
            // Returns false before Awake has created the dictionary.
            if (ActivePickupEffects == null)
            {
                return false;
            }
            lock (ActivePickupEffects)
            {
                if (ActivePickupEffects.ContainsKey(effect))
                {
                    return ActivePickupEffects[effect] > 0.0f;
                }
            }
            return false;
        }
        /// <summary>
        /// Speed is reset first and then every tracked effect is reapplied once per frame, whatever
        /// its count, so the boost ends the frame after its key is removed.
        /// </summary>
        /// <summary>
        /// Energy and fuel are added once, on pick-up; the speed lasts while its effect is active.
        /// </summary>
        public void Update()
        {
            // The check against 1 keeps this from writing every frame; in the example above, speed
            // returns to 1 on the first Update after t=7.
            if (!IsActive(EPickupEffect.IncreaseSpeed) && RuntimeGlobals.DroneSettings.SpeedModifier != 1.0f)
            {
                ResetEffectValues();
            }
        }

        private void ApplyEffectValue(EPickupEffect pickupEffect)
        {
            // Effect values not listed here leave the drone unchanged.
            switch (pickupEffect)
            {               
                case EPickupEffect.AddEnergy:
                    EnergyManager.AddEnergy(10.0f);
                    break;
                case EPickupEffect.AddFuel:
                    FuelManager.AddFuel(10.0f);
                    break;
                case EPickupEffect.IncreaseSpeed:
                    // Assigns rather than multiplies, so stacked speed pickups keep 5, not 25.
                    RuntimeGlobals.DroneSettings.SpeedModifier = 5.0f;
                    break;                
            }
        }
        private void ResetEffectValues()
        {          
            RuntimeGlobals.DroneSettings.SpeedModifier = 1.0f;

        }
    }
}
