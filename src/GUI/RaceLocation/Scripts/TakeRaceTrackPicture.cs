/*
 * Drives a camera that frames the whole race track. Each frame, unless the game is loading, it
 * centers on the average of the track parts' positions and sets a zoom target from their farthest
 * offsets. It then eases the orthographic size toward that target.
 */
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap.Races.RacetrackGeneration;
using System.Linq;
using UnityEngine;

namespace Assets.Nimbatus.GUI.RaceLocation.Scripts
{
    public class TakeRaceTrackPicture : MonoBehaviour
    {
        #region Fields

        public RaceTrackManager RaceTrack;

        private Camera _camera;
        private float _targetZoom;
        #endregion

        #region UnityMethods

        public void Start()
        {
            this._camera = this.GetComponent<Camera>();
            _targetZoom = _camera.orthographicSize;
        }

        public void Update()
        {
            if (!RuntimeGlobals.IsGameLoading)
            {
                // Offset 100 units back along z from the track's center.
                _camera.transform.position = CalculateCenter(RaceTrack) + new Vector3(0, 0, -100.0f);
                var bounds = GetBounds(_camera.transform.position, RaceTrack);

                // orthographicSize is half the visible height; with parts reaching 30 across and
                // 10 up from the center and a tile size of 8, the target is 38.
                _targetZoom = Mathf.Max(bounds.x + RaceTrack.TrackPartSet.TileSize, bounds.y + RaceTrack.TrackPartSet.TileSize);
            }

            // Lerp clamps its factor to 1, so at 60 fps (100 × 0.0167 ≈ 1.67) the size jumps
            // straight to the target.
            _camera.orthographicSize = Mathf.Lerp(_camera.orthographicSize, _targetZoom, 100 * Time.deltaTime);
        }

        #endregion

        #region Methods

        public Vector3 CalculateCenter(RaceTrackManager track)
        {
            var center = track.CurrentParts.Aggregate(Vector3.zero, (current, part) => current + part.transform.position);
            center /= track.CurrentParts.Count;
            return center;
        }

        public Vector3 GetBounds(Vector3 position, RaceTrackManager track)
        {
            float maxX = 0.0f;
            float maxY = 0.0f;

            foreach (var part in track.CurrentParts)
            {
                maxX = Mathf.Max(maxX, Mathf.Abs(position.x - part.transform.position.x));
                maxY = Mathf.Max(maxY, Mathf.Abs(position.y - part.transform.position.y));
            }

            return new Vector3(maxX, maxY, 0.0f);
        }

        #endregion
    }
}
