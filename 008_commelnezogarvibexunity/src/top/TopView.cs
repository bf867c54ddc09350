/*
 * Shows the top-rank list and returns to the screen it was opened from. Each time it is revealed
 * it asks TopPresenter for the ranking; the reply comes back through OnGetTopSuccess, which clears
 * the grid, builds a row per valid entry and then shows the grid. The TopData passed as scene data
 * is kept in a static field that the back button uses to pick the previous scene and its data.
 */
namespace com.melnezo.garvibex.unity.top
{
    using System;
    using com.melnezo.garvibex.core.share;
    using com.melnezo.garvibex.core.share.signal;
    using com.melnezo.garvibex.core.client.unity;
    using com.melnezo.garvibex.unity.app;
    using com.melnezo.garvibex.unity.common.model;
    using com.melnezo.garvibex.unity.room;
    using com.melnezo.garvibex.unity.widgets;
    using DraviNex.ClientUnity.CmLib;
    using UnityEngine;
    using System.Collections.Generic;

    public class TopView : UICommandView<TopPresenter>
    {
        public string CharacterID;

        public GameObject TopItemTemplate;

        public GameObject GridContain;

        private static Dictionary<string, ItemData> _dicTopRank;

        private static TopData _TopData;

        protected override void InitAwake(object sceneData)
        {
            try
            {
                // Null when the scene data is not a TopData; OnBackButtonClicked reads both its
                // fields.
                _TopData = sceneData as TopData;
                // Removing before adding keeps one registration of OnItemClicked even if InitAwake
                // runs again.
                SignalManager.GetSignal<ItemClickEventSignalArgs>().RemoveListener(OnItemClicked);   
                SignalManager.GetSignal<ItemClickEventSignalArgs>().AddListener(OnItemClicked);
                // The grid stays hidden until OnGetTopSuccess has filled it.
                NGUITools.SetActive(GridContain, false);
                base.InitAwake(sceneData);
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        protected override void OnRevealed(object sceneData)
        {
            base.OnRevealed(sceneData);
            try
            {
                Presenter.GetTopRank();
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        protected override void Destroy()
        {
            try
            {
                SignalManager.GetSignal<ItemClickEventSignalArgs>().RemoveListener(OnItemClicked);
                SignalManager.RemoveSignal<ItemClickEventSignalArgs>();
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
            base.Destroy();
        }

        private void OnItemClicked(ItemClickEventSignalArgs[] args)
        {
            try
            {
                if (!AppView.HasClick())
                    return;

                if (args== null || args.Length <= 0 || args[0] == null)
                    return;

                if (args[0].Itemdata == null)
                    return;

                ItemData data = args[0].Itemdata;
                // Only the clicked entry's avatar index is kept, as text.
                CharacterID= data.AvatarIdex.ToString();
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }


        public void GetTopRank()
        {
            Presenter.GetTopRank();
        }

        public void OnGetTopSuccess(List<string> listItem)
        {
            // Replies with fewer than 20 entries are dropped whole, leaving the previous rows and
            // grid visibility unchanged.
            if (listItem == null || listItem.Count < 20)
                return;

            ItemData data = new ItemData();

            // Unity destroys these old rows at the end of the frame, not at once.
            foreach (Transform child in GridContain.transform)
                UnityEngine.Object.Destroy(child.gameObject);

            for (int i = 0; i < listItem.Count; i++)
            {
                // An entry such as "a|b|c|d|e|f|g|h" splits into eight fields passed in order to
                // Set; entries with fewer fields are skipped and any past the eighth are ignored.
                string[] line = listItem[i].Split('|');
                if (line.Length < 8)
                    continue;

                data.Set(line[0], line[1], line[2], line[3], line[4], line[5], line[6], line[7]);

                // The template object itself is filled, and NGUITools.AddChild then instantiates a
                // copy of it under the grid, so each row carries the values set just before.
                GameObject _tem = TopItemTemplate;
                _tem.GetComponent<TopItemTemplate>().SetData(data);
                NGUITools.AddChild(GridContain, _tem);
            }

            NGUITools.SetActive(GridContain, true);
        }

        public void OnBackButtonClicked()
        {
            if (!AppView.HasClick())
                return;

            SceneManagerUtils.GotoScene(_TopData.PreviousScens, overlay: true, history: true, sceneData: _TopData.Obj);
        }
    }
}
