/*
 * Adds active copies of a template under the FlexBox container and removes them again, keeping one
 * optional template child.
 */
using System;
using com.melnezo.garvibex.core.client.unity.model;
using com.melnezo.garvibex.core.share;
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets.list {
    public class FlexboxHorizontalScrollList : MyMonoBehaviour {
        public UIScrollView ScrollView;
        public FlexBoxContainer FlexBox;

        public GameObject Add(GameObject template) {
            GameObject item = NGUITools.AddChild(FlexBox.gameObject, template);
            NGUITools.SetActive(item, true);
            return item;
        }

        public void Clear(Transform template = null) {
            try {
                Transform container = FlexBox.transform;
                // Walks from the last index so that removing a child never shifts the children
                // still to be visited.
                for (int i = container.childCount - 1; i >= 0; i--) {
                    Transform child = container.GetChild(i);
                    // Pass the template here to keep it in the container while all other children
                    // are destroyed.
                    if (child == template) {
                        continue;
                    }
                    NGUITools.Destroy(child.gameObject);
                }
            }
            catch (Exception ex) {
                ExceptionManager.ProcessException(ex);
            }
        }
    }
}
