/*
 * Runtime facade for the topic bank. Each topic, topic group and topic-group link operation is
 * passed straight to one of three DAOs, with no caching or checks of its own. New IDs come from
 * per-table sequences in TopicTableProvider. CreateTopicDefine and CreateTopicGroup therefore
 * return in-memory objects that already hold an ID for InsertTopicDefine or InsertTopicGroup to
 * store. Topic reads and deletes are addressed by topic ID together with a verify ID.
 */
using System.Collections.Generic;

using CaltaFen.ROL.Survey.Definition;
using CaltaFen.ROL.Survey.DAO;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.StaticNames;
using System.Xml.XPath;
using CaltaFen.Nep.Exceptions;
using CaltaFen.ROL.Survey.Paras;
using CaltaFen.Nep.DA;
using CaltaFen.Framework.Common;
using System.Data.OleDb;

namespace CaltaFen.ROL.Survey.Controllers
{
    /// <summary>
    /// 使用调查的题库数据接口
    /// </summary>
    public class RunTimeTopicDataCtrl : IRunTimeTopicDataCtrl
    {
        /// <summary>
        /// 题目DAO
        /// </summary>
        private ITopicDAO m_TopicDAO;

        /// <summary>
        /// 题组DAO
        /// </summary>
        private ITopicGroupDAO m_TopicGroupDAO;

        /// <summary>
        /// 题目-题组关系DAO
        /// </summary>
        private ITopicGroupLinkDAO m_TopicGroupLinkDAO;

        /// <summary>
        /// Each instance builds its own three DAOs; nothing is shared between controller instances.
        /// </summary>
        public RunTimeTopicDataCtrl()
        {
            m_TopicDAO = new TopicDAO();
            m_TopicGroupDAO = new TopicGroupDAO();
            m_TopicGroupLinkDAO = new TopicGroupLinkDAO();
        }
        /// <summary>
        /// 取得下一个题目ID
        /// </summary>
        /// <returns></returns>
        public int GetNextTopicId()
        {
            // Advances the topic sequence, so the ID is consumed even if nothing is inserted.
            // Calling this and then CreateTopicDefine uses up two IDs.
            int nextId = TopicTableProvider.GetSeqValueForNext(TopicTableType.pt_Topic);
            return nextId;
        }

        /// <summary>
        /// 创建题目对象
        /// 并是创建的题目对象包含唯一的ID
        /// </summary>
        /// <returns></returns>
        public TopicDefine CreateTopicDefine()
        {
            // Draws from the same topic sequence as GetNextTopicId. The object exists only in
            // memory until InsertTopicDefine stores it.
            return new TopicDefine { ID = TopicTableProvider.GetSeqValueForNext(TopicTableType.pt_Topic) };
        }

        /// <summary>
        /// 添加一个题目
        /// </summary>
        /// <param name="topicDefine"></param>
        /// <param name="needVerify">是否需要备份</param>
        public int InsertTopicDefine(TopicDefine topicDefine, bool needVerify)
        {
            // needVerify and the returned number are passed through exactly as the DAO takes and
            // gives them.
            return m_TopicDAO.InsertTopicDefine(topicDefine, needVerify);
        }

        /// <summary>
        /// 更新一个题
        /// </summary>
        /// <param name="topicDefine"></param>
        public void UpdateTopicDefine(TopicDefine topicDefine)
        {
            // The verify code is taken from the object itself rather than from a separate
            // argument, so it must be set on the object before the update.
            m_TopicDAO.UpdateTopicDefine(topicDefine, topicDefine.VerifyCode);
        }

        /// <summary>
        /// 删除已经备份的题目记录
        /// </summary>
        /// <param name="topicId"></param>
        public void DeleteVerifyedTopicDefine(int topicId)
        {
            m_TopicDAO.DeleteVerifyedTopicDefine(topicId);
        }

        /// <summary>
        /// 删除未备份的题目记录
        /// </summary>
        /// <param name="topicId"></param>
        /// <param name="verifyId"></param>
        public void DeleteNotVerifyedTopicDefine(int topicId, int verifyId)
        {
            // Needs the verify ID as well as the topic ID; DeleteVerifyedTopicDefine takes the
            // topic ID alone.
            m_TopicDAO.DeleteNotVerifyedTopicDefine(topicId, verifyId);
        }

        /// <summary>
        /// 查询一个题
        /// </summary>
        /// <param name="topicId"></param>
        /// <returns></returns>
        public TopicDefine QueryTopicById(int topicId, int verifyId)
        {
            return m_TopicDAO.QueryTopicById(topicId, verifyId);
        }

