/*
 * Serializable row of the per-tenant SMS report returned by ISendingMsg.GetTenantInfo and its
 * group variants. It holds a tenant code and title with a message count and cost.
 */
using System;

namespace CaltaFen.ROL.Maintain.SMS
{
    [Serializable]
    /*
     ------------------------
     按铺网统计短信发送信息
     ------------------------
     Tenant_MsgLog
     -------|---------|--------
     Code   |Title    |MsgNumber
     -------|---------|--------
     */
    //发送短消息的铺网
    public class Tenant_MsgLog
    {
        public string Code { get; set; }                        //铺网code
        public string Title { get; set; }                       //铺网唯一标识
        public int MsgNumber { get; set; }                      //发送短信条数
        public double Cost { get; set; }                        //发送短信话费
    }
}
