/*
 * Unity component that exposes a table number as a serialized field.
 */
using UnityEngine;

namespace com.melnezo.garvibex.unity.play
{
    public class TableNoProviderMonoBehaviour : MonoBehaviour
    {
        public string TableNo;
    }
}
