/*
 * Declares an empty component with no fields or methods, so attaching it adds no behaviour.
 */
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.DroneBrains;
using Assets.Nimbatus.Scripts.WorldObjects.Items.Selection;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.DroneWorkshop.Scripts
{
    public class SelectDroneBrain : MonoBehaviour
    {
    }
}
