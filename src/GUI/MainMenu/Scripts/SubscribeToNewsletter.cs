/*
 * Posts the text from an input field as a subscription form and, on success, briefly plays a tick
 * tween. The input is cleared on every attempt. The request is made only when the text is
 * non-empty and contains @, and its result is only logged.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    public class SubscribeToNewsletter : MonoBehaviour
    {
        public UIInput EmailLabel;
        public TweenPosition SuccessTickTween;

        public void OnClick()
        {
            Subscribe();
        }

        public void Subscribe()
        {
            StartCoroutine(SendToMailChimp());
        }

        public void HideSuccessTick()
        {
            SuccessTickTween.PlayReverse();
        }

        IEnumerator SendToMailChimp()
        {
            string email = EmailLabel.value;
            // The field is cleared before the check, so rejected text is discarded too.
            EmailLabel.value = string.Empty;

            if (!string.IsNullOrEmpty(email) && email.Contains("@"))
            {
                WWWForm form = new WWWForm();
                form.AddField("EMAIL", email);
                form.AddField("b_YOUR_MAILCHIMP_USER_ID_YOUR_MAILCHIMP_LIST_ID", string.Empty);

                var w = new WWW("http://newsletter.example/subscribe/post?u=YOUR_MAILCHIMP_USER_ID&id=YOUR_MAILCHIMP_LIST_ID", form);

                // Yielding the WWW object suspends the coroutine until the request finishes.
                yield return w;

                if (!string.IsNullOrEmpty(w.error))
                {
                    print("Error sending the _form: " + w.error);
                }
                else
                {
                    print("Form sent without errors");

                    // The tick plays only for a request without error. Invoke hides it 0.5
                    // seconds later, calling HideSuccessTick by name.
                    SuccessTickTween.PlayForward();
                    Invoke("HideSuccessTick", 0.5f);
                }
            }
        }
    }
}
