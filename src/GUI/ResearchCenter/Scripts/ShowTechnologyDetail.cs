/*
 * Shows the selected technology's title, description and icon, sliding the panel in while a
 * technology is selected and out otherwise. Update refreshes everything from
 * TechnologyManager.SelectedTechnology each frame.
 */
using Assets.Nimbatus.Scripts.Technology;
using UnityEngine;

namespace Assets.Nimbatus.GUI.ResearchCenter.Scripts
{
    public class ShowTechnologyDetail : MonoBehaviour
    {
        #region Fields

        public UILabel TechnologyDescription;

        public UILabel TechnologyTitle;

        public tk2dSprite TechnologyIcon;

        private TweenPosition _tween;
        #endregion

        #region UnityMethods

        public void Start()
        {
            this._tween = this.GetComponent<TweenPosition>();
        }

        public void Update()
        {
            // Play(true) runs the tween forward and Play(false) runs it in reverse.
            this._tween.Play(TechnologyManager.SelectedTechnology != null);

            if (TechnologyManager.SelectedTechnology != null)
            {
                // The title label shows the tooltip text, not a separate name.
                this.TechnologyTitle.text = TechnologyManager.SelectedTechnology.GetTooltip();
                this.TechnologyDescription.text = TechnologyManager.SelectedTechnology.Description;
                this.TechnologyIcon.SetSprite(
                    TechnologyManager.SelectedTechnology.Sprite.Collection,
                    TechnologyManager.SelectedTechnology.Sprite.spriteId);
            }
        }

        #endregion
    }
}
