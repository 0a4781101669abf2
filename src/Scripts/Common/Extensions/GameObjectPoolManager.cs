using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Common.Extensions
{
    /// <summary>
    /// Hands out objects made by the factory, reusing one that was released (deactivated) before.
    /// </summary>
    public class GameObjectPoolManager<T> where T : Component
    {
        private readonly Func<T> _factory;
        private readonly List<T> _pool = new List<T>();

        public GameObjectPoolManager(Func<T> factory)
        {
            _factory = factory;
        }

        public T Instantiate(Vector3 position, Quaternion rotation)
        {
            _pool.RemoveAll(o => o == null);
            var instance = _pool.FirstOrDefault(o => !o.gameObject.activeSelf);
            if (instance == null)
            {
                instance = _factory();
                _pool.Add(instance);
            }
            instance.transform.position = position;
            instance.transform.rotation = rotation;
            instance.gameObject.SetActive(true);
            return instance;
        }
    }
}
