/*
 * Holds inspector stage settings, with StageID defaulting to -1, and an empty click handler.
 */
using UnityEngine;

namespace com.melnezo.garvibex.unity.shop
{
    public class OfflineButton : MonoBehaviour
    {
        public string StageName;
        public bool IsStart;
        public int StageID = -1;

        public void OnClicked()
        {
        }
    }
}
