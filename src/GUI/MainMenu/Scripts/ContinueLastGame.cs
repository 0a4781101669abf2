using Assets.Nimbatus.Scripts.World;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    public class ContinueLastGame : MonoBehaviour
    {
        public void Start()
        {
            // The button shows only when a saved game exists, checked once at start.
            if (!WorldController.HasSavedGame())
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
            }
        }

        public void OnClick()
        {
            WorldController.ContinueLastGame();
        }
    }
}
