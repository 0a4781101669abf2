/*
 * A concrete drone part that adds nothing to DronePart.
 */
namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Components
{
    public class DroneComponent : DronePart
    {
    }
}
