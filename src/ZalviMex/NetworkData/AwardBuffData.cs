/*
 * Holds an award buff's amount and end time, parsing the millisecond time string on each read.
 */
using System;

namespace ZalviMex.NetworkData
{
    //事件buf預覽資料
    public class AwardBuffData
    {
        public string time;
        public int amount;

        public DateTime EndTime
        {
            get { return Util.DateTimeHelper.MsToDateTime(time); }
        }
    }

}
