/*
 * Click handler that moves the planet location UI to the page chosen in the Page field.
 */
namespace Assets.Nimbatus.GUI.PlanetLocation.Scripts
{
    using UnityEngine;

    public class NavigateToPlanetLocationPage : MonoBehaviour
    {
        #region Fields

        public EPlanetLocationPage Page;

        #endregion

        #region UnityMethods

        public void OnClick()
        {
            PlanetLocationNavigator.Instance.NavigateTowards(this.Page);
        }

        #endregion
    }
}
