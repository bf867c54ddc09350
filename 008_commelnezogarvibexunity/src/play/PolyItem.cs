/*
 * Drives one tile addressed by a 2D Index: whether it is shown, what a click does, its selection
 * and search highlights, and the animation that removes it. The State setter is the centre of the
 * class. NONE and CONNECTED hide and reset the tile, PLAYING makes it clickable, and
 * CHECK_CONNECTING locks it. DO_CONNECTING spins and shrinks the icon, plays a disappear effect
 * and then sets CONNECTED by itself, through either the particle attractor or a timed callback. A
 * click plays a short bump and passes this tile to OnClicked.
 */
using System;
using com.melnezo.garvibex.core.client.unity;
using com.melnezo.garvibex.core.client.unity.model;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.core.share;
using UnityEngine;

namespace com.melnezo.garvibex.unity.play
{
    [RequireComponent(typeof(UIWidget))]
    public class PolyItem : MonoBehaviour
    {
        #region Attributes

        [HideInInspector]
        public System.Action<PolyItem> OnClicked;

        [SerializeField]
        private UIWidget _widget;
        [SerializeField]
        private UISprite _backgroundSprite;
        [SerializeField]
        private UISprite _selectedBackgroundSprite;
        [SerializeField]
        private UISprite _iconSprite;
        [SerializeField]
        private ParticleSystem _particleDisappear;
        /// <summary>
        /// This field is optional. When it is set, the attractor's completion decides when removal
        /// ends; otherwise the disappear effect's duration decides it.
        /// </summary>
        [SerializeField]
        private ParticleAttractorBehaviour _particleAttractor;
        /// <summary>
        /// The number of seconds after the icon shrinks before the attractor is enabled.
        /// </summary>
        [SerializeField]
        private float _particleAttractorStartTime;
        private Transform _transform;
        private bool _isSelected = false;
        /// <summary>
        /// Only the PLAYING state sets this to true. NONE, CONNECTED and CHECK_CONNECTING set it to
        /// false.
        /// </summary>
        private bool _canClick = false;
        private EPolyItemState _state = EPolyItemState.NONE;
        /// <summary>
        /// Id of the click bump tween. The next click and DO_CONNECTING cancel it, so it can't
        /// rescale the icon during the removal animation.
        /// </summary>
        private int _ltClick;

        /// <summary>
        /// Colour used for the selection highlight. Hiding the search highlight also restores this
        /// colour.
        /// </summary>
        Color _color = new Color(0, 0.414f, 0.743f);

        [HideInInspector]
        internal Vector2Int Index { get; set; }
        [HideInInspector]
        internal int TagValue { get; set; }

        #endregion

        public EPolyItemState State
        {
            get { return _state; }
            set
            {
                try
                {
                    // Setting the same state again is ignored, except for NONE, which reapplies
                    // the full reset every time.
                    bool changed = (_state != value);
                    if (!changed)
                    {
                        if (_state != EPolyItemState.NONE)
                        {
                            return;
                        }
                    }

                    _state = value;

                    switch (_state)
                    {
                        case EPolyItemState.NONE:
                        case EPolyItemState.CONNECTED:
                            // NONE and CONNECTED share this reset: the icon is cleared and made
                            // invisible, the collider is turned off and the widget object is
                            // deactivated.
                            TagValue = -1;
                            _iconSprite.spriteName = null;
                            _iconSprite.alpha = 0f;
                            _widget.GetComponent<BoxCollider>().enabled = false;
                            NGUITools.SetActive(_widget.gameObject, false);
                            _canClick = false;
                            break;

                        case EPolyItemState.PLAYING:
                            _widget.GetComponent<BoxCollider>().enabled = true;
                            NGUITools.SetActive(_widget.gameObject, true);
                            _canClick = true;
                            break;

                        case EPolyItemState.CHECK_CONNECTING:
                            // The tile stays visible but stops taking clicks while the connection
                            // is checked.
                            _widget.GetComponent<BoxCollider>().enabled = false;
                            _canClick = false;
                            break;

                        case EPolyItemState.DO_CONNECTING:
                            // Stops a click bump that is still running, so it doesn't fight the
                            // shrink.
                            LeanTween.cancel(_ltClick);
                            float duration = 0.2f;
                            GameObject itemIcon = _iconSprite.gameObject;

                            // Both tweens last 0.2 seconds, so the icon makes one full turn as it
                            // shrinks to nothing.
                            LeanTween.rotateAround(itemIcon, Vector3.forward, 360f, duration);
                            LeanTween.scale(itemIcon, Vector3.zero, duration).setOnComplete(() =>
                            {
                                try
                                {
                                    // With the sprite cleared, scale and rotation are reset so
                                    // that a later SetSprite shows the icon at normal size.
                                    _iconSprite.spriteName = null;
                                    _iconSprite.alpha = 0f;

                                    var trans = itemIcon.transform;
                                    trans.localScale = Vector3.one;
                                    trans.localRotation = Quaternion.identity;

                                    _particleDisappear.Play();
                                    if (_particleAttractor != null)
                                    {
                                        // The attractor calls SetConnected when its last particle
                                        // is gone. It is only enabled after
                                        // _particleAttractorStartTime seconds.
                                        _particleAttractor.OnCompleted = SetConnected;
                                        LeanTween.delayedCall(_particleAttractorStartTime, () =>
                                        {
                                            _particleAttractor.enabled = true;
                                        });
                                    }
                                    else
                                    {
                                        // The delay in milliseconds is rounded up from the
                                        // effect's duration: 1.25 seconds becomes 1250, and 0.0004
                                        // seconds becomes 1.
                                        int delay = Mathf.CeilToInt(_particleDisappear.main.duration * 1000f);
                                        UnityThread.Run(delay, SetConnected);
                                    }
                                }
                                catch (Exception e)
                                {
                                    ExceptionManager.ProcessException(e);
                                }
                            });
                            break;
                    }
                }
                catch (Exception e)
                {
                    ExceptionManager.ProcessException(e);
                }
            }
        }

