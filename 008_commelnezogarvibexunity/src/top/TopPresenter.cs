/*
 * Requests the leaderboard for the POLYLINE game type from the server and hands the returned list
 * of text entries to TopView on the Unity thread. It also exposes itself through the static
 * Intance property, which TopItemTemplate reads to find the current player's account code.
 */
namespace com.melnezo.garvibex.unity.top
{
    using System;
    using com.melnezo.garvibex.core.client.network;
    using com.melnezo.garvibex.core.share;
    using com.melnezo.garvibex.unity.common.model;
    using com.melnezo.garvibex.unity.top.command;
    using DraviNex.ClientUnity.CmLib;
    using dorlavex.share;
    using System.Collections.Generic;

    public class TopPresenter : UICommandPresenter<TopView>
    {
        public TopPresenter()
        {
            this._screen = EScreen.LOBBY;
        }

        public static TopPresenter Intance { get; set; }

        public override void InitAwake(object sceneData)
        {
            // Only the first presenter to run InitAwake is stored; a later one leaves Intance
            // pointing at the earlier instance.
            if (Intance == null)
            {
                Intance = this;
            }
            base.InitAwake(sceneData);
        }

        public override void Destroy()
        {
            try
            {
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
            base.Destroy();
        }


        public void GetTopRank()
        {
            try
            {
                GetTopRankCommand command = new GetTopRankCommand(EGameType.POLYLINE);
                base.CoreNetwork.Execute<GetTopRankCommand>(command, new OnServerResponseHandler(this.OnGetTopResponsed));
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        private void OnGetTopResponsed(int resultCode, string errorCode, CommandBase originalCommand, IDictionary<short, object> responseData)
        {
            try
            {
               GetTopRankCommand command = originalCommand as GetTopRankCommand;
               // Responses for any other command type are ignored.
               if (command == null)
                   return;

                if (resultCode == 0)
               {                   
                   // The list sits in the first custom response slot; a missing slot leaves
                   // varItem null, so the view gets null, while a value of another type fails the
                   // cast and is logged by the catch.
                   short num = (short) NetworkConstants.RESPONSE_START_CUSTOM_INDEX;
                   object varItem = null;
                        short num2 = num;
                        num = (short) (num2 + 1);
                        responseData.TryGetValue(num2, out varItem);
                        List<string> listItem = (List<string>)varItem;

                        // View updates are queued onto the Unity thread.
                        RunOnUnityThread(() =>
                        {  
                            View.OnGetTopSuccess(listItem);
                        });
                        
               }
              
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }
    }
}
