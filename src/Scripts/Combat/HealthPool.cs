using System;
using Assets.Nimbatus.Scripts.Common.Events;
using Assets.Nimbatus.Scripts.World;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Combat
{
    /// <summary>
    /// Health of an object. Damage also arrives by SendMessage("TakeDamage"); HasDied is raised
    /// once, when the health first reaches zero.
    /// </summary>
    public class HealthPool : MonoBehaviour
    {
        public float MaxHealth = 100f;

        private float _currentHealth;
        private bool _hasDied;

        public event EventHandler HasDied;
        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        public float CurrentHealth
        {
            get { return _currentHealth; }
        }

        public bool IsDead
        {
            get { return _hasDied; }
        }

        public void Awake()
        {
            _currentHealth = MaxHealth;
        }

        /// <summary>
        /// Scales MaxHealth by the difficulty, by the factor for each level above Low, and fills
        /// the pool: 100 at High with factor 0.5 gives 200.
        /// </summary>
        public void InitializeFromDifficulty(DifficultyLevel level, float factor)
        {
            MaxHealth *= 1f + (int)level * factor;
            SetHealth(MaxHealth);
        }

        public void TakeDamage(float amount)
        {
            if (_hasDied)
            {
                return;
            }

            SetHealth(Mathf.Max(0f, _currentHealth - amount));
            if (_currentHealth <= 0f)
            {
                Die();
            }
        }

        public void Heal(float amount)
        {
            if (_hasDied)
            {
                return;
            }

            SetHealth(Mathf.Min(MaxHealth, _currentHealth + amount));
        }

        public void Die()
        {
            if (_hasDied)
            {
                return;
            }

            _hasDied = true;
            SetHealth(0f);
            if (HasDied != null)
            {
                HasDied(this, EventArgs.Empty);
            }
        }

        private void SetHealth(float value)
        {
            var lastValue = _currentHealth;
            _currentHealth = value;
            if (lastValue != value && ValueChanged != null)
            {
                ValueChanged(this, new ValueChangedEventArgs(lastValue, value));
            }
        }
    }
}
