namespace CaltaFen.ROL.MsgSendingManager
{
    /// <summary>
    /// 消息接收器类型
    /// </summary>
    public enum MsgSendingType
    {
        /// <summary>
        /// 默认类型
        /// </summary>
        Default = 0,

        /// <summary>
        /// 短信消息
        /// </summary>
        Sms = 1,

        /// <summary>
        /// 邮件消息
        /// </summary>
        Email = 2,

        /// <summary>
        /// 首页公告
        /// </summary>
        HomePageNotice = 3,
        /// <summary>
        /// Sms sender: the value MessageData.SendMessage uses.
        /// </summary>
        SmsSender = 4,
        /// <summary>
        /// 短信消息 (UploadPluginManager.SendMobileMsg): the same as Sms.
        /// </summary>
        SMS = Sms,
    }
}
