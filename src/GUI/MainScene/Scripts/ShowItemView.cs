using Assets.Nimbatus.Scripts.WorldObjects.Items;
using Assets.Nimbatus.Scripts.WorldObjects.Items.Dragging;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainScene.Scripts
{
    /// <summary>
    /// Slides in an item the player has just unlocked, and out again after ShowTime seconds.
    /// ItemManager shows its unlocked items here.
    /// </summary>
    public class ShowItemView : MonoBehaviour
    {
        public ItemSlot ItemSlot;
        public UILabel ItemDescriptionLabel;
        public float ShowTime = 3f;

        private TweenPosition _tween;

        public void Awake()
        {
            _tween = GetComponent<TweenPosition>();
            ItemManager.ItemView = this;
        }

        public void ShowItem(NimbatusItem item)
        {
            ItemSlot.Item = item;
            ItemSlot.AllowDragAndDrop = false;
            ItemSlot.Init();
            ItemDescriptionLabel.text = item.GetTooltip();
            _tween.PlayForward();
            CancelInvoke("Hide");
            Invoke("Hide", ShowTime);
        }

        [UsedImplicitly]
        public void Hide()
        {
            _tween.PlayReverse();
        }
    }
}
