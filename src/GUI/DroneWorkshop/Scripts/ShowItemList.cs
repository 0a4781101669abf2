using Assets.Nimbatus.Scripts.WorldObjects.Items.Selection;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.DroneWorkshop.Scripts
{
    public class ShowItemList : MonoBehaviour
    {
        private TweenPosition _tween;

        public void Start()
        {
            _tween = GetComponent<TweenPosition> ();
        }

        /// <summary>
        /// Each click reverses the tween, sliding the list in or out.
        /// </summary>
        public void OnClick()
        {
            _tween.Toggle();
        }
    }
}
