/*
 * A terrain-placed object with a rigidbody that can test whether solid terrain holds it and can be
 * released to fall.
 */
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.World.Terrain;
using Assets.Nimbatus.Scripts.World.Terrain.TerrainData;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects
{
    [RequireComponent(typeof(Rigidbody))]
    public class PhysicWorldTerrainObject : WorldTerrainObject
    {
        private Rigidbody _rigidbody;

        public void DetachFromTerrain()
        {
            // Turns on physics and removes the object 60 s after release.
            _rigidbody = GetComponent<Rigidbody>();
            _rigidbody.isKinematic = false;
            _rigidbody.WakeUp();
            Destroy(gameObject, 60);
        }

        public bool IsAttachedToTerrain()
        {
            var under = RuntimeGlobals.WorldController.ForeGroundTerrain.GetData(transform.position -
                                                    new Vector3(0, 1, 0));
            var center = RuntimeGlobals.WorldController.ForeGroundTerrain.GetData(transform.position);

            // Attached if the terrain at the center or one unit below has volume 0.5 or more;
            // missing data at either point counts as detached.
            if (under != null && center != null)
            {
                return under.Value.Volume >= .5f || center.Value.Volume >= .5f;
            }

            return false;
        }
    }
}
