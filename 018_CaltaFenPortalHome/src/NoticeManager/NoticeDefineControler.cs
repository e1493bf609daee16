/*
 * Stores system notices in SYS_HOMENOTICE, plus per-user state in SYS_HOMENOTICELINK: one link row
 * per receiver, holding read and deleted flags. Insert writes the notice and then one link row per
 * receiver; receiver keys come from the SYS_USERS, SYS_USERSLINK and SYS_USERENTITYLINK lookups at
 * the end of the class. A user's Delete only sets ISDELETED on that user's link, while
 * DeleteFromDB removes the notice row itself. Most lists sort by sender and then newest time,
 * while FindAllNotDelByUser puts unread notices first.
 */
using System;
using System.Linq;
using CaltaFen.Nep;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;
namespace CaltaFen.Portal.Home.NoticeManager
{
    /// <summary>
    /// 系统通知操作器
    /// </summary>
    public class NoticeDefineControler : ControlerBase
    {
        internal NoticeDefineControler(IContext context)
            : base(context)
        {
        }

        /// <summary>
        /// No id goes into this dictionary; Insert adds HN_ID after building it.
        /// </summary>
        private Dictionary<string, object> CreateNoticeDict(NoticeDefine notice)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict["HN_SENDER"] = notice.Sender;
            dict["HN_TITLE"] = notice.Title;
            dict["HN_CONTENT"] = notice.Content;
            dict["HN_TIME"] = notice.Time;
            dict["HN_ORDER"] = notice.Order;
            dict["HN_ISIMPORT"] = notice.IsImport;
            return dict;
        }

        private static NoticeDefine GenerateNotice(IDataReader dr)
        {
            NoticeDefine result = new NoticeDefine();
            result.Id = ObjToString(dr["HN_ID"]);
            if (string.IsNullOrEmpty(result.Id))
                throw new NullReferenceException("主键不能为空！");
            result.Sender = ObjToString(dr["HN_SENDER"]);
            result.Title = ObjToString(dr["HN_TITLE"]);
            result.Content = ObjToString(dr["HN_CONTENT"]);
            result.Time = ObjToTime(dr["HN_TIME"]);
            result.Order = ObjToString(dr["HN_ORDER"]);
            result.IsImport = ObjToBool(dr["HN_ISIMPORT"]);
            return result;
        }

        /// <summary>
        /// Maps a link row; the flags go through ObjToBool, so the text "0" written by Insert is
        /// read back here.
        /// </summary>
        private static NoticeLinkDefine GenerateNoticeLink(IDataReader dr)
        {
            NoticeLinkDefine result = new NoticeLinkDefine();
            result.UserID = ObjToString(dr["USERKEY"]);
            result.NoticeID = ObjToString(dr["NOTICEKEY"]);
            result.IsDeleted = ObjToBool(dr["ISDELETED"]);
            result.IsRead = ObjToBool(dr["ISREAD"]);
            return result;
        }

        /// <summary>
        /// 插入指定的系统通知
        /// </summary>
        /// <param name="notice">待添加的系统通知</param>
        /// <param name="Receivers">系统通知配置的信息接收对象</param>
        /// <returns>输出的唯一标识</returns>
        public string Insert(NoticeDefine notice, List<int> Receivers)
        {
            Dictionary<string, object> dict = CreateNoticeDict(notice);
            // The generated key is stored in the dictionary and kept in NoticeId for the link
            // rows; notice.Id itself is not set.
            object NoticeId = dict["HN_ID"] = GenerrateKey();
            Insert("SYS_HOMENOTICE", dict);
            // One dictionary is reused for every receiver, and only USERKEY changes per pass.
            // Receivers [3, 7] give two rows with the same NOTICEKEY, USERKEY "3" and "7", and
            // both flags "0". An empty list writes the notice but no links. A repeated key writes
            // a repeated link row.
            Dictionary<string, object> linkDict = new Dictionary<string, object>();
            linkDict["NOTICEKEY"] = NoticeId;
            linkDict["ISDELETED"] = Convert.ToString(0);
            linkDict["ISREAD"] = Convert.ToString(0);
            foreach (int receiver in Receivers)
            {
                linkDict["USERKEY"] = Convert.ToString(receiver);
                Insert("SYS_HOMENOTICELINK", linkDict);
            }
            return NoticeId as string;
        }

