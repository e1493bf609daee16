/*
 * Serializable record of one short message: sender and receiver numbers, owning tenant and module,
 * text, send status, cost and dates. ISendingMsg stores lists of it and returns it from its log
 * queries.
 */
using System;

namespace CaltaFen.ROL.Maintain.SMS
{
    [Serializable]
    public class MsgLog
    {
        private string _key;//短消息ID
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }
        private string _SendermobilePhone;//发送方
        public string SendermobilePhone
        {
            get { return _SendermobilePhone; }
            set { _SendermobilePhone = value; }
        }
        private string _GetermobilePhone;//接收方的联系方式
        public string GetermobilePhone
        {
            get { return _GetermobilePhone; }
            set { _GetermobilePhone = value; }
        }
        private string _type;
        public string Type //type 为sqldb的关键字，所以改为Type
        {
            get { return _type; }
            set { _type = value; }
        }
        public string Module//短消息所属的模块，如果铺网登录
        {
            get; set;
        }
        public string Tenant//短消息所属的铺网
        {
            get; set;
        }
        public string Receiver {get; set;}//发送短消息的用户，及短信是哪个用户发的
        public string UserName {get; set;}//短信接收人姓名
        public string MsgContent {get; set;}//短信内容
        public int QFTS { get; set; }//当短信内容为汉字时，短信的签发条数
        public string FailName { get; set; }//当短信发送失败时，失败的原因
        /// <summary>
        /// This is not nullable, so an entry whose date was never set holds DateTime.MinValue; the
        /// same holds for Lastsendingdate.
        /// </summary>
        public DateTime SendingDate { get; set; }//短信发送时间
        private string _status;
        /// <summary>
        /// Kept as a string; GetLogByStatus and GetLogByDate also take the status as a string to
        /// filter on.
        /// </summary>
        public string Status
        {
            get { return _status; }
            set { _status = value; }
        }//短信的发送状态
        private double _cost;
        public double Cost
        {
            get { return _cost; }
            set { _cost = value; }
        }//发送短信的话费
        public int Cgts { get; set; }//计算话费中使用的参考量，
        public DateTime Lastsendingdate { get; set; }//历史纪念日发送日期 
    }
}
