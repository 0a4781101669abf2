/*
 * Base class for timed world events. StartEvent schedules the start, Update counts down and
 * exposes the remaining time, and RunEvent is called once when that time passes.
 */
using UnityEngine;

namespace Assets.Nimbatus.Scripts.World.Events
{
    public abstract class WorldEvent : MonoBehaviour
    {
        public WorldEventType Type;

        public float Duration;
        public int MinimumWorldHeight;
        public int MaximumWorldHeight;
        internal float TimeTillStart;
        private float _timeToStart;
        private bool _isPlanned;
        private bool _hasStarted;

        public void StartEvent(float timeToStart)
        {
            _isPlanned = true;
            // Calling again before the start reschedules it; after the start it has no effect.
            _timeToStart = Time.time + timeToStart;
        }

        public void Update()
        {
            if (_isPlanned && !_hasStarted)
            {
                // Nothing runs until StartEvent has been called, and TimeTillStart stays 0 until
                // then.
                if (Time.time > _timeToStart)
                {
                    TimeTillStart = 0f;
                    _hasStarted = true;
                    RunEvent();
                }
                else
                {
                    TimeTillStart = _timeToStart - Time.time;
                }
            }
        }

        protected abstract void RunEvent();
    }
}
