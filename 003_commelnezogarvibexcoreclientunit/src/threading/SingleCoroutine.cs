/*
 * A MonoBehaviour that, while IsSingleCoroutine is true, stops every coroutine it runs before
 * starting another. At most one of its text loads, texture loads or plain coroutines is then
 * active at a time; with the flag false they run side by side. All of its coroutines stop when the
 * component is destroyed.
 */
using System;
using System.Collections;
using com.melnezo.garvibex.core.client.unity.extensions;
using com.melnezo.garvibex.core.share;
using UnityEngine;

namespace com.melnezo.garvibex.core.client.unity.threading
{
    public class SingleCoroutine : MonoBehaviour
    {
        public bool IsSingleCoroutine = true;

        /// <summary>
        ///     Note: only run on Unity thread
        /// </summary>
        /// <param name="c"></param>
        public new void StartCoroutine(IEnumerator c)
        {
            if (IsSingleCoroutine)
                StopAllCoroutines();
            base.StartCoroutine(c);
        }

        public void LoadText(string link, Action<string> cbSuccess, Action<string> cbFailure)
        {
            if (IsSingleCoroutine)
                StopAllCoroutines();
            base.StartCoroutine(Extensions.GetUrlTextCoroutine(link, cbSuccess, cbFailure));
        }

        public void LoadTexture(string link, Action<Texture2D> cbSuccess, Action<string> cbFailure,
            bool isFromStreamingAssetsFolder = false)
        {
            if (IsSingleCoroutine)
                StopAllCoroutines();
            base.StartCoroutine(Extensions.GetUrlTextureCoroutine(link, cbSuccess, cbFailure,
                isFromStreamingAssetsFolder));
        }

        protected void OnDestroy()
        {
            try
            {
                StopAllCoroutines();
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }
    }
}
