/*
 * Finds TextMeshProUGUI labels and sets or animates their alpha and scale. Labels come either from
 * one object's hierarchy or, when the parent is null, from every scene object tagged "_label_".
 * The public methods gather a HashSet of labels and either write alpha and scale at once or return
 * a LeanTween value tween. That tween runs from 0 to 1, and on each update it lerps every label
 * from fixed start values toward the target. The private alpha helpers save each label's alpha in
 * a dictionary so it can later be restored or tweened from. Errors at the outer level go to
 * ExceptionManager, while errors inside tween callbacks are dropped silently.
 */
using System;
using System.Collections.Generic;
using com.melnezo.garvibex.core.share;
using TMPro;
using UnityEngine;

namespace com.melnezo.garvibex.unity.common
{
    public class TextMeshProUtils
    {
        /// <summary>
        /// The result is never null: on an exception it returns whatever was gathered up to that
        /// point. Being a HashSet, it holds each label only once.
        /// </summary>
        public static HashSet<TextMeshProUGUI> GetTextMeshList(GameObject parent)
        {
            HashSet<TextMeshProUGUI> hashSet = new HashSet<TextMeshProUGUI>();
            try
            {
                if (parent == null)
                {
                    //lấy toàn bộ scene có tag là _label_
                    GameObject[] tags = GameObject.FindGameObjectsWithTag("_label_");
                    // In the tag branch, only a TextMeshProUGUI placed directly on a tagged object
                    // counts; labels on that object's children are not collected. If the tag is
                    // not defined, Unity throws, and the catch below leaves the set empty.
                    if (tags != null)
                    {
                        foreach (GameObject tag in tags)
                        {
                            TextMeshProUGUI textMeshProUGUI = tag.GetComponent<TextMeshProUGUI>();
                            if (textMeshProUGUI != null)
                            {
                                hashSet.Add(textMeshProUGUI);
                            }
                        }
                    }
                }
                else
                {
                    // With no includeInactive argument, GetComponentsInChildren skips inactive
                    // objects. It does include the parent's own component.
                    TextMeshProUGUI[] textMeshProUGUIs = parent.GetComponentsInChildren<TextMeshProUGUI>();
                    if (textMeshProUGUIs != null)
                    {
                        foreach (TextMeshProUGUI textMeshProUGUI in textMeshProUGUIs)
                        {
                            if (textMeshProUGUI != null)
                            {
                                hashSet.Add(textMeshProUGUI);
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                ExceptionManager.ProcessException(e);
            }

            return hashSet;
        }

        /// <summary>
        /// With a null parent this acts on every "_label_" object in the scene, not on nothing.
        /// </summary>
        public static void SetTextMeshProperties(GameObject parent, float alpha, Vector3 scale)
        {
            SetTextMeshProperties(GetTextMeshList(parent), alpha, scale);
        }

        /// <summary>
        /// Set alpha and scale of every label in the list.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="alpha"></param>
        /// <param name="scale"></param>
        public static void SetTextMeshProperties(HashSet<TextMeshProUGUI> list, float alpha, Vector3 scale)
        {
            try
            {
                // A null or empty set does nothing, so callers need no check of their own.
                if (list == null || list.Count <= 0)
                    return;


                foreach (var textMesh in list)
                {
                    if (textMesh != null)
                    {
                        // Only alpha changes here. The RGB values are copied into a new Color
                        // because Color is a struct read from a property.
                        textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, alpha);
                        // The scale is assigned outright rather than multiplied, so any earlier
                        // scale on the label is lost.
                        textMesh.transform.localScale = scale;
                    }
                }
            }
            catch (System.Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        public static LTDescr AnimateTextMeshProperties(GameObject parent, float toAlpha, Vector3 toScale,
            float durationInSecond)
        {
            return AnimateTextMeshProperties(GetTextMeshList(parent), toAlpha, toScale, durationInSecond);
        }

        /// <summary>
        /// Animate alpha and scale.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="toAlpha"></param>
        /// <param name="toScale"></param>
        /// <param name="durationInSecond"></param>
        public static LTDescr AnimateTextMeshProperties(HashSet<TextMeshProUGUI> list, float toAlpha, Vector3 toScale,
            float durationInSecond)
        {
            try
            {
                if (list == null || list.Count <= 0)
                    return null;

                // v goes from 0 to 1 linearly over durationInSecond. Every update recomputes alpha
                // and scale from fixed starting values, not from the label's current ones, so
                // labels jump to the start state on the first update. The method returns null when
                // there is nothing to animate or setup fails, so callers must check before
                // chaining on the LTDescr.
                return LeanTween.value(0, 1, durationInSecond).setEase(LeanTweenType.linear).setOnUpdate((float v) =>
                {
                    try
                    {
                        foreach (TextMeshProUGUI label in list)
                        {
                            // Each label has its own try, so one failing label does not stop the
                            // others in that frame.
                            try
                            {
                                if (label != null)
                                {
                                    label.color = new Color(label.color.r,
                                        label.color.g,
                                        label.color.b,
                                        Mathf.Lerp(toAlpha > 0 ? 0 : 1, toAlpha, v));

                                    // The start scale also depends on the target. Any target other
                                    // than Vector3.one starts from one, so toScale (2,2,2) at v
                                    // 0.5 gives (1.5,1.5,1.5). A target of exactly one grows from
                                    // zero, so at v 0.5 it gives (0.5,0.5,0.5).
                                    label.transform.localScale = Vector3.Lerp(toScale != Vector3.one ? Vector3.one : Vector3.zero, toScale, v);
                                }
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                });
            }
            catch (System.Exception e)
            {
                ExceptionManager.ProcessException(e);
                return null;
            }
        }

        //Alpha
        #region

        private static Dictionary<TextMeshProUGUI, float> GetAlpha(GameObject parent)
        {
            // Saves each label's current alpha, picking labels the same way GetTextMeshList does.
            // The indexer assignment means a repeated label keeps only its last entry, and an
            // exception leaves a partial dictionary.
            Dictionary<TextMeshProUGUI, float> data = new Dictionary<TextMeshProUGUI, float>();
            try
            {
                if (parent == null)
                {
                    //lấy toàn bộ scene có tag là _label_
                    GameObject[] tags = GameObject.FindGameObjectsWithTag("_label_");
                    if (tags != null)
                    {
                        foreach (GameObject tag in tags)
                        {
                            TextMeshProUGUI textMeshProUGUI = tag.GetComponent<TextMeshProUGUI>();
                            if (textMeshProUGUI != null)
                            {
                                data[textMeshProUGUI] = textMeshProUGUI.color.a + 0;
                            }
                        }
                    }
                }
                else
                {
                    TextMeshProUGUI[] textMeshProUGUIs = parent.GetComponentsInChildren<TextMeshProUGUI>();
                    if (textMeshProUGUIs != null)
                    {
                        foreach (TextMeshProUGUI textMeshProUGUI in textMeshProUGUIs)
                        {
                            if (textMeshProUGUI != null)
                            {
                                data[textMeshProUGUI] = textMeshProUGUI.color.a + 0;
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                ExceptionManager.ProcessException(e);
            }

            return data;
        }

        /// <summary>
        /// Saves the old alpha and then overwrites it with the given value. The returned map holds
        /// the values from before the change, so ResetAlpha or AnimateAlpha can go back from them.
        /// </summary>
        private static Dictionary<TextMeshProUGUI, float> GetThenSetAlpha(GameObject parent, float alpha)
        {
            Dictionary<TextMeshProUGUI, float> data = new Dictionary<TextMeshProUGUI, float>();
            try
            {
                if (parent == null)
                {
                    //lấy toàn bộ scene có tag là _label_
                    GameObject[] tags = GameObject.FindGameObjectsWithTag("_label_");
                    if (tags != null)
                    {
                        foreach (GameObject tag in tags)
                        {
                            TextMeshProUGUI textMeshProUGUI = tag.GetComponent<TextMeshProUGUI>();
                            if (textMeshProUGUI != null)
                            {
                                // This read must come before the write below; in the reverse order
                                // the saved value would already be the new alpha.
                                data[textMeshProUGUI] = textMeshProUGUI.color.a + 0;

                                textMeshProUGUI.color = new Color(textMeshProUGUI.color.r, textMeshProUGUI.color.g, textMeshProUGUI.color.b, alpha);
                            }
                        }
                    }
                }
                else
                {
                    TextMeshProUGUI[] textMeshProUGUIs = parent.GetComponentsInChildren<TextMeshProUGUI>();
                    if (textMeshProUGUIs != null)
                    {
                        foreach (TextMeshProUGUI textMeshProUGUI in textMeshProUGUIs)
                        {
                            if (textMeshProUGUI != null)
                            {
                                data[textMeshProUGUI] = textMeshProUGUI.color.a + 0;
                                textMeshProUGUI.color = new Color(textMeshProUGUI.color.r, textMeshProUGUI.color.g, textMeshProUGUI.color.b, alpha);
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                ExceptionManager.ProcessException(e);
            }

            return data;
        }

        /// <summary>
        /// Writes each saved alpha back and leaves RGB as it is now. Unity's overloaded null check
        /// skips labels destroyed since the snapshot, and a failure on one entry does not stop the
        /// rest.
        /// </summary>
        private static void ResetAlpha(Dictionary<TextMeshProUGUI, float> data)
        {
            try
            {
                if (data == null)
                    return;

                foreach (KeyValuePair<TextMeshProUGUI, float> pair in data)
                {
                    try
                    {
                        if (pair.Key != null)
                            pair.Key.color = new Color(pair.Key.color.r, pair.Key.color.g, pair.Key.color.b, pair.Value);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            catch (System.Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        /// <summary>
        /// Unlike the public animators, each label starts from its own saved alpha. For example, a
        /// saved 0.2 tweened to 1 gives 0.6 at v 0.5. An empty dictionary still creates a tween,
        /// because only null returns early.
        /// </summary>
        private static LTDescr AnimateAlpha(Dictionary<TextMeshProUGUI, float> data, float to, float durationInSecond)
        {
            try
            {
                if (data == null)
                    return null;

                return LeanTween.value(0, 1, durationInSecond).setEase(LeanTweenType.linear).setOnUpdate((float v) =>
                {
                    try
                    {
                        foreach (KeyValuePair<TextMeshProUGUI, float> pair in data)
                        {
                            try
                            {
                                if (pair.Key != null)
                                    pair.Key.color = new Color(pair.Key.color.r, pair.Key.color.g, pair.Key.color.b, Mathf.Lerp(pair.Value, to, v));
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                });
            }
            catch (System.Exception e)
            {
                ExceptionManager.ProcessException(e);
                return null;
            }
        }
        #endregion
    }
}
