/*
 * Holds four float insets, one for each edge.
 */
namespace com.melnezo.garvibex.unity.common.ui
{
    class Padding
    {
        public float Left, Right, Top, Bottom;
    }
}
