/*
 * Click handler that moves the race location UI to the page set in the Page field.
 */
namespace Assets.Nimbatus.GUI.RaceLocation.Scripts
{
    using UnityEngine;

    public class NavigateToRaceLocationPage : MonoBehaviour
    {
        #region Fields

        public ERaceLocationPage Page;

        #endregion

        #region UnityMethods

        public void OnClick()
        {
            RaceLocationNavigator.Instance.NavigateTowards(this.Page);
        }

        #endregion
    }
}
