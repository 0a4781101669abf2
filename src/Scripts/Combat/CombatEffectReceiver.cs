/*
 * Tracks timed combat effects on an object by reference count. Every ApplyEffect raises the
 * effect's count, can swap in a visual, and starts a RemoveEffect coroutine that lowers the count
 * after the duration. When the count reaches zero the effect and its visual are dropped. IsActive
 * reports whether the count is above zero, so overlapping applications keep an effect alive until
 * the last one expires.
 */
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ImpactModules;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Combat
{
    public class CombatEffectReceiver : MonoBehaviour
    {
        /// <summary>
        /// Counts per effect, stored as floats; an entry exists only while its count is positive.
        /// </summary>
        public Dictionary<ECombatEffect, float> ActiveCombatEffects;
        /// <summary>
        /// Holds a key for every effect in ActiveCombatEffects, with null when no visual was given.
        /// </summary>
        public Dictionary<ECombatEffect, GameObject> CombatEffectGameObjects;

        public bool IsActivated = true;
        internal GameObject EffectObject;
        internal Color ColorModifier;

        public void Awake()
        {
            this.ActiveCombatEffects = new Dictionary<ECombatEffect, float>();
            this.CombatEffectGameObjects = new Dictionary<ECombatEffect, GameObject>();
        }

        public void ApplyEffect(ImpactModule module)
        {
            ApplyEffect(module.Effect, module.ColorModifier, module.EffectDuration, module.EffectGameObject);
        }

        public void ApplyEffect(ECombatEffect effect, Color colorModifier, float duration, GameObject effectObject = null)
        {
            if (effect == ECombatEffect.None)
            {
                return;
            }

            // A deactivated receiver ignores effects entirely, so neither a count nor a removal
            // coroutine is created.
            if (!this.IsActivated)
            {
                return;
            }

            lock (this.ActiveCombatEffects)
            {
                if (this.ActiveCombatEffects.ContainsKey(effect))
                {
                    // Reapplying adds one more pending expiry: poison for 3 s at t=0 and again at
                    // t=1 gives count 2, which drops to 1 at t=3 and to 0 at t=4.
                    this.ActiveCombatEffects[effect]++;
                    if (effectObject != null)
                    {
                        // A new visual replaces the old one rather than stacking, so each effect
                        // shows only one visual.
                        if (CombatEffectGameObjects[effect] != null)
                        {
                            Destroy(CombatEffectGameObjects[effect].gameObject);
                        }
                        // Places the visual 10 units toward negative z from the object and parents
                        // it so it follows the object.
                        CombatEffectGameObjects[effect] = Instantiate(effectObject, this.transform.position + new Vector3(0, 0, -10), this.transform.rotation);
                        CombatEffectGameObjects[effect].transform.parent = this.gameObject.transform;
                    }
                }
                else
                {
                    this.ActiveCombatEffects.Add(effect, 1);
                    if (effectObject != null)
                    {
                        CombatEffectGameObjects.Add(effect, Instantiate(effectObject, this.transform.position + new Vector3(0, 0, -10), this.transform.rotation));
                        CombatEffectGameObjects[effect].transform.parent = this.gameObject.transform;
                    }
                    else
                    {
                        CombatEffectGameObjects.Add(effect, null);
                    }
                }
            }
            // Each application gets its own timer, started even when the effect was already
            // running.
            StartCoroutine(RemoveEffect(effect, duration));
        }

        public IEnumerator RemoveEffect(ECombatEffect effect, float duration)
        {
            yield return new WaitForSeconds(duration);
            lock (this.ActiveCombatEffects)
            {
                if (this.ActiveCombatEffects.ContainsKey(effect))
                {
                    this.ActiveCombatEffects[effect]--;
                }

                if (this.ActiveCombatEffects[effect] <= 0)
                {
                    this.ActiveCombatEffects.Remove(effect);
                    if (CombatEffectGameObjects[effect] != null)
                    {
                        Destroy(CombatEffectGameObjects[effect].gameObject);
                    }
                    CombatEffectGameObjects.Remove(effect);
                }
            }
        }

        public bool IsActive(ECombatEffect effect)
        {
            if (this.ActiveCombatEffects == null)
            {
                return false;
            }
            lock (this.ActiveCombatEffects)
            {
                if (this.ActiveCombatEffects.ContainsKey(effect))
                {
                    return this.ActiveCombatEffects[effect] > 0;
                }
            }
            return false;
        }
    }
}
