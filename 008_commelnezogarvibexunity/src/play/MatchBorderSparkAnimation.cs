/*
 * Moves a spark object clockwise around the border of this object's UIWidget, over and over. Start
 * caches the widget and the spark transform, then runs a LeanTween value from 0 to 4 that repeats
 * after an optional delay. Each unit of that value covers one side of the rectangle. The tween id
 * is stored so that OnDestroy can cancel the loop.
 */
using System;
using UnityEngine;
using com.melnezo.garvibex.core.client.unity;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.core.share;

namespace com.melnezo.garvibex.unity.play
{
    [RequireComponent(typeof(UIWidget))]
    public class MatchBorderSparkAnimation : MonoBehaviour
    {
        [SerializeField] private GameObject _goSparkObject;
        private Transform _transSparkObject;
        [SerializeField] private float DelayTime;
        private UIWidget _widget;

        [SerializeField] private float DurationTime = 5f;

        /// <summary>
        /// A value of -1 means no tween is running.
        /// </summary>
        private int _tweenId = -1;

        #region Unity Life Cycle

        private void Awake()
        {
            if (_goSparkObject == null)
            {
                _goSparkObject = null;
            }
        }

        private void Start()
        {
            try
            {
                _widget = gameObject.GetComponent<UIWidget>();
                _transSparkObject = _goSparkObject.transform;

                // The starting depth is kept, so the spark only moves within the widget's plane.
                float transZ = _transSparkObject.localPosition.z;

                // One lap from 0 to 4 takes DurationTime seconds. A loop count of Int32.MaxValue
                // makes it repeat practically without end.
                _tweenId = LeanTween.value(0f, 4f, DurationTime).setDelay(DelayTime).setLoopCount(Int32.MaxValue).setOnUpdate((float t) =>
                {
                    try
                    {
                        // The size is read on every update, so the path follows the widget if it
                        // is resized.
                        int fWidth = _widget.width;
                        int fHeight = _widget.height;
                        // From 0 to 1 the spark runs along the top from left to right, from 1 to 2
                        // down the right side, from 2 to 3 along the bottom from right to left,
                        // and from 3 to 4 up the left side. For example, t = 2.5 gives x = 0.5 and
                        // y = 1.
                        float x = (t <= 1) ? t : ((t <= 2) ? 1 : ((t <= 3) ? 3 - t : 0));
                        float y = (t <= 1) ? 0 : ((t <= 2) ? t - 1 : ((t <= 3) ? 1 : 4 - t));
                        float dispX = x * fWidth;
                        float dispY = y * fHeight;
                        // Subtracting half the size puts the origin at the widget centre. With
                        // width 200, height 100 and t = 1.5, x = 1 and y = 0.5 give (100, 0), the
                        // middle of the right edge.
                        _transSparkObject.localPosition =
                            new Vector3(dispX - fWidth / 2f, fHeight / 2f - dispY, transZ);

                        // The spark is shown near the start of a lap. On the first lap, that comes
                        // after DelayTime.
                        if (t < 0.1f)
                        {
                            NGUITools.SetActive(_transSparkObject.gameObject, true);
                        }
                    }
                    catch (Exception e)
                    {
                        ExceptionManager.ProcessException(e);
                    }
                }).id;
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        private void OnDestroy()
        {
            if (_tweenId != -1)
            {
                LeanTween.cancel(_tweenId);
                _tweenId = -1;
            }
        }

        #endregion
    }
}
