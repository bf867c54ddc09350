/*
 * Fills one row of the server list with index, code, name and delay, and turns its change-server
 * button off for the player's current server and on for the others. A click rebuilds a minimal
 * entry from the labels and sends it on the ChageSeverClickEventSignalArgs signal, which SeverView
 * listens to.
 */
using UnityEngine;

namespace com.melnezo.garvibex.unity.sever
{
    public class SeverItemTemplate : MonoBehaviour
    {
        
        public UILabel lbIndex;
        public UILabel lbSeverCode;
        public UILabel lbSeverName;
        public UILabel lbDelayTime;
        public UISprite sprite;
        public GameObject buttonChaneSever;
        private Color _Mycolor = new Color(1f, 1f, 1f, 1f);
        private Color _color = new Color(0.1f, 0.96f, 0.24f, 0.5f);

        private void OnDestroy()
        {
          
        }


        /// <summary>
        /// Index is shown as passed, and a DelayTime of 120 shows as "120 ms". For the current
        /// server the event trigger, collider and click animation are disabled and the button is
        /// styled silver; otherwise all three are enabled and it is styled orange.
        /// </summary>
        public void SetData(ItemData data, int Index,bool mySever)
        {
            try
            {
                lbIndex.text = Index.ToString();
                lbSeverCode.text = data.SeverCode;
                lbSeverName.text = data.SeverName;
                lbDelayTime.text = data.DelayTime + " ms";
                
                if (mySever)
                {
                    buttonChaneSever.GetComponent<UIEventTrigger>().enabled = false;
                    buttonChaneSever.GetComponent<BoxCollider>().enabled = false;
                    buttonChaneSever.GetComponent<MyButton>().ButtonStyle = MyButton.MyButtonStyle.SILVER;
                    buttonChaneSever.GetComponent<com.melnezo.garvibex.unity.widgets.ButtonAnimationOnClick>().enabled = false;

                }
                else
                {
                    buttonChaneSever.GetComponent<UIEventTrigger>().enabled = true;
                    buttonChaneSever.GetComponent<BoxCollider>().enabled = true;
                    buttonChaneSever.GetComponent<MyButton>().ButtonStyle = MyButton.MyButtonStyle.ORANGE;
                    buttonChaneSever.GetComponent<com.melnezo.garvibex.unity.widgets.ButtonAnimationOnClick>().enabled = true;
                }

            }
            catch (System.Exception ex)
            {
                com.melnezo.garvibex.core.share.ExceptionManager.ProcessException(ex, null);
            }
        }

        /// <summary>
        /// Only code and name come from the labels; the other fields are empty strings and zeros,
        /// so a listener can rely on SeverCode alone.
        /// </summary>
        public void OnClicked()
        {
            ItemData itemdat = new ItemData();
            itemdat.Set(lbSeverCode.text, lbSeverName.text, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, 0, 0);

            com.melnezo.garvibex.core.share.signal.SignalManager.GetSignal<ChageSeverClickEventSignalArgs>()
                .Dispatch(new ChageSeverClickEventSignalArgs { Itemdata = itemdat });
        } 
    }
}
