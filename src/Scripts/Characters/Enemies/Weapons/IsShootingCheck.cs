/*
 * Delegate type that answers with a Boolean whether a given EnemyWeapon is shooting.
 */
using System;

namespace Assets.Nimbatus.Scripts.Characters.Enemies.Weapons
{
    public delegate Boolean IsShootingCheck(EnemyWeapon weapon);
}
