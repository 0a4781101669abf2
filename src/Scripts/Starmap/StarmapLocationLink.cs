using UnityEngine;

namespace Assets.Nimbatus.Scripts.Starmap
{
    /// <summary>
    /// Represents a link between two StarmapLocation instances.
    /// </summary>
    [RequireComponent(typeof(LineRenderer))]
    public class StarmapLocationLink : MonoBehaviour
    {
        /// <summary>
        /// Gets the start location.
        /// </summary>
        internal StarmapLocation StartLocation;

        /// <summary>
        /// Gets the end location.
        /// </summary>
         internal StarmapLocation EndLocation;

        /// <summary>
        /// The line renderer of this link.
        /// </summary>
        private LineRenderer _lineRenderer;

        /// <summary>
        /// Use this for initialization
        /// </summary>
        public void Start()
        {
            // The RequireComponent attribute guarantees that the LineRenderer exists.
            _lineRenderer = gameObject.GetComponent<LineRenderer>();
        }

        /// <summary>
        /// Update is called once per frame
        /// </summary>
        public void Update()
        {
            // Only the links leaving the selected location get highlighted. The highlight colour
            // depends on whether the link ends at the current location.
            if (StartLocation != StarmapManager.SelectedLocation)
            {
                _lineRenderer.material.color = DisplayStarmap.Instance.InRangeColor;
            }
            else
            {
                _lineRenderer.material.color = EndLocation != StarmapManager.CurrentLocation ? DisplayStarmap.Instance.SelectedColorOutOfRange : DisplayStarmap.Instance.SelectedColor;
            }

            // When either end is unset, the line is hidden instead of being drawn to a stale
            // point.
            if (StartLocation != null && EndLocation != null)
            {
                _lineRenderer.enabled = true;

                Vector3 startPosition = StartLocation.transform.position;
                // Both endpoints get a fixed depth of 4, so the line sits at a constant z whatever
                // the depth of the locations.
                startPosition.z = 4.0f;

                Vector3 endPosition = EndLocation.transform.position;
                endPosition.z = 4.0f;

                _lineRenderer.SetPosition(0, startPosition);
                _lineRenderer.SetPosition(1, endPosition);
            }
            else
            {
                _lineRenderer.enabled = false;
            }
        }
    }
}
