namespace CaltaFen.ROL.MsgSendingManager
{
    /// <summary>
    /// Per-recipient data handed to senders. The constructor sets every string to empty, so a
    /// missing phone number or e-mail address reads as "" rather than null.
    /// </summary>
    public class MsgSendingParam
    {
        /// <summary>
        /// 被发送人姓名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 被发送人ID
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// 发送方姓名
        /// </summary>
        public string CurrentUserTitle { get; set; }

        /// <summary>
        /// 发送方姓名
        /// </summary>
        public string CurrentUserName { get; set; }

        /// <summary>
        /// 被发送方单位名称
        /// </summary>
        public string EntityName { get; set; }

        /// <summary>
        /// 发送方单位名称
        /// </summary>
        public string CurrentEntityName { get; set; }

        /// <summary>
        /// 发送内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 邮件地址
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>
        public string PhoneNumber { get; set; }

        /// <summary>
        /// 消息标题
        /// </summary>
        public string MsgTitle { get; set; }

        /// <summary>
        /// Every string property is set to empty, and UserId is set to 0.
        /// </summary>
        public MsgSendingParam()
        {
            UserName = CurrentUserTitle = CurrentUserName = EntityName = CurrentEntityName = Content = Email = PhoneNumber = MsgTitle = string.Empty;
            UserId = 0;
        }
    }
}
