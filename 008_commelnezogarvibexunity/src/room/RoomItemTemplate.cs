/*
 * Shows one room in a list and opens the Table scene for it when clicked. SetData copies a
 * RoomData into the labels and into plain fields, and OnClicked rebuilds a RoomData from those
 * labels and fields to pass on as scene data.
 */
namespace com.melnezo.garvibex.unity.room
{
    using System;
    using dorlavex.share;
    using com.melnezo.garvibex.core.client.unity;
    using com.melnezo.garvibex.core.share;
    using UnityEngine;

    public class RoomItemTemplate : MonoBehaviour
    {
        public UISprite RoomIcon;
        public UILabel RoomID;
        public UILabel RoomName;
        public UILabel TableCount;
        public long CurrentTable;
        public long MaxTable;
        public string Gametype;
  
        void Awake()
        {
            try
            {
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        void OnDestroy()
        {
        }


        public void SetData(RoomData data)
        {
                    try
            {
                if (data == null)
                    return;

                RoomID.text = data.RoomId;
                RoomName.text = data.RoomName;
                // Shows counts as current/max, e.g. 3 and 10 give "3/10".
                TableCount.text = data.CurrentTable + "/" + data.MaxTable;
                CurrentTable = data.CurrentTable;
                MaxTable = data.MaxTable;
                // Stored as text so OnClicked can turn it back into an EGameType with
                // EGameType.Parse.
                Gametype = data.Gametype.ToString();
            }        
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        public void OnClicked()
        {
            RoomData data = new RoomData();
            data.Set(EGameType.Parse(Gametype), RoomID.text, RoomName.text, CurrentTable, MaxTable);
            // Opens Table as an overlay recorded in history, with the rebuilt RoomData as its
            // scene data.
            SceneManagerUtils.GotoScene("Table", overlay: true, history: true, sceneData: data);
        }
    }
}
