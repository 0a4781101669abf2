
/*
 * Droppable item kinds; Transmitter is the only member and so the default.
 */
namespace Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects.DropableItems
{
    public enum EDropableItemType
    {
        Transmitter
    }
}
