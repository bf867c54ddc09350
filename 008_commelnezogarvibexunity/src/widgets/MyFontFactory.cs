/*
 * Keeps a static cache of TextMeshPro font assets keyed by language code, shared by every instance
 * and filled from Resources on first request. Only "en" has its own font. Any other code falls
 * back to the English asset, which is stored under "en" and not under the requested code, so each
 * such lookup takes the fallback branch again but finds the asset already cached. Destroying any
 * instance unloads and clears the whole shared cache.
 */
using System;
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using com.melnezo.garvibex.core.share;

namespace com.melnezo.garvibex.unity.widgets
{
    public class MyFontFactory : MonoBehaviour
    {
        private static readonly Dictionary<string, TMP_FontAsset> _dicFonts = new Dictionary<string, TMP_FontAsset>();

        public static TMP_FontAsset GetFont(string languageCode)
        {
            // The key is the code exactly as passed, but the switch compares it lowercased, so
            // "EN" and "en" become separate cache entries.
            if (!_dicFonts.ContainsKey(languageCode))
            {
                switch (languageCode.ToLower())
                {
                    case "en":
                        _dicFonts[languageCode] = Resources.Load<TMP_FontAsset>("Fonts/NotoSans.en");
                        break;
                    default:
                        // Rewrites the code so that the return at the end reads the "en" entry.
                        languageCode = "en";

                        if (!_dicFonts.ContainsKey(languageCode))
                        {
                            _dicFonts[languageCode] = Resources.Load<TMP_FontAsset>("Fonts/NotoSans.en");
                        }
                        break;
                }
            }

            return _dicFonts[languageCode];
        }
        void OnDestroy()
        {
            try
            {
                foreach (var font in _dicFonts)
                {
                    try
                    {
                        // Each unload has its own try, so one failing asset does not stop the
                        // others from being released.
                        Resources.UnloadAsset(font.Value);
                    }
                    catch (Exception)
                    {
                    }
                }

                // After clearing, the next GetFont loads from Resources again.
                _dicFonts.Clear();
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
    }
}
