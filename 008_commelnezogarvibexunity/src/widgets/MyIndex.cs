/*
 * Holds one public integer on a GameObject, editable in the inspector.
 */
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets
{
    public class MyIndex : MonoBehaviour
    {
        public int Index;

    }
}
