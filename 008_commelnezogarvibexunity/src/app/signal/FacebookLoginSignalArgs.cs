/*
 * Dataless signal argument; listeners react to its type alone.
 */
using UnityEngine;

namespace com.melnezo.garvibex.unity.app.signal
{
    public class FacebookLoginSignalArgs
    {
        public FacebookLoginSignalArgs() { }
    }
}
