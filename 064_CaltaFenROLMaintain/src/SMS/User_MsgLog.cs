/*
 * Serializable row of the per-user SMS report returned by the GetUserInfoInTenant overloads. It
 * holds the tenant, user, message count, cost and last send time.
 */
using System;

namespace CaltaFen.ROL.Maintain.SMS
{
    /*
     按员工统计短信发送信息
     ------------------------------------------------
     铺网    |员工       |短信条数 |短信话费 |最后发送时间
     */
    //发送短消息的员工
    //-----------------------------------------
    //发送短信的用户姓名-----铺网-----短信数量
    //-----------------------------------------
    [Serializable]
    public class User_MsgLog
    {
        public string Tenant { get; set; }                      //铺网 
        public string User { get; set; }                        //员工
        public int MsgNumber { get; set; }                      //短信数量
        public double Cost { get; set; }                        //短信通道费用
        /// <summary>
        /// A row with no send time set holds DateTime.MinValue, because the type is not nullable.
        /// </summary>
        public DateTime LastSendTime { get; set; }              //最后发送时间
    }
}
