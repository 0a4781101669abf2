/*
 * Opens the system mail client with a mailto link whose recipient, subject and body come from
 * inspector fields.
 */
using UnityEngine;

namespace Assets.Nimbatus.GUI.Common.Scripts
{
    public class OpenEmailClient : MonoBehaviour
    {
        public string Email;
        public string Subject;
        public string Body;

        public void OnClick()
        {
            string escapedSubject = MyEscapeURL(Subject);
            string escapedBody = MyEscapeURL(Body);

            Application.OpenURL("mailto:" + Email + "?subject=" + escapedSubject + "&body=" + escapedBody);
        }

        /// <summary>
        /// EscapeURL writes spaces as "+", so each "+" becomes "%20"; a real plus sign is already
        /// encoded as %2B and is unaffected.
        /// </summary>
        string MyEscapeURL(string url)
        {
            return WWW.EscapeURL(url).Replace("+", "%20");
        }
    }
}
