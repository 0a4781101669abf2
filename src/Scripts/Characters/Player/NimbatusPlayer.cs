/*
 * Registers the player's world object globally and switches its rigidbody between kinematic and
 * simulated. It stays frozen from Start until WakeUp, and freezes again after Sleep.
 */
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap.Factions;
using Assets.Nimbatus.Scripts.WorldObjects;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Characters.Player
{
    public class NimbatusPlayer : GlobalNimbatusWorldObject
    {
        public override void Start()
        {
            base.Start();
            // EnemyWeapon.Update skips shooting until this global is set.
            RuntimeGlobals.NimbatusPlayer = this;
            Rigidbody.isKinematic = true;
        }

        public override void WakeUp()
        {
            base.WakeUp();
            Rigidbody.isKinematic = false;
            Rigidbody.WakeUp();
        }

        public void Sleep()
        {
            Rigidbody.isKinematic = true;
        }
    }

    public class PlayerLevelUnlockable : MonoBehaviour
    {
        public int RequiredLevel;

        internal bool HasBeenUnlocked;

        public void OnClick()
        {

        }
    }
}
