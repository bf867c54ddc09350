/*
 * Base Unity component that calls the virtual Reposition at the moment chosen by UpdateType and
 * then, in play mode, disables itself so Update stops running. In play mode Awake subscribes to
 * the screen-size-changed signal, and OnDestroy, through Destroy, unsubscribes. When the signal
 * fires, the once-counter is reset and the component is re-enabled, so OnUpdateOnce repositioning
 * runs again. InitStart runs only on the first Start; OnEnable reads the same flag. Every Unity
 * callback catches exceptions and hands them to ProcessException.
 */
using System;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.signal;
using UnityEngine;

namespace com.melnezo.garvibex.core.client.unity.model
{
    /// <summary>
    /// Callbacks also run in the editor, so the Application.isPlaying checks keep edit mode from
    /// subscribing to signals or disabling the component.
    /// </summary>
    [ExecuteInEditMode]
    public class MyMonoBehaviour : MonoBehaviour
    {
        #region RESEND CODE

        public enum EUpdateType
        {
            OnEnable,
            OnStart,
            OnUpdateOnce,
            OnUpdate
        }

        /// <summary>
        /// Extra frames added to UpdateOnceCount: with the default of 1, Reposition runs on 11
        /// frames, LateReposition fires on the 11th, and the 12th frame disables the component.
        /// </summary>
        const int _extraUpdateCount = 10;
        public event Action OnLateReposition;
        public EUpdateType UpdateType = EUpdateType.OnUpdateOnce;
        public int UpdateOnceCount = 1;
        bool _isInitStart = false;
        int _updateOnceCounter = 0;

        #endregion

        #region PUBLIC METHODS

        [ContextMenu("Execute")]
        public virtual void Execute()
        {
            // Re-enabling lets the Update-driven modes run again before the immediate Reposition.
            enabled = true;
            Reposition();
        }

        public virtual void Reposition()
        {
        }

        public virtual void ResetUpdateOnceReposition()
        {
            try
            {
                if (UpdateType == EUpdateType.OnUpdateOnce)
                {
                    _updateOnceCounter = 0;
                    // The component is disabled only in play mode, so it only needs re-enabling
                    // there.
                    if (Application.isPlaying) enabled = true;
                }
            }
            catch (Exception ex)
            {
                ex.ProcessException();
            }
        }

        #endregion

        #region PROTECTED METHODS

        protected virtual void Destroy()
        {
            try
            {
                // Runs in edit mode too, even though InitAwake never added the listener there.
                SignalManager.GetSignal<ScreenSizeChangedSignalArgs>().RemoveListener(OnScreenSizeChanged);
            }
            catch (Exception ex)
            {
                ex.ProcessException();
            }
        }

        protected virtual void InitAwake()
        {
            try
            {
                SignalManager.GetSignal<ScreenSizeChangedSignalArgs>().AddListener(OnScreenSizeChanged);
            }
            catch (Exception ex)
            {
                ex.ProcessException();
            }
        }

        protected virtual void InitStart()
        {
        }

        /// <summary>
        /// The arguments are ignored; any signal restarts the OnUpdateOnce cycle.
        /// </summary>
        protected virtual void OnScreenSizeChanged(ScreenSizeChangedSignalArgs[] args)
        {
            ResetUpdateOnceReposition();
        }

        protected virtual void LateReposition()
        {
        }

        #endregion

        #region UNTIY UPDATE

        protected virtual void Awake()
        {
            try
            {
                if (Application.isPlaying == false) return;
                InitAwake();
            }
            catch (Exception ex)
            {
                ex.ProcessException();
            }
        }

        protected virtual void Start()
        {
            try
            {
                // Guards InitStart so it runs only the first time Start is called.
                if (_isInitStart == false)
                {
                    _isInitStart = true;
                    InitStart();
                }

                Reposition();
                if (UpdateType == EUpdateType.OnStart || UpdateType == EUpdateType.OnEnable)
                {
                    // After the first Reposition, OnStart mode stops updating. OnEnable mode
                    // relies on OnEnable for later repositions.
                    if (Application.isPlaying) enabled = false;
                }
            }
            catch (Exception ex)
            {
                ex.ProcessException();
            }
        }

        protected virtual void Update()
        {
            try
            {
                if (isActiveAndEnabled == false) return;
                if (UpdateType == EUpdateType.OnUpdate)
                {
                    Reposition();
                }
                else if (UpdateType == EUpdateType.OnUpdateOnce)
                {
                    // The counter stops at the limit, so LateReposition and OnLateReposition fire
                    // once per cycle.
                    if (_updateOnceCounter < UpdateOnceCount + _extraUpdateCount)
                    {
                        _updateOnceCounter++;
                        Reposition();
                        if (_updateOnceCounter == UpdateOnceCount + _extraUpdateCount)
                        {
                            LateReposition();
                            if (OnLateReposition != null) OnLateReposition();
                        }
                    }
                    else
                    {
                        // In edit mode the component stays enabled but skips work until the
                        // counter is reset.
                        if (Application.isPlaying) enabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.ProcessException();
            }
        }

        /// <summary>
        /// Not virtual; subclasses override Destroy for cleanup instead.
        /// </summary>
        protected void OnDestroy()
        {
            try
            {
                Destroy();
            }
            catch (Exception ex)
            {
                ex.ProcessException();
            }
        }

        protected virtual void OnEnable()
        {
            try
            {
                if (UpdateType == EUpdateType.OnEnable)
                {
                    Reposition();
                    // Before the first Start the flag is false, so the component stays enabled; a
                    // disabled component would not receive Start.
                    if (Application.isPlaying && _isInitStart) enabled = false;
                }
            }
            catch (Exception ex)
            {
                ex.ProcessException();
            }
        }

        #endregion
    }
}
