/*
 * Registers the object with the world controller at Start, but only when a controller exists.
 */
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects
{
    public class GlobalNimbatusWorldObject : NimbatusWorldObject
    {
        public virtual void Start()
        {
            if (RuntimeGlobals.WorldController != null)
            {
                RuntimeGlobals.WorldController.RegisterWorldObject(this);
            }
        }
    }
}