        /// <summary>
        /// 查询一个验收过的题
        /// </summary>
        /// <param name="topicId"></param>
        /// <returns></returns>
        public TopicDefine QueryTopicByIdVerifyed(int topicId)
        {
            // Same lookup as QueryTopicById, with the verify ID fixed at 0.
            return m_TopicDAO.QueryTopicById(topicId, 0);
        }

        public List<TopicDefine> GetAllTopicDefines()
        {
            return m_TopicDAO.GetAllTopicDefines();
        }

        public List<TopicDefine> GetAllTopicDefines(bool needVerify)
        {
            // needVerify is forwarded unchanged to the matching DAO overload.
            return m_TopicDAO.GetAllTopicDefines(needVerify);
        }

        /// <summary>
        /// 获取不含有BinaryData的所有题目
        /// </summary>
        /// <returns></returns>
        public List<TopicDefine> GetAllTopicDefinesExceptBinaryData()
        {
            return m_TopicDAO.GetAllTopicDefinesExceptBinaryData();
        }

        #region ITopicGroupCtrl Members
        /// <summary>
        /// 创建一个新的题组
        /// 创建一个包含了ID的题组
        /// </summary>
        /// <returns></returns>
        public TopicGroupDefine CreateTopicGroup()
        {
            // The ID is drawn from the pt_TopicGroup sequence, not the topic sequence.
            int nextId = TopicTableProvider.GetSeqValueForNext(TopicTableType.pt_TopicGroup);
            return new TopicGroupDefine { ID = nextId };
        }

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="topicGroup"></param>
        /// <returns></returns>
        public int InsertTopicGroup(TopicGroupDefine topicGroup)
        {
            return m_TopicGroupDAO.InsertTopicGroup(topicGroup);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="topicGroup"></param>
        public void UpdateTopicGroup(TopicGroupDefine topicGroup)
        {
            m_TopicGroupDAO.UpdateTopicGroup(topicGroup);
        }

        /// <summary>
        /// 删除一个题组
        /// 删除其下的题组与题目关系
        /// 删除其下的子题组
        /// </summary>
        /// <param name="topicGroupId"></param>
        public void DeleteTopicGroup(int topicGroupId)
        {
            // Any removal of links and child groups happens inside the DAO; this controller makes
            // a single call.
            m_TopicGroupDAO.DeleteTopicGroup(topicGroupId);
        }

        /// <summary>
        /// 删除所有的题组
        /// </summary>
        public void DeleteAllTopicGroup()
        {
            m_TopicGroupDAO.DeleteAllTopicGroup();
        }

        /// <summary>
        /// 查询题组
        /// </summary>
        /// <param name="topicGroupId"></param>
        /// <returns></returns>
        public TopicGroupDefine QueryTopicGroup(int topicGroupId)
        {
            return m_TopicGroupDAO.QueryTopicGroup(topicGroupId);
        }

        /// <summary>
        /// 查询根级题组
        /// </summary>
        /// <returns></returns>
        public List<TopicGroupDefine> GetRootTopicGroups()
        {
            return m_TopicGroupDAO.GetRootTopicGroups();
        }

        /// <summary>
        /// 查询下级题组
        /// </summary>
        /// <param name="topicGroupId"></param>
        /// <returns></returns>
        public List<TopicGroupDefine> GetChildTopicGroups(int topicGroupId)
        {
            return m_TopicGroupDAO.GetChildTopicGroups(topicGroupId);
        }

        /// <summary>
        /// 查询所有的题组
        /// </summary>
        /// <returns></returns>
        public List<TopicGroupDefine> GetAllTopicGroups()
        {
            return m_TopicGroupDAO.GetAllTopicGroups();
        }
        #endregion

        #region ITopicGroupLinkCtrl Members

        /// <summary>
        /// 将题目加入题组
        /// </summary>
        /// <param name="topicId"></param>
        /// <param name="topicGroupId"></param>
        public void AddTopicToGroup(int topicId, int topicGroupId)
        {
            // Only the relation is written here; the topic and the group are neither created nor
            // checked by this controller.
            m_TopicGroupLinkDAO.AddTopicToGroup(topicId, topicGroupId);
        }

        /// <summary>
        /// 将题目从题组中清除
        /// </summary>
        /// <param name="topicId"></param>
        /// <param name="topicGroupId"></param>
        public void RemoveTopicFromGroup(int topicId, int topicGroupId)
        {
            m_TopicGroupLinkDAO.RemoveTopicFromGroup(topicId, topicGroupId);
        }

        /// <summary>
        /// 获取所有题组下的题目对象
        /// </summary>
        /// <returns></returns>
        public List<TopicDefine> GetTopicsInGroup(int topicGroupId, bool isRecursive)
        {
            return m_TopicGroupLinkDAO.GetTopicsInGroup(topicGroupId, isRecursive);
        }


        /// <summary>
        /// 获取所有题组下的题目对象 不包含BinaryData
        /// </summary>
        /// <param name="topicGroupId">topicGroupId ==-1时取出所有的题</param>
        /// <param name="isRecursive"></param>
        /// <param name="needVerify"></param>
        /// <returns></returns>
        public List<TopicDefine> GetTopicsInGroupWithoutBinaryData(int topicGroupId, bool isRecursive, bool needVerify)
        {
            return m_TopicGroupLinkDAO.GetTopicsInGroupWithoutBinaryData(topicGroupId, isRecursive, needVerify);
        }

        /// <summary>
        /// 获取题组下的所有题目的ID
        /// </summary>
        /// <param name="topicGroupId"></param>
        /// <returns></returns>
        public List<int> GetTopicIdsInGroup(int topicGroupId, bool isRecursive)
        {
            return m_TopicGroupLinkDAO.GetTopicIdsInGroup(topicGroupId, isRecursive);
        }

        /// <summary>
        /// 获取题目所在的所有题组ID
        /// 题组形成树状结构，题目被放到根级题组后，在其子题组也能查到该题
        /// </summary>
        /// <param name="topicId"></param>
        /// <returns></returns>
        public List<int> GetAllGroupIdsByTopic(int topicId)
        {
            return m_TopicGroupLinkDAO.GetAllGroupIdsByTopic(topicId);
        }

        /// <summary>
        /// 删除一个题与所有题组的关系
        /// </summary>
        /// <param name="topicId"></param>
        public void RemoveWholeTopicFromGroup(int topicId)
        {
            m_TopicGroupLinkDAO.RemoveWholeTopicFromGroup(topicId);
        }

        /// <summary>
        /// 删除一个题组下的所有题组与题对关系
        /// </summary>
        /// <param name="topicGroupId"></param>
        public void RemoveWholeGroupFromGroup(int topicGroupId)
        {
            m_TopicGroupLinkDAO.RemoveWholeGroupFromGroup(topicGroupId);
        }

        /// <summary>
        /// 取消所有的题目与题组的关系
        /// </summary>
        public void RemoveAllTopicGroupLinks()
        {
            m_TopicGroupLinkDAO.RemoveAllTopicGroupLinks();
        }
        /// <summary>
        /// 获取题组下子题的个数
        /// </summary>
        /// <param name="topicGroupId"></param>
        /// <param name="isRecursion"></param>
        /// <returns></returns>
        public int GetTopicsCountInGroup(int topicGroupId, bool isRecursion)
        {
            return m_TopicGroupLinkDAO.GetTopicsCountInGroup(topicGroupId, isRecursion);
        }


        /// <summary>
        /// 查询出一个题目所归属的所有题组的信息
        /// </summary>
        /// <param name="topicId"></param>
        /// <returns></returns>
        public List<TopicGroupDefine> GetGroupsByTopicId(int topicId)
        {
            return m_TopicGroupLinkDAO.GetGroupsByTopicId(topicId);
        }

        /// <summary>
        /// 查询所有的题目-题组关系集合
        /// </summary>
        /// <returns></returns>
        public List<GroupDefine> GetAllTopicGroupLink()
        {
            // Returns GroupDefine items, not TopicGroupDefine, exactly as the link DAO supplies
            // them.
            return m_TopicGroupLinkDAO.GetAllTopicGroupLink();
        }

        /// <summary>
        /// 按指定条件实现题组下的题目的查询
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="groupId"></param>
        /// <param name="isRecursive"></param>
        /// <returns></returns>
        public List<TopicDefine> QueryTopicByTitleInGroup(string condition, int groupId, bool isRecursive)
        {
            // condition is passed to the DAO as given; how it is matched against titles is decided
            // there.
            return m_TopicGroupLinkDAO.QueryTopicByTitleInGroup(condition, groupId, isRecursive);
        }

        /// <summary>
        /// 根据条件检索题目，检索结果范围不包含题目的详细内容
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="groupId"></param>
        /// <param name="isRecursive"></param>
        /// <returns></returns>
        public List<TopicDefine> QueryTopicByTitleInGroupWithoutBinaryData(string condition, int groupId, bool isRecursive)
        {
            return m_TopicGroupLinkDAO.QueryTopicByTitleInGroupWithoutBinaryData(condition, groupId, isRecursive);
        }

        #endregion
    }
}
