/*
 * A dropped item that turns its physics off while far from the player.
 */
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects.DropableItems
{
    public class DropableItem : GlobalNimbatusWorldObject
    {
        public EDropableItemType ItemType;

        public override void Update()
        {
            base.Update();
            // Past 100 units from the player the Rigidbody becomes kinematic, so physics no longer
            // moves it. Within 100 units it simulates again.
            if (Vector3.Distance(transform.position, RuntimeGlobals.NimbatusPlayer.transform.position) > 100)
            {
                this.Rigidbody.isKinematic = true;
            }
            else
            {
                this.Rigidbody.isKinematic = false;
            }
        }
    }
}
