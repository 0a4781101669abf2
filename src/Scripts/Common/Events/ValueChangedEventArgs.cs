using System;

namespace Assets.Nimbatus.Scripts.Common.Events
{
    public class ValueChangedEventArgs : EventArgs
    {
        public ValueChangedEventArgs(float lastValue, float newValue)
        {
            LastValue = lastValue;
            NewValue = newValue;
        }

        public float LastValue { get; private set; }
        public float NewValue { get; private set; }
    }
}
