using UnityEngine;
using System.Collections;
using Assets.Nimbatus.Scripts.Persistence;

namespace Assets.Nimbatus.Scripts.Common.LevelTransition
{
    /// <summary>
    /// Shows a title and subtext banner, slows the game, and hides the banner again after a delay.
    /// </summary>
    public class IntroDisplayManager : MonoBehaviour
    {
        public static IntroDisplayManager Instance;

        public TweenPosition Tween;
        public UILabel TitleLabel;
        public UILabel TextLabel;

        private bool _doHide = false;

        public void Awake()
        {
            Instance = this;
        }

        public void Show(string title, string subtext, float time = 1)
        {
            RuntimeGlobals.TimeScale = 0.1f;
            TitleLabel.text = title;
            TextLabel.text = subtext;
            this.Tween.Play(true);

            // The delay is multiplied by the 0.1 time scale set above, so time 1 passes 0.1 to
            // Hide. A Hide still pending from an earlier banner is cancelled, so it cannot hide
            // this one early.
            StopAllCoroutines();
            StartCoroutine(Hide(time * RuntimeGlobals.TimeScale));
            _doHide = true;
        }

        public IEnumerator Hide(float time)
        {
            yield return new WaitForSeconds(time);

            // _doHide is cleared below, so a Hide restores time and reverses the tween only once.
            if (_doHide)
            {
                RuntimeGlobals.TimeScale = 1f;
                this.Tween.Play(!_doHide);
            }

            _doHide = false;
        }
    }
}
