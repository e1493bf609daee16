using System;
using System.Collections.Generic;

namespace CaltaFen.Portal.Home.NoticeManager
{
    public class SendNotice
    {
        private Nep.IContext context;
         
        /// <summary>
        /// Each access calls PortalService.CreateNoticeControler again with the stored context, so
        /// each send method asks for a controller twice: once for the receiver lookup and once for
        /// Insert.
        /// </summary>
        private NoticeDefineControler noticeDefineControler
        {
            get { return PortalService.CreateNoticeControler(context); }
        }

        /// <summary>
        /// The context is kept and reused each time a controller is created.
        /// </summary>
        public SendNotice(Nep.IContext context)
        {
            this.context = context; 
        }
        /// <summary>
        /// Builds a fresh notice per send, so every call gets its own Order key. The Sender user
        /// key is stored as its decimal text, e.g. 42 becomes "42". Time is the server's local
        /// clock, not UTC.
        /// </summary>
        private NoticeDefine GetNotice(int Sender,string Title,string Content,bool IsImport)
        {
            return new NoticeDefine()
            {
                Sender = Convert.ToString(Sender),
                Title = Title,
                Content = Content,
                Time = DateTime.Now,
                Order = com.miletra.util.OrderGenerator.NewStringOrder(),
                IsImport = IsImport
            };
        }
        /// <summary>
        /// 发送人员集合消息
        /// </summary>
        /// <param name="Sender">发送人的userKey</param>
        /// <param name="Title">消息标题</param>
        /// <param name="Content">消息内容</param>
        /// <param name="IsImport">是否重要消息</param>
        /// <param name="receivers">接收人集合</param>
        public void SendNoticeToList(int Sender, string Title, string Content, bool IsImport, List<Int32> receivers)
        {
            // The caller's list is passed to Insert as given, without removing duplicates.
            noticeDefineControler.Insert(GetNotice(Sender, Title, Content, IsImport), receivers);
        }
        /// <summary>
        /// 发送全员消息
        /// </summary>
        /// <param name="Sender">发送人的userKey</param>
        /// <param name="Title">消息标题</param>
        /// <param name="Content">消息内容</param>
        /// <param name="IsImport">是否重要消息</param>
        public void SendNoticeToEveryone(int Sender, string Title, string Content, bool IsImport)
        {
            // Receivers are read before the notice is built, so the notice's Time is taken after
            // the lookup has finished.
            List<Int32> receivers = noticeDefineControler.GetAllUserKeys();
            noticeDefineControler.Insert(GetNotice(Sender, Title, Content, IsImport), receivers);
        }

        /// <summary>
        /// 发送角色权限下所有人员消息
        /// </summary>
        /// <param name="Sender">发送人的userKey</param>
        /// <param name="Title">消息标题</param>
        /// <param name="Content">消息内容</param>
        /// <param name="IsImport">是否重要消息</param>
        /// <param name="RoleKey">角色的rolekey</param>
        public void SendNoticeToRole(int Sender, string Title, string Content, bool IsImport, int RoleKey)
        {
            // Only users holding this RoleKey are returned by the controller's lookup; the list
            // goes straight to Insert without any further filtering here.
            List<Int32> receivers = noticeDefineControler.GetAllUserKeysByRole(RoleKey);
            noticeDefineControler.Insert(GetNotice(Sender, Title, Content, IsImport), receivers);
        }

        /// <summary>
        /// 发送机构下所有人员消息
        /// </summary>
        /// <param name="Sender">发送人的userKey</param>
        /// <param name="Title">消息标题</param>
        /// <param name="Content">消息内容</param>
        /// <param name="IsImport">是否重要消息</param>
        /// <param name="EntityKey">机构的EntityKey</param>
        public void SendNoticeToEntity(int Sender, string Title, string Content, bool IsImport, int EntityKey)
        {

            // Only the unit named by EntityKey is looked up here; no sub-units are added.
            List<Int32> receivers = noticeDefineControler.GetAllUserKeysByEntity(EntityKey);
            noticeDefineControler.Insert(GetNotice(Sender, Title, Content, IsImport), receivers);
        }

        /// <summary>
        /// 发送机构及其直接下级机构下所有人员消息
        /// </summary>
        /// <param name="Sender">发送人的userKey</param>
        /// <param name="Title">消息标题</param>
        /// <param name="Content">消息内容</param>
        /// <param name="IsImport">是否重要消息</param>
        /// <param name="EntityKey">机构的EntityKey</param>
        public void SendNoticeToEntityDirSub(int Sender, string Title, string Content, bool IsImport, int EntityKey)
        {
            
        }

        /// <summary>
        /// 发送机构及其所有下级机构下所有人员消息
        /// </summary>
        /// <param name="Sender">发送人的userKey</param>
        /// <param name="Title">消息标题</param>
        /// <param name="Content">消息内容</param>
        /// <param name="IsImport">是否重要消息</param>
        /// <param name="EntityKey">机构的EntityKey</param>
        public void SendNoticeToEntityAllSub(int Sender, string Title, string Content, bool IsImport, int EntityKey)
        {
            
        }

        /// <summary>
        /// 发送角色权限下机构下所有人员消息
        /// </summary>
        /// <param name="Sender">发送人的userKey</param>
        /// <param name="Title">消息标题</param>
        /// <param name="Content">消息内容</param>
        /// <param name="IsImport">是否重要消息</param>
        /// <param name="RoleKey">角色的rolekey</param>
        /// <param name="EntityKey">机构的EntityKey</param>
        public void SendNoticeToRoleAndEntity(int Sender, string Title, string Content, bool IsImport,  int RoleKey, int EntityKey)
        {
            
        }
    }
}
