/*
 * World event that drops meteors for Duration seconds, one every SpawnTime seconds, then removes
 * itself. Duration 10 with SpawnTime 0.3 gives roughly 34 meteors.
 */
using System.Collections;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.World.Events
{
    public class MeteorShowerEvent : WorldEvent
    {
        public GameObject MeteorPrefab;
        public float SpawnTime = 0.3f;
        
        protected override void RunEvent()
        {
            StartCoroutine(SpawnMeteors());
        }

        public IEnumerator SpawnMeteors()
        {
            var startTime = Time.time;
            while (Time.time < startTime + Duration)
            {
                Vector3 pos;
                if (RunningModeSpecifics.Has(ERunningModeSpecific.PlanetaryGravity))
                {
                    // With planetary gravity, meteors start 700 units from the origin in the
                    // player's direction; otherwise 1000 units up. Integer Random.Range excludes
                    // its maximum, so the offset is -100 to 99.
                    pos = RuntimeGlobals.NimbatusPlayer.transform.position.normalized * 700f + Vector3.right*Random.Range(-100, 100);
                }
                else
                {
                    pos = Vector3.up * 1000f + Vector3.right*Random.Range(-100, 100);
                }

                GameObject meteor = Instantiate(MeteorPrefab, pos, Quaternion.identity);
                // The prefab needs a Rigidbody. The sideways kick is -15 to 14, applied as a
                // direct velocity change.
                meteor.GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-15, 15), 0, 0), ForceMode.VelocityChange);
                yield return new WaitForSeconds(SpawnTime);
            }
            WorldEventManager.RemoveEvent(this);
            Destroy(gameObject);
        }
    }
}