        /// <summary>
        /// 查询全部系统通知
        /// </summary>
        public List<NoticeDefine> FindAll()
        {
            List<NoticeDefine> list = new List<NoticeDefine>();
            using (IDataReader dr = ExecuteReader("select * from SYS_HOMENOTICE order by HN_SENDER,HN_TIME desc"))
            {
                while (dr.Read())
                {
                    list.Add(GenerateNotice(dr));
                }
            }
            return list;
        }

        /// <summary>
        /// 查询某用户的全部系统通知
        /// </summary>
        public List<NoticeDefine> FindAllByUser(string userId)
        {
            List<NoticeDefine> list = new List<NoticeDefine>();
            // Unlike the next two queries, this one does not look at ISDELETED, so notices the
            // user has deleted are included.
            using (IDataReader dr = ExecuteReader("select * from SYS_HOMENOTICE where HN_ID in (select NOTICEKEY from sys_homenoticelink where USERKEY = {0}) order by HN_SENDER,HN_TIME desc",userId))
            {
                while (dr.Read())
                {
                    list.Add(GenerateNotice(dr));
                }
            }
            return list;
        }

        /// <summary>
        /// 查询某用户所有未被删除的系统通知
        /// </summary>
        public List<NoticeDefine> FindAllNotDelByUser(string userId)
        {
            List<NoticeDefine> list = new List<NoticeDefine>();
            // Joins each notice to this user's link, drops deleted links, and lists unread (ISREAD
            // 0) before read, newest first within each.
            using (IDataReader dr = ExecuteReader("select a.* from SYS_HOMENOTICE a,sys_homenoticelink b where b.userkey = {0} and b.isdeleted = 0 and a.hn_id = b.noticekey order by b.isread asc,a.hn_time desc", userId))
            {
                while (dr.Read())
                {
                    list.Add(GenerateNotice(dr));
                }
            }
            return list;
        }

        /// <summary>
        /// 查询某用户某一类消息（已读/未读）的系统通知
        /// </summary>
        public List<NoticeDefine> FindReadOrNotByUser(string userId, int readMark)
        {
            List<NoticeDefine> list = new List<NoticeDefine>();
            // readMark is compared directly with ISREAD, which this class sets to 0 (unread) or 1
            // (read); deleted links are excluded.
            using (IDataReader dr = ExecuteReader("select * from SYS_HOMENOTICE where HN_ID in (select NOTICEKEY from sys_homenoticelink where USERKEY = {0} and ISDELETED = 0 and ISREAD = {1}) order by HN_SENDER,HN_TIME desc",userId,readMark))
            {
                while (dr.Read())
                {
                    list.Add(GenerateNotice(dr));
                }
            }
            return list;
        }

        /// <summary>
        /// 根据ID查询指定的系统通知
        /// </summary>
        public NoticeDefine FindById(string id)
        {
            NoticeDefine notice = null;
            // The last matching row is returned, or null when none matches.
            using (IDataReader dr = ExecuteReader("select * from SYS_HOMENOTICE where HN_ID = {0}", id))
            {
                while (dr.Read())
                {
                    notice = GenerateNotice(dr);
                }
            }
            return notice;
        }

        /// <summary>
        /// 删除（将指定用户的系统通知标记为已删除）
        /// </summary>
        /// <param name="NoticeId">系统通知标识</param>
        /// <param name="UserId">用户标识</param>
        public void Delete(string NoticeId, string UserId)
        {
            // Only this user's link is flagged; the notice row and other users' links stay
            // unchanged.
            ExecuteQuery("update SYS_HOMENOTICELINK set ISDELETED = 1 where NOTICEKEY = {0} and USERKEY = {1}", NoticeId, UserId);
        }

        /// <summary>
        /// 后台删除公告
        /// </summary>
        public void DeleteFromDB(string id)
        {
            // Removes the notice row only. Its link rows remain, but the IN and join queries above
            // no longer return the notice.
            ExecuteQuery("delete from SYS_HOMENOTICE  where HN_ID ={0}", id);
        }

        /// <summary>
        /// 检查是否已读
        /// </summary>
        public bool QueryIsRead(string NoticeId, string UserId)
        {
            NoticeLinkDefine link = null;
            // If several link rows match the pair, the flag of the last one read is returned.
            using (IDataReader dr = ExecuteReader("select * from SYS_HOMENOTICELINK where USERKEY = {0} and NOTICEKEY = {1}", UserId, NoticeId))
            {
                while (dr.Read())
                {
                    link = GenerateNoticeLink(dr);
                }
            }
            return link.IsRead;
        }

