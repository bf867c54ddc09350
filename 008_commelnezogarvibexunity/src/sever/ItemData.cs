/*
 * Holds one server-list entry: code, name, group, several addresses and a URL, an active flag and
 * a measured delay, all set only through Set or SetDelayTime. Set and SetDelayTime return the same
 * object so calls can chain, and Clone builds a new object with the same nine values.
 */
using System;

namespace com.melnezo.garvibex.unity.sever
{
    public class ItemData
    {
        public ItemData()
        {

        }
        public String SeverCode { get; private set; }
        public string SeverName { get; private set; }
        public string GroupID { get; private set; }
        public string CoreAddr { get; private set; }
        public string PingAddr { get; private set; }
        public string XSysAddr { get; private set; }
        public string WSUrl { get; private set; }
        public int DelayTime { get; private set; }
        public int FlagActive { get; private set; }

        /// <summary>
        /// Builds a separate object with the same values, so a later SetDelayTime on the copy
        /// leaves this one unchanged.
        /// </summary>
        public ItemData Clone()
        {
            ItemData item = new ItemData();
            item.Set(this.SeverCode, this.SeverName, this.GroupID, CoreAddr, PingAddr, XSysAddr, WSUrl, FlagActive,DelayTime);
            return item;
        }

        /// <summary>
        /// The argument order puts flagActive before delayTime, the reverse of the property order
        /// above.
        /// </summary>
        public ItemData Set(string severCode, string severName, string groupID, string coreAddr, string pingAddr, string xSysAddr, string ưSUrl, int flagActive,int delayTime)
        {
            this.SeverCode = severCode;
            this.SeverName = severName;
            this.GroupID = groupID;
            this.CoreAddr = coreAddr;
            this.PingAddr = pingAddr;
            this.XSysAddr = xSysAddr;
            this.WSUrl = ưSUrl;
            this.FlagActive = flagActive;
            this.DelayTime = delayTime;
            return this;
        }

        public ItemData SetDelayTime(int delayTime)
        {
            this.DelayTime = delayTime;
            return this;
        }

    }
}
