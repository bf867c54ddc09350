/*
 * Static helpers for tooltips. CreateTooltipLabel instantiates the "TooltipLabel" prefab and adds
 * it under parent. GetLocalPosition adds up the localPosition of an object and of each of its
 * ancestors, without applying rotation or scale. It then shifts that sum to the point of the
 * object's bounds named by pivot, so a tooltip can be placed at an edge or corner. The size comes
 * from a UIWidget if there is one, otherwise from a Renderer, a 3D collider or a 2D collider.
 */
using UnityEngine;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.core.client.unity.extensions;

namespace com.melnezo.garvibex.unity.widgets.tooltip
{
    public class TooltipManager
    {
        #region Methods
        public static TooltipLabel CreateTooltipLabel(GameObject parent)
        {
            var obj = Extensions.CreateGameObjectFromPrefab<TooltipLabel>("TooltipLabel", true);
            Definition.AddChildEx(parent, obj.gameObject);
            return obj;
        }

        public static Vector3 GetLocalPosition(GameObject obj, UIWidget.Pivot pivot)
        {
            Transform mTransform = obj.transform;

            Vector3 pos = mTransform.localPosition;

            // A plain sum of offsets all the way up to the root.
            for (Transform current = mTransform.parent; current != null; current = current.parent)
                pos += current.localPosition;

            Vector3 size = Vector3.zero;
            UIWidget widget = obj.GetComponent<UIWidget>();
            if (widget != null)
            {
                size = widget.localSize;
                Vector2 pivotOffset = widget.pivotOffset;
                Vector2 pivotOffset1 = NGUIMath.GetPivotOffset(pivot);

                // Moves from the widget's own pivot to the requested one by the difference of
                // their normalized offsets times the size. With an own offset of (0.5, 0.5), a
                // requested offset of (0, 1) and a size of 100×40, x changes by -50 and y by +20.
                var x = pos.x + (pivotOffset1.x - pivotOffset.x) * size.x;
                var y = pos.y + (pivotOffset1.y - pivotOffset.y) * size.y;
                var z = pos.z;
                return new Vector3(x, y, z);
            }
            else
            {
                // Without a widget, BoxCollider and BoxCollider2D use their own size field, while
                // other renderers and colliders use world bounds. If none is present, size stays
                // zero and the position is returned unchanged.
                if (obj.GetComponent<Renderer>() != null)
                {
                    size = obj.GetComponent<Renderer>().bounds.size;
                }
                else if (obj.GetComponent<Collider>() != null)
                {
                    if (obj.GetComponent<Collider>() is BoxCollider)
                    {
                        size = (obj.GetComponent<Collider>() as BoxCollider).size;
                    }
                    else
                    {
                        size = obj.GetComponent<Collider>().bounds.size;
                    }
                }
                else if (obj.GetComponent<Collider2D>() != null)
                {
                    if (obj.GetComponent<Collider2D>() is BoxCollider2D)
                    {
                        size = (obj.GetComponent<Collider2D>() as BoxCollider2D).size;
                    }
                    else
                    {
                        size = obj.GetComponent<Collider2D>().bounds.size;
                    }
                }

                // Here the position is treated as the top-left corner. The center column adds half
                // the width and the right column the full width; the middle row subtracts half the
                // height and the bottom row the full height. A size of 60×30 with Center gives +30
                // and -15.
                switch (pivot)
                {
                    case UIWidget.Pivot.Top:
                    case UIWidget.Pivot.Center:
                    case UIWidget.Pivot.Bottom:
                        pos.x += 0.5f * size.x;
                        break;
                    case UIWidget.Pivot.TopRight:
                    case UIWidget.Pivot.Right:
                    case UIWidget.Pivot.BottomRight:
                        pos.x += 1f*size.x;
                        break;
                    default:
                        break;
                }

                switch (pivot)
                {
                    case UIWidget.Pivot.Left:
                    case UIWidget.Pivot.Center:
                    case UIWidget.Pivot.Right:
                        pos.y -= 0.5f * size.y;
                        break;
                    case UIWidget.Pivot.BottomLeft:
                    case UIWidget.Pivot.Bottom:
                    case UIWidget.Pivot.BottomRight:
                        pos.y -= 1f * size.y;
                        break;
                    default:
                        break;
                }
                return pos;
            }
        }
        #endregion
    }
}
