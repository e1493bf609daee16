using System;
using System.Linq.Expressions;
namespace CaltaFen.Portal.Home.NoticeManager
{
    /// <summary>
    /// 单条系统通知除消息内容外的所有信息
    /// </summary>
    [Serializable]
    public class NoticeLinkDefine
    {
        /// <summary>
        /// 获取或设置用户标识
        /// </summary>
        public string UserID { get; set; }

        /// <summary>
        /// 获取或设置系统通知标识
        /// </summary>
        public string NoticeID { get; set; }

        /// <summary>
        /// 获取或设置标记是否已删除
        /// </summary>
        public bool IsDeleted { get; set; }
        
        /// <summary>
        /// 获取或设置标记是否已读
        /// </summary>
        public bool IsRead { get; set; }

    }
}
