/*
 * Downloads textures by url, caches them per url, and hands them to callers. MyTextureManager
 * offers two paths over one static cache. Its instance path, Register, starts a coroutine load and
 * raises OnTextureLoaded. Its static path, SetTexture and GetTexture, assigns textures to
 * UITexture widgets. MyTextureManagerUtils repeats the static path with its own separate
 * dictionaries and adds Clear and Destroy for releasing textures. In both static paths, widgets
 * that ask for a url already being loaded are queued, so only one load per url runs at a time, and
 * every queued widget gets the texture when it arrives. A failed load drops the queue and the
 * loading mark, so a later call starts over.
 */
using System.Collections.Generic;
using com.melnezo.garvibex.unity.common;
using UnityEngine;
using com.melnezo.garvibex.core.share;
using System;
using System.Collections;
using com.melnezo.garvibex.core.client.unity.extensions;

namespace com.melnezo.garvibex.unity.widgets
{
    /// <summary>
    /// Unity component. Its instance members track its own pending loads, while the cache it fills
    /// is static.
    /// </summary>
    public class MyTextureManager : MonoBehaviour
    {
        /// <summary>
        /// Static, so it is shared by every instance and by the static SetTexture and GetTexture.
        /// OnDestroy of any instance destroys and clears every texture in it, including textures
        /// already set on widgets through the static path.
        /// </summary>
        private static readonly Dictionary<string, Texture2D> _dicTextures = new Dictionary<string, Texture2D>();
        /// <summary>
        /// Urls this instance has started loading and not yet finished; an entry is removed on both
        /// success and error.
        /// </summary>
        private readonly HashSet<string> _setLoadingUrls = new HashSet<string>();

        #region Event and signal

        /// <summary>
        /// Raised with the url and its cached texture, both after a fresh download and when
        /// Register is called for a url that is already cached.
        /// </summary>
        public event Action<string, Texture> OnTextureLoaded;
        public class TextureLoadedSignalArgs
        {
            public string Url;
            public Texture Image;
        }
        
        #endregion

        #region Unity method

        /// <summary>
        /// Destroys each cached texture and swallows errors from a single Destroy so that one bad
        /// entry does not stop the others; it then clears the cache and drops all subscribers.
        /// </summary>
        protected virtual void OnDestroy() {
            try {
                foreach (var pair in _dicTextures) {
                    try {
                        Destroy(pair.Value);
                    } catch (Exception) {
                    }
                }
                _dicTextures.Clear();
                OnTextureLoaded = null;
            } catch (Exception e) {
                ExceptionManager.ProcessException(e);
            }
        }

        #endregion

        #region API

        /// <summary>
        /// A cached url notifies at once and is not downloaded again.
        /// </summary>
        public void Register(string url) {
            try {
                if (string.IsNullOrEmpty(url)) {
                    return;
                }

                // Đã được load
                if (_dicTextures.ContainsKey(url)) {
                    Notify(url);
                    return;
                }

                // Đang chờ load
                if (IsLoading(url)) {
                    // A second request is not sent; the pending load raises OnTextureLoaded when
                    // it finishes, so a subscriber still receives the texture.
                    return;
                }

                // Chưa load => load
                Load(url);
            } catch (Exception e) {
                ExceptionManager.ProcessException(e);
            }
        }
        
        #endregion

        #region Private, protected, process, internal method

        /// <summary>
        /// The url is marked before the coroutine starts, so a Register call during the download
        /// sees the url as loading and does not fetch it twice.
        /// </summary>
        protected virtual void Load(string url) {
            try {
                AddLoadingUrl(url);
                StartCoroutine(GetLoadCoroutine(url));
            } catch (Exception e) {
                ExceptionManager.ProcessException(e);
            }
        }

