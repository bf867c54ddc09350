/*
 * Button component carrying a stage name, a stage ID (defaulting to -1) and a start flag.
 */
namespace com.melnezo.garvibex.unity.room
{
    using UnityEngine;

    public class OfflineButton : MonoBehaviour
    {
        public string StageName;
        public int StageID = -1;
        public bool IsStart;

        public void OnClicked()
        {
        }
    }
}
