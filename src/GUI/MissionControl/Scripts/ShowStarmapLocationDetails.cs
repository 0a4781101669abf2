/*
 * Slides in a panel with the selected starmap location's name while the mission control main page
 * is open, and slides it out otherwise. Update checks both conditions every frame and calls
 * ShowLocation or Hide. These play the same TweenPosition forward or in reverse.
 */
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MissionControl.Scripts
{
    public class ShowStarmapLocationDetails : MonoBehaviour
    {
        #region Fields
        
        public UILabel LocationNameLabel;
        
        private TweenPosition _tween;
        
        #endregion

        #region UnityMethods
        
        public void Awake()
        {
            // Fetched in Awake so the tween exists before the first Update.
            this._tween = this.GetComponent<TweenPosition>();
        }

        public void Update()
        {
            if (StarmapManager.SelectedLocation != null && MissionControlNavigator.CurrentPage == EMissionControlPage.Main)
            {
                this.ShowLocation(StarmapManager.SelectedLocation);
            }
            else
            {
                this.Hide();
            }
        }
        #endregion

        #region Methods

        public void ShowLocation(StarmapLocation location)
        {
            this.LocationNameLabel.text = location.Name;
            this._tween.Play(true);
        }

        public void Hide()
        {
            this._tween.Play(false);
        }

        #endregion
    }
}