        /// <summary>
        /// On success it unmarks the url, replaces and destroys any older texture for the same url,
        /// caches the new one and notifies. On error it only unmarks the url and logs, so nothing
        /// is cached or raised, and a later Register tries again. The last argument is true for any
        /// url whose type is not EUrlType.Url.
        /// </summary>
        protected IEnumerator GetLoadCoroutine(string url) {
            return Extensions.GetUrlTextureCoroutine(
                url, 
                texture => {
                    try {
                        // Bỏ lock
                        _setLoadingUrls.Remove(url);

                        // Dispose texture cũ nếu có
                        if (_dicTextures.ContainsKey(url)) {
                            try {
                                // The previous texture for this url is destroyed before it is
                                // overwritten, so it does not stay alive after losing its only
                                // cache entry.
                                Destroy(_dicTextures[url]);
                            } catch (Exception) {
                            }
                        }

                        // Lưu texture mới
                        _dicTextures[url] = texture;

                        // Thông báo load texture xong
                        Notify(url);
                    } catch (Exception e) {
                        ExceptionManager.ProcessException(e);
                    }
                },
                (error) => {
                    _setLoadingUrls.Remove(url);
                    LogManager.LogError("MY ERROR: cannot load texture at url={0}, error={1}", url, error);
                },
                Definition.GetUrlType(url) != EUrlType.Url
            );
        }

        /// <summary>
        /// Reads the texture from the cache by url, so it may only be called once the url is stored
        /// there. An exception from a subscriber stops the handlers that follow it and is passed to
        /// ExceptionManager.
        /// </summary>
        protected virtual void Notify(string url) {
            try {
                if (OnTextureLoaded != null) {
                    OnTextureLoaded(url, _dicTextures[url]);
                }
            } catch (Exception e) {
                ExceptionManager.ProcessException(e);
            }
        }

        protected virtual bool IsLoading(string url) {
            return _setLoadingUrls.Contains(url);
        }
        
        #endregion

        #region Static

        /// <summary>
        /// Widgets waiting for a url that is still loading; the entry is removed when the load
        /// succeeds or fails.
        /// </summary>
        private static readonly Dictionary<string, List<UITexture>> _dicTexturesToPropagation = new Dictionary<string, List<UITexture>>();

        /// <summary>
        /// Only the presence of a key is checked: it marks a load in progress, and the stored value
        /// is always true.
        /// </summary>
        private static readonly Dictionary<string, bool> _dicIsLoading = new Dictionary<string, bool>();

        /// <summary>
        /// Every widget is first set to defaultValue, so it does not keep showing an old image
        /// while it waits; a null or empty url leaves the widgets at that default. A cached texture
        /// is assigned at once. Otherwise the widgets join the waiting list, and a load starts only
        /// if none is running: if widget A and then widget B ask for the same url before it
        /// arrives, A's call starts the load, B's call only queues B, and both receive the texture.
        /// </summary>
        public static void SetTexture(List<UITexture> uiTextures, string url, Texture defaultValue = null) {
            try {
                if (uiTextures == null) {
                    return;
                }

                // Set default value
                foreach (var uiTexture in uiTextures) {
                    // A null entry in the list throws here; the outer catch reports it, and the
                    // widgets after it are skipped.
                    uiTexture.mainTexture = defaultValue;
                }

                if (String.IsNullOrEmpty(url)) {
                    return;
                }

                // Đã được load => set image và out
                if (_dicTextures.ContainsKey(url)) {
                    var texture = _dicTextures[url];
                    foreach (var uiTexture in uiTextures) {
                        uiTexture.mainTexture = texture;
                    }
                    return;
                }

                // Add to list to propagation
                if (!_dicTexturesToPropagation.ContainsKey(url)) {
                    _dicTexturesToPropagation[url] = new List<UITexture>();
                }
                _dicTexturesToPropagation[url].AddRange(uiTextures);

                // Nếu đang load hoặc chờ load effect thì out ra chờ
                if (_dicIsLoading.ContainsKey(url)) {
                    return;
                }

                // Không được load none coroutine nên phải dùng cơ chế dưới đây
                _dicIsLoading[url] = true;

                bool none_corotine = Definition.GetUrlType(url) != EUrlType.Url;

                // On success, the callback replaces any older cached texture, clears the loading
                // mark and assigns the texture to every queued widget, each assignment guarded so
                // that one failing widget does not stop the rest; it then drops the queue. On
                // error, it clears both the mark and the queue, so the waiting widgets keep the
                // default and the next SetTexture starts a new load.
                Extensions.LoadTexture(
                    url,
                    (ret) => {
                        try {
                            if (_dicTextures.ContainsKey(url)) {
                                NGUITools.Destroy(_dicTextures[url]);
                            }

                            // Lưu lại texture cho các lần sau
                            _dicTextures[url] = ret;

                            _dicIsLoading.Remove(url);

                            // Thông báo cho các uitexture chờ update
                            try {
                                foreach (var uiTexture in _dicTexturesToPropagation[url]) {
                                    try {
                                        uiTexture.mainTexture = ret;
                                    } catch (Exception e) {
                                        ExceptionManager.ProcessException(e);
                                    }
                                }
                            } catch (Exception e) {
                                ExceptionManager.ProcessException(e);
                            }
                            _dicTexturesToPropagation.Remove(url);
                        } catch (Exception e) {
                            ExceptionManager.ProcessException(e);
                        }
                    }, 
                    (err) => {
                        try {
                            _dicIsLoading.Remove(url);
                            _dicTexturesToPropagation.Remove(url);
                        } catch (Exception e) {
                            ExceptionManager.ProcessException(e);
                        }
                    }, 
                    none_corotine);
            } catch (Exception e) {
                ExceptionManager.ProcessException(e);
            }
        }
        
