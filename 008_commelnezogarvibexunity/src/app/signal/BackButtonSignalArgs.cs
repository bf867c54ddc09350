/*
 * Empty signal payload with no fields; only its type carries meaning.
 */
using UnityEngine;

namespace com.melnezo.garvibex.unity.app.signal
{
    public class BackButtonSignalArgs
    {
        public BackButtonSignalArgs() { }
    }
}
