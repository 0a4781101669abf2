namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Batteries
{
    /// <summary>
    /// Adds its energy to the drone's pool (EnergyManager) while it is part of a flying drone.
    /// </summary>
    public class Battery : DronePart
    {
        public float MaxEnergyAmount = 100f;

        internal float CurrentEnergyAmount;

        public override void Awake()
        {
            base.Awake();
            CurrentEnergyAmount = MaxEnergyAmount;
        }

        public override void Start()
        {
            base.Start();
            if (CanControlDrone)
            {
                EnergyManager.RegisterBattery(this);
            }
        }

        protected override void DronePartBreak()
        {
            base.DronePartBreak();
            EnergyManager.UnregisterBattery(this);
        }

        /// <summary>
        /// A part that is destroyed without breaking, as by a repair, leaves the pool too.
        /// </summary>
        public void OnDestroy()
        {
            EnergyManager.UnregisterBattery(this);
        }
    }
}
