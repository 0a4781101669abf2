/*
 * Contract exposing one read-only flag, isSingletonObject, on implementing objects.
 */
using UnityEngine;

interface ISingletonMonoBehaviour
{
    bool isSingletonObject { get; }
}
