/*
 * Shows a downloaded texture on an NGUI UITexture, with a spinning waiting sprite while it loads.
 * The widget finds a MyTextureManager and listens for finished loads through both its
 * OnTextureLoaded event and the TextureLoadedSignalArgs signal. It requests Url from the manager
 * by calling Register. When a reported url begins with Url, it applies the texture or a fallback
 * with aspect settings and raises OnLoadCompleted. Loads start in Start when DownloadWhenStart is
 * set, and again on every later re-enable.
 */
using System;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.signal;
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets
{
    /// <summary>
    /// Create widget texture
    /// </summary>
    [RequireComponent(typeof(UITexture))]
    public class TextureWidget : MonoBehaviour
    {
        #region Event
        public event Action OnLoadCompleted;
        #endregion
        #region Properties

        /// <summary>
        /// Object handle download texture
        /// </summary>
        public MyTextureManager TextureManager;

        /// <summary>
        /// Animation while waiting for the texture downloaded
        /// </summary>
        public UISprite SpriteWaiting;
        public string Url;
        public bool PixelPerfect;
        public bool UseCache;

        //control it will execute download texture when start game
        public bool DownloadWhenStart = true;

        //control it will show animation when load texture
        public bool ShowLoadingAnimation = true;

        /// <summary>
        /// Id of the running spinner tween, kept so it can be cancelled before a new one starts and
        /// on destroy.
        /// </summary>
        private int _leanTweenID = -1;

        /// <summary>
        /// Keep the UITexture attach to this game object
        /// </summary>
        private UITexture _uiTexture;

        /// <summary>
        /// Control method StartDownload only call one when start game
        /// </summary>
        private bool _isStated;
        /// <summary>
        /// Fallback shown when a load reports a null texture; only the two-argument StartDownload
        /// sets it.
        /// </summary>
        private Texture _defaultTexture;

        public UITexture GetUITexture
        {
            get
            {
                if (_uiTexture == null)
                {
                    _uiTexture = GetComponent<UITexture>();
                }
                return _uiTexture;
            }
        }

	    public bool FixAspect = true;
	    public bool SetWidgetAspect = true;

        #endregion

        #region Unity Call backs
        void Start()
        {
            try
            {
                _isStated = true;

                //create object download image
                InitTextureManager();

                if (_uiTexture == null)
                {
                    _uiTexture = GetComponent<UITexture>();
                }

                //show waiting animation
                ShowWaitingAnimation(true);

                //start download image (every time this widget be shown, we download it)
                if (DownloadWhenStart)
                {
                    StartDownload();
                }  
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }


        void OnDestroy()
        {
            try
            {
                // Clear shows the spinner and starts its tween, so the cancel below must come
                // after it to stop that tween.
                Clear();
                OnLoadCompleted = null;
                _uiTexture = null;	
                _defaultTexture = null;

                LeanTween.cancel(_leanTweenID);

                // Both subscriptions made in InitTextureManager are removed so the destroyed
                // widget is no longer called.
                SignalManager.GetSignal<MyTextureManager.TextureLoadedSignalArgs>().RemoveListener(OnTextureLoaded);
                //remove callback
                if (TextureManager != null)
                    TextureManager.OnTextureLoaded -= OnTextureLoaded;
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        void OnEnable()
        {
            // _isStated is set only in Start, and Unity calls OnEnable before Start on the first
            // activation, so the first enable does not download. Every re-enable after that does,
            // whatever DownloadWhenStart says.
            if (_isStated)
            {
                StartDownload();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Start download image
        /// </summary>
        /// <param name="url"></param>
        /// <param name="defaultTexture"></param>
        public void StartDownload(string url, Texture defaultTexture = null)
        {
            Url = url;
            // The fallback is always replaced, by null when none is passed.
            _defaultTexture = defaultTexture;
            StartDownload();
        }


        public void StartDownload()
        {
            try
            {
                //init texture manager
                if (TextureManager == null)
                {
                    InitTextureManager();
                }
                
                //start download
                TextureManager.Register(Url);
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        /// <summary>
        /// Clear image showed by this widget, used for recalling this widget to show new url image.
        /// </summary>
        /// <param name="clearUrl"></param>
        public void Clear(bool clearUrl = false)
        {
            try
            {
                //clear texture
                if (_uiTexture == null)
                {
                    _uiTexture = GetComponent<UITexture>();
                }

                // Removing the texture and showing the spinner leaves the widget looking as if it
                // is loading until the next matching load.
                if (_uiTexture != null)
                {
                    _uiTexture.mainTexture = null;
                }

                //show waiting animation
                ShowWaitingAnimation(true);
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }

            //reset url
            if (clearUrl)
            {
                Url = null;
            }
        }


        private void InitTextureManager()
        {
            if (TextureManager == null)
            {
                //find it in parent's object
                MyTextureManager mTextureManager = GetComponentInParent<MyTextureManager>();
                if (mTextureManager == null)
                {
                    GameObject textureManagerObject = GameObject.Find("MyTextureManager");
                    if (textureManagerObject != null)
                    {
                        TextureManager = textureManagerObject.GetComponent<MyTextureManager>();
                    }
                }
                else
                {
                    TextureManager = mTextureManager;
                }
            }

            //add callback
            TextureManager.OnTextureLoaded -= OnTextureLoaded;
            TextureManager.OnTextureLoaded += OnTextureLoaded;

            SignalManager.GetSignal<MyTextureManager.TextureLoadedSignalArgs>().RemoveListener(OnTextureLoaded);
            SignalManager.GetSignal<MyTextureManager.TextureLoadedSignalArgs>().AddListener(OnTextureLoaded);
        }

        private void OnTextureLoaded(string url, Texture texture)
        {
            try
            {
                if (TextureManager == null)
                {
                    LogManager.LogError("MY ERROR: still call");
                }

                // A loaded url matches when it begins with Url, so the same address with extra
                // text appended also counts; an empty url or an empty Url ends here.
                if(string.IsNullOrEmpty(url) || string.IsNullOrEmpty(Url) || !url.StartsWith(Url))
                    return;

                //clear image showed
                Clear();

                // A failed load uses the fallback if there is one; without one, the method returns
                // after Clear, leaving the spinner showing and OnLoadCompleted not raised.
                if (texture == null)
                {
                    if (_defaultTexture == null)
                    {
                        return;
                    }
                    else
                    {
                        texture = _defaultTexture;
                    }
                }
                
                //close waiting animation
                ShowWaitingAnimation(false);

                //change main texture
                _uiTexture.mainTexture = texture;
			
		        //set aspect
		        _uiTexture.fixedAspect = FixAspect;

                //set aspect ratio depend texture size
                if (SetWidgetAspect && texture.height > 0)
                {
                    _uiTexture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                    _uiTexture.aspectRatio = 1f * texture.width / texture.height;

                    //if have anchor (may be parent set this widget is its child), ask this widget update once reposition
                    MyUIAnchor anchor = _uiTexture.GetComponent<MyUIAnchor>();
                    if (anchor != null)
                    {
                        anchor.ResetUpdateOnceReposition();
                    }
                }

                if (PixelPerfect)
                {
                    _uiTexture.MakePixelPerfect();
                }

                //execute callback complete
                if (OnLoadCompleted != null)
                {
                    OnLoadCompleted();
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        private void OnTextureLoaded(MyTextureManager.TextureLoadedSignalArgs[] args)
        {
            // For the signal path, each argument is passed to the url-based handler, which drops
            // urls that do not match.
            if(args == null || args.Length <= 0)
                return;

            foreach (var arg in args)
            {
                OnTextureLoaded(arg.Url, arg.Image);
            }
        }

        private void ShowWaitingAnimation(bool show)
        {
            if(SpriteWaiting == null)
                return;

            // The spinner shows only when it is both requested and allowed; otherwise the spinner
            // and its parent are hidden.
            if (show && ShowLoadingAnimation)
            {
                NGUITools.SetActive(SpriteWaiting.transform.parent.gameObject, true);
                NGUITools.SetActive(SpriteWaiting.gameObject, true);

                LeanTween.cancel(_leanTweenID);
                // Rotates -360 degrees around z each second and repeats without end; the previous
                // tween is cancelled first so rotations do not stack.
                _leanTweenID = LeanTween.rotateAround(SpriteWaiting.gameObject, Vector3.forward, -360, 1.0f).setRepeat(-1).id;
            }
            else
            {
                LeanTween.cancel(_leanTweenID);

                NGUITools.SetActive(SpriteWaiting.gameObject, false);
                NGUITools.SetActive(SpriteWaiting.transform.parent.gameObject, false);
            }
        }
        #endregion
    }
}