        /// <summary>
        /// Looks only in the cache and never starts a load, so it returns defaultValue for an empty
        /// url and for one that has not finished loading.
        /// </summary>
        public static Texture GetTexture(string url, Texture defaultValue = null) {
            try {
                if (string.IsNullOrEmpty(url)) {
                    return defaultValue;
                }

                // Đã được load => hiển thị
                if (_dicTextures.ContainsKey(url)) {
                    return _dicTextures[url];
                }
            } catch (Exception e) {
                ExceptionManager.ProcessException(e);
            }

            return defaultValue; ;
        }

        protected void AddLoadingUrl(string url) {
            _setLoadingUrls.Add(url);
        }

        #endregion
    }

    /// <summary>
    /// Follows the same static algorithm as MyTextureManager but with its own three dictionaries,
    /// so textures loaded here are not found by MyTextureManager.GetTexture, and the reverse holds
    /// too. Nothing here is tied to a component's lifetime, so cached textures stay until Clear or
    /// Destroy is called.
    /// </summary>
    public class MyTextureManagerUtils
    {
        private static readonly Dictionary<string, Texture2D> _dicTextures = new Dictionary<string, Texture2D>();
        private static readonly Dictionary<string, List<UITexture>> _dicTexturesToPropagation = new Dictionary<string, List<UITexture>>();
        private static readonly Dictionary<string, bool> _dicIsLoading = new Dictionary<string, bool>();

        /// <summary>
        /// Takes each widget's UITexture through GetUITexture and forwards to the list overload.
        /// </summary>
        public static void SetTexture(TextureWidget textureWidget, string url, Texture defaultValue = null) {
            if (textureWidget == null) {
                return;
            }

            SetTexture(textureWidget.GetUITexture, url, defaultValue);
        }

        public static void SetTexture(List<TextureWidget> textureWidgets, string url, Texture defaultValue = null) {
            if (textureWidgets == null) {
                return;
            }

            var listUITexture = new List<UITexture>();
            foreach (var textureWidget in textureWidgets) {
                listUITexture.Add(textureWidget.GetUITexture);
            }

            SetTexture(listUITexture, url, defaultValue);
        }

        public static void SetTexture(UITexture uiTexture, string url, Texture defaultValue = null) {
            var listUITexture = new List<UITexture>();
            listUITexture.Add(uiTexture);

            SetTexture(listUITexture, url, defaultValue);
        }

