/*
 * Copies the current starmap location's name into Label every frame; with no current location the
 * label keeps its last text.
 */
namespace Assets.Nimbatus.GUI.PlanetLocation.Scripts
{
    using Assets.Nimbatus.Scripts.Starmap;
    using UnityEngine;

    public class DisplayLocationName : MonoBehaviour
    {
        #region Fields

        public UILabel Label;

        #endregion

        #region UnityMethods

        public void Update()
        {
            if (StarmapManager.CurrentLocation != null)
            {
                this.Label.text = StarmapManager.CurrentLocation.Name;
            }
        }

        #endregion
    }
}
