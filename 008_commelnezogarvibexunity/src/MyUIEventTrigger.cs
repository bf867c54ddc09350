/*
 * An empty subclass of NGUI's UIEventTrigger that adds no behaviour of its own.
 */
using com.melnezo.garvibex.core.share;
using UnityEngine;

public class MyUIEventTrigger : UIEventTrigger
{
}
