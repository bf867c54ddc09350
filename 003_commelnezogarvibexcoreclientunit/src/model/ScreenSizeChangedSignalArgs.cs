/*
 * Empty payload type for the screen-size-changed signal; it carries no data.
 */
namespace com.melnezo.garvibex.core.client.unity.model
{
    public class ScreenSizeChangedSignalArgs
    {
    }
}
