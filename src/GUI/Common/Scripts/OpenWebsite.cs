/*
 * On click, logs an Open Website analytics event carrying the URL, then opens that URL with the
 * platform's default handler.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Nimbatus.GUI.Common.Scripts
{
    public class OpenWebsite : MonoBehaviour
    {
        public string Url;

        public void OnClick()
        {
            UnityEngine.Analytics.Analytics.CustomEvent("Open Website", new Dictionary<string, object>
            {
                {"URL", Url}
            });

            Application.OpenURL(Url);
        }
    }
}
