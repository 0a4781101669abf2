/*
 * Base for enemy behaviours, caching the Rigidbody and Enemy components of the same object in
 * Awake.
 */
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Characters.Enemies.Behaviours
{
  public class EnemyBehaviour : MonoBehaviour
  {
    internal Enemy Enemy;
    internal Rigidbody Rigidbody;

    public virtual void Awake()
    {
      Rigidbody = GetComponent<Rigidbody>();
      Enemy = GetComponent<Enemy>();
    }
  }
}
