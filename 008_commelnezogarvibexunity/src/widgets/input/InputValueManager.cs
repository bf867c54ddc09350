/*
 * Holds a static map from widget GameObject name to that widget's latest value, shared by all
 * instances. The handlers read the `current` widget of UIInput, UIToggle, UIPopupList or
 * UIProgressBar and store its value. The map is emptied when
 * SceneManagerUtils.OnActiveSceneChanging fires.
 */
using System;
using System.Collections.Concurrent;
using com.melnezo.garvibex.core.client.unity;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets.input {
    public class InputValueManager : MonoBehaviour {
        /// <summary>
        /// Keyed only by name, so two widgets with the same name overwrite each other and the last
        /// write wins.
        /// </summary>
        private static readonly ConcurrentDictionary<string, object> _values = new ConcurrentDictionary<string, object>();

        /// <summary>
        /// Subscribes once, the first time the type is used, so clearing only happens after that.
        /// </summary>
        static InputValueManager() {
            SceneManagerUtils.OnActiveSceneChanging += Clear;
        }

        public static object Get(string key) {
            // Returns the boxed value as stored: string for input and popup, bool for toggle,
            // float for progress bar.
            return _values.TryGetValue(key);
        }

        public static void Clear() {
            _values.Clear();
        }

        public void OnInputValueChanged() {
            try {
                // Does nothing when called outside that widget's change notification.
                if (UIInput.current == null) {
                    return;
                }
                _values.AddOrUpdate(UIInput.current.name, UIInput.current.value);
            }
            catch (Exception ex) {
                ExceptionManager.ProcessException(ex);
            }
        }

        public void OnCheckBoxValueChanged() {
            try {
                if (UIToggle.current == null) {
                    return;
                }
                _values.AddOrUpdate(UIToggle.current.name, UIToggle.current.value);
            }
            catch (Exception ex) {
                ExceptionManager.ProcessException(ex);
            }
        }

        public void OnComboBoxValueChanged() {
            try {
                if (UIPopupList.current == null) {
                    return;
                }
                _values.AddOrUpdate(UIPopupList.current.name, UIPopupList.current.value);
            }
            catch (Exception ex) {
                ExceptionManager.ProcessException(ex);
            }
        }

        public void OnProgressBarValueChanged() {
            try {
                if (UIProgressBar.current == null) {
                    return;
                }
                _values.AddOrUpdate(UIProgressBar.current.name, UIProgressBar.current.value);
            }
            catch (Exception ex) {
                ExceptionManager.ProcessException(ex);
            }
        }
    }
}
