using Assets.Nimbatus.Scripts.Combat;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainScene.Scripts
{
    /// <summary>
    /// A bar that slides in and shows a health pool while it is initialized with one.
    /// </summary>
    public class ShowHealthBar : MonoBehaviour
    {
        public UISprite Bar;

        private HealthPool _healthPool;
        private TweenPosition _tween;

        public void Awake()
        {
            _tween = GetComponent<TweenPosition>();
        }

        /// <summary>
        /// Called every frame by its users, so the same pool again changes nothing.
        /// </summary>
        public void Initialize(HealthPool healthPool)
        {
            if (_healthPool != healthPool)
            {
                _healthPool = healthPool;
                _tween.PlayForward();
            }
        }

        public void Hide()
        {
            _healthPool = null;
            _tween.PlayReverse();
        }

        public void Update()
        {
            if (_healthPool != null)
            {
                Bar.fillAmount = _healthPool.CurrentHealth / _healthPool.MaxHealth;
            }
        }
    }
}
