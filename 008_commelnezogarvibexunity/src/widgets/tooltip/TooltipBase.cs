/*
 * Base for tooltip widgets. Its setup methods return this so calls can be chained, and Move, Scale
 * and Alpha animate the object with LeanTween, optionally destroying it when done. With pingpong,
 * a second tween plays back from to to from, and the destroy flag and callback go on that return
 * tween only. The callback is read when the animation method runs, so SetOnDestroyed must be
 * called before Move, Scale or Alpha for it to be attached. Subclasses report their size through
 * GetSize.
 */
using System;
using com.melnezo.garvibex.core.share;
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets.tooltip
{
    public abstract class TooltipBase : MonoBehaviour
    {
        #region Properties

        private Action _callbackOnDestroyed;
        #endregion

        #region Methods

        /// <summary>
        /// Sets the same pivot on this widget and on every UIWidget below it, so all of them are
        /// positioned from one common point.
        /// </summary>
        public virtual TooltipBase SetChildrenPivot(UIWidget.Pivot pivot)
        {
            Transform mTransform = transform;
            UIWidget[] widgets = mTransform.GetComponentsInChildren<UIWidget>();
            if (widgets == null)
            {
                return this;
            }

            foreach (var widget in widgets)
            {
                widget.pivot = pivot;
            }
            return this;
        }

        public virtual TooltipBase SetOnDestroyed(Action callback)
        {
            _callbackOnDestroyed = callback;
            return this;
        }

        public virtual TooltipBase Move(Vector3 from, Vector3 to, int timeInMs, bool destroyOnComplete = true, bool pingpong = false, int timeInMsDelayPong = 0)
        {
            return Move(from, to, timeInMs, destroyOnComplete, LeanTweenType.linear, pingpong, timeInMsDelayPong);
        }

        public virtual TooltipBase Move(Vector3 from, Vector3 to, int timeInMs, bool destroyOnComplete, LeanTweenType aniType, bool pingpong = false, int timeInMsDelayPong = 0)
        {
            // The object jumps to from first, so the tween starts there whatever its current
            // position. Times in milliseconds are divided by 1000 to get seconds.
            transform.localPosition = from;
            var ltDesr = LeanTween.moveLocal(gameObject, to, timeInMs / 1000f).setEase(aniType);
            if (pingpong)
            {
                // The return tween starts after the forward leg plus the pause. With timeInMs 300
                // and timeInMsDelayPong 200, the object moves out over 0.3 s, starts back at 0.5 s
                // and arrives at 0.8 s. The forward tween gets no destroy flag, so only the end of
                // the return tween can destroy the object.
                ltDesr = LeanTween.moveLocal(gameObject, from, timeInMs / 1000f)
            .setDelay((timeInMs + timeInMsDelayPong) / 1000f)
            .setEase(aniType)
            .setDestroyOnComplete(destroyOnComplete);
            }
            else
            {
                ltDesr.setDestroyOnComplete(destroyOnComplete);
            }

            // The callback is attached only when the tween destroys the object, so it signals
            // destruction and not merely the end of a tween.
            if(destroyOnComplete && _callbackOnDestroyed != null)
                ltDesr.setOnComplete(_callbackOnDestroyed);

            return this;
        }

        public virtual TooltipBase Scale(Vector3 from, Vector3 to, int timeInMs, bool destroyOnComplete = true, bool pingpong = false, int timeInMsDelayPong = 0)
        {
            return Scale(from, to, timeInMs, destroyOnComplete, LeanTweenType.linear, pingpong, timeInMsDelayPong);
        }

        public virtual TooltipBase Scale(Vector3 from, Vector3 to, int timeInMs, bool destroyOnComplete, LeanTweenType aniType, bool pingpong = false, int timeInMsDelayPong = 0)
        {
            this.transform.localScale = from;
            var ltDesr = LeanTween.scale(gameObject, to, timeInMs / 1000f).setEase(aniType);
            if (pingpong)
            {
                ltDesr = LeanTween.scale(gameObject, from, timeInMs / 1000f).
                    setDelay((timeInMs + timeInMsDelayPong) / 1000f).
                    setEase(aniType).
                    setDestroyOnComplete(destroyOnComplete);
            }
            else
            {
                ltDesr.setDestroyOnComplete(destroyOnComplete);
            }

            if (destroyOnComplete && _callbackOnDestroyed != null)
                ltDesr.setOnComplete(_callbackOnDestroyed);

            return this;
        }

        public virtual TooltipBase Alpha(float from, float to, int timeInMs, bool destroyOnComplete = true, bool pingpong = false, int timeInMsDelayPong = 0)
        {
            return Alpha(from, to, timeInMs, destroyOnComplete, LeanTweenType.linear, pingpong, timeInMsDelayPong);
        }

        public virtual TooltipBase Alpha(float from, float to, int timeInMs, bool destroyOnComplete, LeanTweenType aniType, bool pingpong = false, int timeInMsDelayPong = 0)
        {
            // Requires a UIWidget on this object. Its alpha is set to from right away, before the
            // first tween step.
            var widget = GetComponent<UIWidget>();
            widget.alpha = from;
            // Each tween step writes the value into the widget's alpha. Any error is reported to
            // ExceptionManager and not thrown out of the tween update.
            var ltDesr = LeanTween.value(widget.gameObject, from, to, timeInMs / 1000f).setEase(aniType).setOnUpdate(v =>
            {
                try
                {
                    widget.alpha = v;
                }
                catch (Exception e)
                {
                    ExceptionManager.ProcessException(e);
                }
            });
            if (pingpong)
            {
                ltDesr = LeanTween.value(widget.gameObject, to, from, timeInMs / 1000f)
            .setDelay((timeInMs + timeInMsDelayPong) / 1000f)
            .setEase(aniType)
            .setDestroyOnComplete(destroyOnComplete)
            .setOnUpdate(v =>
            {
                try
                {
                    widget.alpha = v;
                }
                catch (Exception e)
                {
                    ExceptionManager.ProcessException(e);
                }
            });
            }
            else
            {
                ltDesr.setDestroyOnComplete(destroyOnComplete);
            }

            if (destroyOnComplete && _callbackOnDestroyed != null)
                ltDesr.setOnComplete(_callbackOnDestroyed);

            return this;
        }

        public abstract Vector2 GetSize();

        /// <summary>
        /// Destroy
        /// </summary>
        public virtual void Destroy()
        {
            // Clears the callback, so animations started after this call attach none.
            _callbackOnDestroyed = null;
        }
        #endregion
    }
}
