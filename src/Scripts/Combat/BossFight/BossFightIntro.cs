using System.Collections;
using Assets.Nimbatus.Scripts.GUI.Components;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Hull;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Combat.BossFight
{
    public class BossFightIntro : MonoBehaviour
    {
        public IEnumerator Show()
        {
            yield return true;
        } 
    }
}