        #region Unity Lift Cycle

        private void Awake()
        {
            if (_backgroundSprite == null)
            {
                _backgroundSprite = null;
            }

            if (_selectedBackgroundSprite == null)
            {
                _selectedBackgroundSprite = null;
            }

            if (_iconSprite == null)
            {
                _iconSprite = null;
            }

            if (_particleDisappear == null)
            {
                _particleDisappear = null;
            }

            if (_particleAttractor == null)
            {
                _particleAttractor = null;
            }
        }

        private void OnEnable()
        {
            try
            {
                // Refits the collider to the widget size each time the tile becomes active.
                _widget.ResizeCollider();
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        private void OnDestroy()
        {
            try
            {
                _transform = null;
                // Dropping the callback stops the attractor from calling SetConnected on this
                // destroyed tile.
                _particleAttractor.OnCompleted = null;
                OnClicked = null;
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        #endregion

        public void OnItemClick()
        {
            try
            {
                if (!_canClick)
                {
                    return;
                }

                // Cancelling the old bump and resetting the scale first stops rapid clicks from
                // shrinking the icon further each time.
                LeanTween.cancel(_ltClick);
                var myIconSprite = _iconSprite.gameObject;
                myIconSprite.transform.localScale = Vector3.one;
                // Shrinks the icon to 80% in 0.1 seconds, then ping-pongs back once.
                LTDescr _ltClickEffect = LeanTween.scale(myIconSprite, new Vector3(0.8f, 0.8f, 1.0f), 0.1f);
                _ltClickEffect.setLoopPingPong(1);
                _ltClick = _ltClickEffect.id;
                // The bump plays even when no listener is attached.
                if (OnClicked == null)
                {
                    return;
                }

                OnClicked(this);
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        #region Behaviours

        /// <summary>
        /// GetHeight, SetSize and SetAlpha fetch the widget themselves when the serialized
        /// reference is unset.
        /// </summary>
        internal int GetHeight()
        {
            if (_widget == null)
            {
                _widget = GetComponent<UIWidget>();
            }
            return _widget.height;
        }

        internal string GetName()
        {
            return _iconSprite.transform.parent.name;
        }

        internal void SetSize(int width, int height)
        {
            if (_widget == null)
            {
                _widget = GetComponent<UIWidget>();
            }
            _widget.width = width;
            _widget.height = height;
            _widget.ResizeCollider();

            // This overload of GetComponentsInChildren returns only active components, so inactive
            // children are not reset.
            MyMonoBehaviour[] targets = base.gameObject.GetComponentsInChildren<MyMonoBehaviour>();
            if (targets != null)
            {
                for (int i = 0; i < targets.Length; ++i)
                {
                    if (targets[i] != null)
                    {
                        targets[i].ResetUpdateOnceReposition();
                    }
                }
            }
        }

        internal void SetPosition(float x, float y)
        {
            if (_transform == null)
            {
                _transform = transform;
            }
            // The local z position is set to 0.
            _transform.localPosition = new Vector3(x, y);
        }

        internal void SetAttractor(Transform attractor)
        {
            try
            {
                if (_particleAttractor != null)
                {
                    _particleAttractor.Target = attractor;
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        internal void SetAlpha(float value)
        {
            if (_widget == null)
            {
                _widget = GetComponent<UIWidget>();
            }
            _widget.alpha = value;
        }

        internal void SetSprite(string spriteName)
        {
            try
            {
                _iconSprite.spriteName = spriteName;
                _iconSprite.alpha = 1f;
                _iconSprite.transform.localScale = Vector3.one;
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        internal bool SetSelected(bool selected)
        {
            try
            {
                // Returns false when the selection did not change and true when it did.
                if (_isSelected == selected)
                {
                    return false;
                }
                _isSelected = selected;
                // The colour is set before the highlight is shown, because ShowSearch may have
                // left the search colour on the same sprite.
                _selectedBackgroundSprite.gameObject.GetComponent<UISprite>().color = _color;
                NGUITools.SetActive(_selectedBackgroundSprite.gameObject, _isSelected);
                return true;
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
                return true;
            }
        }

        private void SetConnected()
        {
            State = EPolyItemState.CONNECTED;
        }

        /// <summary>
        /// Search and selection share _selectedBackgroundSprite. Showing search turns it on with
        /// the search colour. Hiding search turns it off and puts back the selection colour.
        /// </summary>
        public void ShowSearch(bool show)
        {
            if (show)
            {
                var newColor = new Color(0.993f, 0.627f, 1f);
                NGUITools.SetActive(_selectedBackgroundSprite.gameObject, show);
                UISprite tempUISpite = _selectedBackgroundSprite.gameObject.GetComponent<UISprite>();
                tempUISpite.color = newColor;
            }
            else
            {
                NGUITools.SetActive(_selectedBackgroundSprite.gameObject, show);
                UISprite tempUISpite = _selectedBackgroundSprite.gameObject.GetComponent<UISprite>();
                tempUISpite.color = _color;
            }
        }

        #endregion

        #region Types

        /// <summary>
        /// CONNECTED is set through SetConnected once the DO_CONNECTING animation has finished.
        /// </summary>
        public enum EPolyItemState
        {
            NONE = 0,
            PLAYING = 1,
            CHECK_CONNECTING = 2,
            DO_CONNECTING = 3,
            CONNECTED = 4
        }

        #endregion
    }
}
