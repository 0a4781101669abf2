using UnityEngine;

namespace Assets.Nimbatus.Scripts.Starmap
{
    /// <summary>
    /// A simple Script that is setting the border of a start location.
    /// </summary>
    public class StarmapLocationBorder : MonoBehaviour
    {
        /// <summary>
        /// Gets the border sprite.
        /// </summary>
        public tk2dSprite BorderSprite;

        /// <summary>
        /// The location
        /// </summary>
        private StarmapLocation _location;

        /// <summary>
        /// Sets the location.
        /// </summary>
        /// <param name="location">The location.</param>
        public void SetLocation(StarmapLocation location)
        {
            _location = location;
        }

        /// <summary>
        /// Update is called once per frame.
        /// </summary>
        public void Update()
        {
            // Locations at iteration 2 or deeper use the out-of-range colours whether or not they
            // are selected.
            if (StarmapManager.SelectedLocation == _location)
            {
                BorderSprite.color = _location.CurrentIteration > 1 ? DisplayStarmap.Instance.SelectedColorOutOfRange : DisplayStarmap.Instance.SelectedColor;
            }
            else
            {
                BorderSprite.color = _location.CurrentIteration > 1 ? DisplayStarmap.Instance.OutOfRangeColor : DisplayStarmap.Instance.InRangeColor;
            }
        }
    }
}
