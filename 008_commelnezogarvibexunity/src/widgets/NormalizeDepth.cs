using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets
{
    /// <summary>
    /// Moves the NGUI draw depths of an object and everything below it: its panels among the
    /// panels, its widgets inside their panel.
    /// </summary>
    public static class NormalizeDepth
    {
        /// <summary>
        /// Adds offset to the depth of every panel and every widget under go (go included).
        /// </summary>
        public static void NormalizeOffset(GameObject go, int offset)
        {
            if (go == null || offset == 0)
            {
                return;
            }

            foreach (UIPanel panel in go.GetComponentsInChildren<UIPanel>())
            {
                panel.depth += offset;
            }

            foreach (UIWidget widget in go.GetComponentsInChildren<UIWidget>())
            {
                widget.depth += offset;
            }
        }

        /// <summary>
        /// Shifts the depths under go so that the lowest one becomes depth: the lowest panel's if go
        /// holds panels, else the lowest widget's. The order among them stays.
        /// </summary>
        public static void Normalize(GameObject go, int depth)
        {
            if (go == null)
            {
                return;
            }

            UIPanel[] panels = go.GetComponentsInChildren<UIPanel>();
            UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
            int? lowest = null;
            if (panels.Length > 0)
            {
                foreach (UIPanel panel in panels)
                {
                    lowest = lowest == null ? panel.depth : System.Math.Min(lowest.Value, panel.depth);
                }
            }
            else
            {
                foreach (UIWidget widget in widgets)
                {
                    lowest = lowest == null ? widget.depth : System.Math.Min(lowest.Value, widget.depth);
                }
            }

            if (lowest != null)
            {
                NormalizeOffset(go, depth - lowest.Value);
            }
        }
    }
}
