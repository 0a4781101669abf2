namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.FuelTanks
{
    /// <summary>
    /// Adds its fuel to the drone's pool (FuelManager) while it is part of a flying drone.
    /// </summary>
    public class FuelTank : DronePart
    {
        public float MaxFuelAmount = 100f;

        internal float CurrentFuelAmount;

        public override void Awake()
        {
            base.Awake();
            CurrentFuelAmount = MaxFuelAmount;
        }

        public override void Start()
        {
            base.Start();
            if (CanControlDrone)
            {
                FuelManager.RegisterFuelTank(this);
            }
        }

        protected override void DronePartBreak()
        {
            base.DronePartBreak();
            FuelManager.UnregisterFuelTank(this);
        }

        /// <summary>
        /// A part that is destroyed without breaking, as by a repair, leaves the pool too.
        /// </summary>
        public void OnDestroy()
        {
            FuelManager.UnregisterFuelTank(this);
        }
    }
}