        /// <summary>
        /// Same steps as MyTextureManager.SetTexture, but against this class's dictionaries.
        /// </summary>
        public static void SetTexture(List<UITexture> uiTextures, string url, Texture defaultValue = null) {
            try {
                if (uiTextures == null) {
                    return;
                }

                // Set default value
                foreach (var uiTexture in uiTextures) {
                    uiTexture.mainTexture = defaultValue;
                }

                if (String.IsNullOrEmpty(url)) {
                    return;
                }

                // Đã được load => set image và out
                if (_dicTextures.ContainsKey(url)) {
                    var texture = _dicTextures[url];
                    foreach (var uiTexture in uiTextures) {
                        uiTexture.mainTexture = texture;
                    }
                    return;
                }

                // Add to list to propagation
                if (!_dicTexturesToPropagation.ContainsKey(url)) {
                    _dicTexturesToPropagation[url] = new List<UITexture>();
                }
                _dicTexturesToPropagation[url].AddRange(uiTextures);

                // Nếu đang load hoặc chờ load effect thì out ra chờ
                if (_dicIsLoading.ContainsKey(url)) {
                    return;
                }

                // Không được load none coroutine nên phải dùng cơ chế dưới đây
                _dicIsLoading[url] = true;

                bool none_corotine = Definition.GetUrlType(url) != EUrlType.Url;

                Extensions.LoadTexture(
                    url,
                    (ret) => {
                        try {
                            if (_dicTextures.ContainsKey(url)) {
                                NGUITools.Destroy(_dicTextures[url]);
                            }

                            // Lưu lại texture cho các lần sau
                            _dicTextures[url] = ret;

                            _dicIsLoading.Remove(url);

                            // Thông báo cho các uitexture chờ update
                            try {
                                foreach (var uiTexture in _dicTexturesToPropagation[url]) {
                                    try {
                                        uiTexture.mainTexture = ret;
                                    } catch (Exception e) {
                                        ExceptionManager.ProcessException(e);
                                    }
                                }
                            } catch (Exception e) {
                                ExceptionManager.ProcessException(e);
                            }
                            _dicTexturesToPropagation.Remove(url);
                        } catch (Exception e) {
                            ExceptionManager.ProcessException(e);
                        }
                    }, 
                    (err) => {
                        try {
                            _dicIsLoading.Remove(url);
                            _dicTexturesToPropagation.Remove(url);
                        } catch (Exception e) {
                            ExceptionManager.ProcessException(e);
                        }
                    }, 
                    none_corotine);
            } catch (Exception e) {
                ExceptionManager.ProcessException(e);
            }
        }

        /// <summary>
        /// Same lookup as MyTextureManager.GetTexture, against this class's cache.
        /// </summary>
        public static Texture GetTexture(string url, Texture defaultValue = null) {
            try {
                if (string.IsNullOrEmpty(url)) {
                    return defaultValue;
                }

                // Đã được load => hiển thị
                if (_dicTextures.ContainsKey(url)) {
                    return _dicTextures[url];
                }
            } catch (Exception e) {
                ExceptionManager.ProcessException(e);
            }

            return defaultValue;
        }

        /// <summary>
        /// Forgets one url by dropping its loading mark and its waiting widgets, and by destroying
        /// its cached texture. A load still running for that url will still finish: on success its
        /// texture is cached again, but no widget is updated, because the waiting list is gone.
        /// </summary>
        public static void Clear(string url) {
            _dicIsLoading.Remove(url);
            _dicTexturesToPropagation.Remove(url);

            Texture2D texture;
            if (_dicTextures.TryGetValue(url, out texture)) {
                NGUITools.Destroy(texture);
            }
            _dicTextures.Remove(url);
        }

        /// <summary>
        /// Clears the queues and loading marks, then destroys every cached texture. An error during
        /// that loop stops the remaining destroys, but the cache is still cleared afterwards.
        /// </summary>
        public static void Destroy() {
            try {
                _dicTexturesToPropagation.Clear();
                _dicIsLoading.Clear();

                try {
                    foreach (var texture2D in _dicTextures.Values) {
                        NGUITools.Destroy(texture2D);
                    }
                } catch (Exception e) {
                    ExceptionManager.ProcessException(e);
                }

                _dicTextures.Clear();
            } catch (Exception e) {
                ExceptionManager.ProcessException(e);
            }
        }
    }
}
