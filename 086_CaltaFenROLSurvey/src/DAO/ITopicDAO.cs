using System.Collections.Generic;
using CaltaFen.ROL.Survey.Topic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.Survey.DAO
{
    /// <summary>
    /// Topic definitions are kept as a live version and a published version. The verify arguments
    /// below pick which one is read, updated or deleted.
    /// </summary>
    public interface ITopicDAO
    {
        /// <summary>
        /// 设定新建并返回Topic编号
        /// </summary>
        /// <param name="topicDefine"></param>
        /// <param name="needVerify">是否需要立即审核</param>
        /// <returns></returns>
        int InsertTopicDefine(TopicDefine topicDefine, bool needVerify);

        /// <summary>
        /// 更新一条信息。
        /// </summary>
        /// <param name="topicDefine"></param>
        /// <param name="verifyId">0：表示更新的是最新版本；1：表示更新的是已发布版本</param>
        void UpdateTopicDefine(TopicDefine topicDefine, int verifyId);

        /// <summary>
        /// 删除最新点的任务。
        /// </summary>
        /// <param name="topicId"></param>
        void DeleteVerifyedTopicDefine(int topicId);

        /// <summary>
        /// 删除最新点的任务。
        /// </summary>
        /// <param name="topicId"></param>
        void DeleteNotVerifyedTopicDefine(int topicId, int verify);

        /// <summary>
        /// 通过id查询实体 
        /// </summary>
        /// <param name="topicId"></param>
        /// <param name="verify">0：表示更新的是实时版本；1：表示更新的是发布版本</param>
        /// <returns></returns>
        TopicDefine QueryTopicById(int topicId, int verify);

        /// <summary>
        /// 返回所有的TopicDefine以及它的子 
        /// </summary>
        /// <returns></returns>
        List<TopicDefine> GetAllTopicDefines();

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="needVerify">是否需要Verify，在Runtime状态下只查询0.不然查询查询0,1</param>
        /// <returns></returns>
        List<TopicDefine> GetAllTopicDefines(bool needVerify);
        /// <summary>
        /// Same set as GetAllTopicDefines, but without binary data, for callers that only need the
        /// definitions.
        /// </summary>
        List<TopicDefine> GetAllTopicDefinesExceptBinaryData();
    }

    #region 参数类型定义

    /// <summary>
    /// The numeric values are fixed: 0 for runtime and 1 for design time. They line up with the 0/1
    /// verify numbering used above, so they must not be renumbered.
    /// </summary>
    public enum TopicParamType
    {
        pt_Runtime = 0,
        pt_DesignTime = 1
    }

    /// <summary>
    /// No explicit values are given, so the declaration order sets them from 0 to 3. Reordering the
    /// members changes any stored or compared number.
    /// </summary>
    public enum TopicTableType
    {
        pt_Topic,
        pt_TopicGroup,
        pt_TopicGroupLink,
        pt_TopicDefine

    }

    #endregion
}
