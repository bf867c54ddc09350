/*
 * Marks a server-group button as the player's own group or not by pointing its texture widget at
 * one of two images and starting the image download.
 */
using com.melnezo.garvibex.unity.widgets;
using UnityEngine;

namespace com.melnezo.garvibex.unity.sever
{
    public class SeverGroupItemTemplate : MonoBehaviour
    {
        public TextureWidget WidgetActive;
        public string GroupID;
        private Color _Mycolor = new Color(0.235f, 0.235f, 0.235f, 0.06f);
        private Color _color = new Color(0.1f, 0.96f, 0.24f, 0.5f);

        private void Awake()
        {
            try
            {
               
            }
            catch (System.Exception ex)
            {
                com.melnezo.garvibex.core.share.ExceptionManager.ProcessException(ex, null);
            }
        }

        private void OnDestroy()
        {
        }

        /// <summary>
        /// True selects the actived image and false the inactive one; StartDownload runs after
        /// either so the widget loads the chosen image. Errors are passed to ExceptionManager
        /// instead of reaching the caller.
        /// </summary>
        public void SetData(bool ismygropup)
        {
            try
            {
                if (ismygropup)
                {
                    WidgetActive.Url = "bgHomeRightButtonActived.png";
                }
                else
                {
                    WidgetActive.Url = "bgHomeRightButtonInactive.png";
                }
                WidgetActive.StartDownload();
            }
            catch (System.Exception ex)
            {
                com.melnezo.garvibex.core.share.ExceptionManager.ProcessException(ex, null);
            }
        }

    }
}