        /// <summary>
        /// 检查是否已从消息管理中删除
        /// </summary>
        public bool QueryIsDeleted(string NoticeId, string UserId)
        {
            NoticeLinkDefine link = null;
            using (IDataReader dr = ExecuteReader("select * from SYS_HOMENOTICELINK where USERKEY = {0} and NOTICEKEY = {1}", UserId, NoticeId))
            {
                while (dr.Read())
                {
                    link = GenerateNoticeLink(dr);
                }
            }
            return link.IsDeleted;
        }

        /// <summary>
        /// 在已读/未读间切换系统通知的阅读状态
        /// </summary>
        public void UpdateIsRead(string NoticeId, string UserId)
        {
            // Reads the current flag and then writes its opposite in a second statement: false
            // becomes 1, true becomes 0, applied to every link row of the pair.
            bool isRead = QueryIsRead(NoticeId, UserId);
            if (isRead == false)
                ExecuteQuery("update SYS_HOMENOTICELINK set ISREAD = 1 where USERKEY = {0} and NOTICEKEY = {1}", UserId, NoticeId);
            else
                ExecuteQuery("update SYS_HOMENOTICELINK set ISREAD = 0 where USERKEY = {0} and NOTICEKEY = {1}", UserId, NoticeId);
        }

        /// <summary>
        /// 标记为已读
        /// </summary>
        public void MarkIsRead(string NoticeId, string UserId)
        {
            // Sets the flag to 1 whatever it was, so repeated calls leave it at 1.
            ExecuteQuery("update SYS_HOMENOTICELINK set ISREAD = 1 where USERKEY = {0} and NOTICEKEY = {1}", UserId, NoticeId);
        }

        /// <summary>
        /// 通过用户名得到用户标识
        /// </summary>
        public int FindIdByUserName(string name)
        {
            // Returns 0 when no user has this code; otherwise the UKEY of the last matching row.
            int id = 0;
            using (IDataReader dr = ExecuteReader("select * from SYS_USERS where UCODE = {0}", name))
            {
                while (dr.Read())
                {
                    id = ControlerBase.ObjToInt(dr["UKEY"]);
                }
            }
            return id;
        }

        /// <summary>
        /// 通过用户标识得到用户名
        /// </summary>
        public string FindUserNameById(string id)
        {
            // Returns an empty string when no user has this key.
            string name = string.Empty;
            using (IDataReader dr = ExecuteReader("select * from SYS_USERS where UKEY = {0}", id))
            {
                while (dr.Read())
                {
                    name = ControlerBase.ObjToString(dr["UTITLE"]);
                }
            }
            return name;
        }

        /// <summary>
        /// 获取所有用户的Key
        /// </summary>
        public List<int> GetAllUserKeys()
        {
            List<int> list = new List<int>();
            // Lists every user key in descending order, in the List<int> form that Insert takes as
            // its receivers.
            using (IDataReader dr = ExecuteReader("select UKEY from SYS_USERS order by UKEY desc"))
            {
                while (dr.Read())
                {
                    list.Add(ControlerBase.ObjToInt(dr["UKEY"]));
                }
            }
            return list;
        }

        /// <summary>
        /// 获取指定角色的用户Key
        /// </summary>
        public List<int> GetAllUserKeysByRole(int RoleKey)
        {
            List<int> list = new List<int>();
            // distinct lists a user linked to the role more than once only once.
            using (IDataReader dr = ExecuteReader("select distinct ULUKEY from SYS_USERSLINK where ULRKEY = {0} order by ULUKEY desc", RoleKey))
            {
                while (dr.Read())
                {
                    list.Add(ControlerBase.ObjToInt(dr["ULUKEY"]));
                }
            }
            return list;
        }

        /// <summary>
        /// 获取指定组织实体的用户Key
        /// </summary>
        public List<int> GetAllUserKeysByEntity(int EntityKey)
        {
            // distinct lists each user key once, in descending order.
            List<int> list = new List<int>();
            // UELEKEY holds the unit key as text, so the key is compared as its decimal text.
            using (IDataReader dr = ExecuteReader("select distinct UELUKEY from SYS_USERENTITYLINK where UELEKEY = {0} order by UELUKEY desc", Convert.ToString(EntityKey)))
            {
                while (dr.Read())
                {
                    list.Add(ControlerBase.ObjToInt(dr["UELUKEY"]));
                }
            }
            return list;
        }

    }
}
