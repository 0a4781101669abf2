/*
 * Runs a particle-based thrower. At start it gathers the player and enemy particle systems, mutes
 * them and tints them and the tank sprite with the impact module's color. It also attaches a
 * ParticleImpact that carries that impact module. Each frame UpdateShootingState retunes every
 * system's speed, lifetime, particle cap and gravity for the plain, liquid or cloud mode set by
 * ApplyUpgradeModule. It then turns emission and the looping sound on or off to follow IsShooting.
 * ImpactModule must be assigned before Start runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.UpgradeModules;
using LabelHelper = Assets.Nimbatus.GUI.Common.Scripts.LabelHelper;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ShootingModules.Thrower
{
    public class ThrowerModule : ShootingModule
    {
        public ParticleSystem[] Particles;
        public ParticleSystem[] EnemyParticles;
        public tk2dSprite TankSprite;

        /// <summary>
        /// This holds both player and enemy systems, so tuning and impact setup cover either side.
        /// Turning emission on and off uses only the array for the side in use.
        /// </summary>
        internal List<ParticleSystem> AllParticles;
        internal bool IsLiquid;
        internal bool IsCloud;

        public override void Start()
        {
            base.Start();

            AllParticles = Particles.ToList();
            AllParticles.AddRange(EnemyParticles);

            // This also stops any sound loop, so the module starts silent.
            EnableParticles(false);

            foreach (var ps in AllParticles)
            {
                var psEmission = ps.emission;
                psEmission.enabled = false;
                ps.startColor = ImpactModule.ColorModifier;

                if (TankSprite != null)
                {
                    TankSprite.color = ImpactModule.ColorModifier;
                }

                // Each system gets its own ParticleImpact, and all of them share this weapon's
                // impact module.
                var impact = ps.gameObject.AddComponent<ParticleImpact>();
                impact.ImpactModule = ImpactModule;
            }
        }

        /// <summary>
        /// This only sets flags. Any other upgrade type leaves both flags false, which gives the
        /// plain mode.
        /// </summary>
        internal override void ApplyUpgradeModule(EUpgradeModuleType moduleType)
        {
            switch (moduleType)
            {
                case EUpgradeModuleType.LiquidThrower:
                    IsLiquid = true;
                    break;
                case EUpgradeModuleType.CloudThrower:
                    IsCloud = true;
                    break;
            }
        }

        internal override void UpdateShootingState()
        {
            foreach (var particleSystem in AllParticles)
            {
                if (IsLiquid)
                {
                    particleSystem.startSpeed = 10f;
                    // The lifetime is doubled so the slower particles still reach Range. Range 15
                    // gives 3 s, and an emission rate of 50 then caps particles at 150.
                    particleSystem.startLifetime = (Range/particleSystem.startSpeed)*2f;
                    particleSystem.maxParticles = (int) (particleSystem.emission.rate.constantMax*particleSystem.startLifetime);
                    particleSystem.gravityModifier = 1f;
                }
                else if (IsCloud)
                {
                    particleSystem.startSpeed = 10f;
                    particleSystem.startLifetime = (Range/particleSystem.startSpeed)*2f;
                    particleSystem.maxParticles = (int) (particleSystem.emission.rate.constantMax*particleSystem.startLifetime);
                    particleSystem.gravityModifier = 0f;
                }
                else
                {
                    // In the plain mode, Range 15 gives a 0.75 s lifetime, and a rate of 50 caps
                    // particles at 37 after 37.5 is truncated.
                    particleSystem.startSpeed = 20f;
                    particleSystem.startLifetime = Range/particleSystem.startSpeed;
                    particleSystem.maxParticles = (int) (particleSystem.emission.rate.constantMax*particleSystem.startLifetime);
                    particleSystem.gravityModifier = 0f;
                }

                // Only the liquid mode sets a positive modifier, so only liquid particles get the
                // extra velocity below, pulling them toward the origin of their positions or
                // straight down.
                if (particleSystem.gravityModifier > 0f)
                {
                    var numParticleAlive = particleSystem.particleCount;
                    var particles = new ParticleSystem.Particle[numParticleAlive];

                    particleSystem.GetParticles(particles);

                    for (var idx = 0; idx < particles.Length; ++idx)
                    {
                        if (HasPlanetaryGravity)
                        {
                            particles[idx].velocity += Gravity*Time.smoothDeltaTime*-particles[idx].position.normalized;
                        }
                        else if (HasDownwardsGravity)
                        {
                            particles[idx].velocity += Gravity*Time.smoothDeltaTime*Vector3.down;
                        }
                    }

                    particleSystem.SetParticles(particles, particles.Length);
                }
            }

            // A broken module keeps its emission state at this point, and Update switches emission
            // off after this runs.
            if (IsBroken) return;

            EnableParticles(IsShooting);
        }

        internal override int GetNumberOfShootingPositions()
        {
            // Counts the emitters for the side in use, or returns 1 when that array is null.
            // Weapon multiplies damage per second by this count.
            return UsedByEnemy ? (EnemyParticles != null ? EnemyParticles.Count() : 1) : (Particles != null ? Particles.Count() : 1);
        }

        public override void Update()
        {
            base.Update();

            // This check runs every frame, even when the base Update skipped its gated block.
            if (IsBroken)
            {
                EnableParticles(false);
            }
        }

        private void EnableParticles(bool enable)
        {
            var particles = UsedByEnemy ? EnemyParticles : Particles;
            foreach (var ps in particles)
            {
                var psEmission = ps.emission;
                psEmission.enabled = enable;
            }

            if (enable)
            {
                StartSoundLoop(ShootingSound);
            }
            else
            {
                StopActiveSoundLoop();
            }
        }

        public override string GetDetailedTooltip()
        {
            var result = base.GetDetailedTooltip() + LabelHelper.NewLine;
            result += LabelHelper.White + "Range: " + LabelHelper.Orange + Range;
            return result;
        }
    }
}
