/*
 * Shows a buy button for the selected technology and researches it when clicked. Update slides the
 * button in only while the selection is unresearched, and labels it with the price or a
 * not-enough-credits notice. OnClick repeats the credit check, calls ResearchTechnology and saves
 * when that succeeds.
 */
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Technology;
using UnityEngine;

namespace Assets.Nimbatus.GUI.ResearchCenter.Scripts
{
    public class UnlockSelectedTechnology : MonoBehaviour
    {
        #region Fields

        public UILabel BuyLabel;

        private TweenPosition _tween;
        #endregion

        #region UnityMethods

        public void Start()
        {
            this._tween = this.GetComponent<TweenPosition>();
        }

        public void Update()
        {
            // With nothing selected, the tween and the label stay as they were.
            if (TechnologyManager.SelectedTechnology != null)
            {
                var unlocked = TechnologyManager.HasBeenResearched(TechnologyManager.SelectedTechnology.TechnologyType);
                this._tween.Play(!unlocked);

                if (!unlocked)
                {
                    // With a price of 300 the label reads "Buy [300 Credits]", with
                    // LabelHelper.Orange placed before the bracketed part.
                    if (SaveGameManager.HasEnoughCurrency(TechnologyManager.SelectedTechnology.Price))
                    {
                        this.BuyLabel.text = "Buy " + LabelHelper.Orange + "[" + TechnologyManager.SelectedTechnology.Price
                                        + " Credits]";
                    }
                    else
                    {
                        this.BuyLabel.text = "Not enough Credits to buy";
                    }
                }
            }
        }
        #endregion

        #region Methods

        public void OnClick()
        {
            // Credits are checked again on click. The label text alone does not block a purchase;
            // the research needs the parents, and what it bought is saved.
            if (TechnologyManager.SelectedTechnology != null
                && SaveGameManager.HasEnoughCurrency(TechnologyManager.SelectedTechnology.Price)
                && TechnologyManager.ResearchTechnology(TechnologyManager.SelectedTechnology))
            {
                // Saves only when ResearchTechnology returns true.
                SaveGameManager.SaveGame();
            }
        }

        #endregion
    }
}
