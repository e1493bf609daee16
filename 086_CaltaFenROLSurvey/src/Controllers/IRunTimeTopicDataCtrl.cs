using CaltaFen.ROL.Authority;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Survey.DAO;

namespace CaltaFen.ROL.Survey.Controllers {
    /// <summary>
    /// 调查问卷运行时使用的数据访问接口（题目）
    /// </summary>
    public interface IRunTimeTopicDataCtrl {

        /// <summary>
        /// 取下一个题目编码
        /// </summary>
        /// <returns>下一个题目编码</returns>
        int GetNextTopicId();

        /// <summary>
        /// 创建TopicDefine
        /// </summary>
        /// <returns>TopicDefine实例</returns>
        TopicDefine CreateTopicDefine();

        /// <summary>
        /// 插入题目
        /// </summary>
        /// <param name="topicDefine">题目定义</param>
        /// <param name="needVerify">是否需要审核</param>
        /// <returns>id</returns>
        int InsertTopicDefine(TopicDefine topicDefine, bool needVerify);

        /// <summary>
        /// 更新题目
        /// </summary>
        /// <param name="topicDefine">题目定义</param>
        void UpdateTopicDefine(TopicDefine topicDefine);

        /// <summary>
        /// 按照主键删除已校验的记录
        /// </summary>
        /// <param name="topicId">题目编号</param>
        void DeleteVerifyedTopicDefine(int topicId);

        /// <summary>
        /// 按照主键删除未校验的记录
        /// </summary>
        /// <param name="topicId">题目ID</param>
        /// <param name="verifyId">审核ID</param>
        void DeleteNotVerifyedTopicDefine(int topicId, int verifyId);

        /// <summary>
        /// 根据id查询当前审核版本的题目
        /// </summary>
        /// <param name="topicId">题目ID</param>
        /// <returns>题目实体</returns>
        TopicDefine QueryTopicById(int topicId, int verifyId);

        /// <summary>
        /// 根据topicId查询未使用的题目
        /// </summary>
        /// <param name="topicId">题目编号</param>
        /// <returns>题目定义，没查到则返回null</returns>
        TopicDefine QueryTopicByIdVerifyed(int topicId);

        /// <summary>
        /// 获取所有题目定义
        /// </summary>
        /// <returns>题目列表</returns>
        List<TopicDefine> GetAllTopicDefines();

        /// <summary>
        /// 获取所有题目定义
        /// </summary>
        /// <param name="needVerify">是否需要校验</param>
        /// <returns>题目列表，根据主键去重了</returns>
        List<TopicDefine> GetAllTopicDefines(bool needVerify);

        /// <summary>
        /// 创建一个数据库不包含二进制字段的接口（用于导入用）
        /// </summary>
        /// <returns></returns>
        List<TopicDefine> GetAllTopicDefinesExceptBinaryData();

        /// <summary>
        /// 创建TopicGroupDefine实例
        /// </summary>
        /// <returns>TopicGroupDefine实例</returns>
        TopicGroupDefine CreateTopicGroup();

        /// <summary>
        /// 插入题目组
        /// </summary>
        /// <param name="topicGroup">题目组实例</param>
        int InsertTopicGroup(TopicGroupDefine topicGroup);

        /// <summary>
        /// 更新题目组
        /// </summary>
        /// <param name="topicGroup">题目组实例</param>
        void UpdateTopicGroup(TopicGroupDefine topicGroup);

        /// <summary>
        /// 删除题目组
        /// </summary>
        /// <param name="topicGroupId">题目组ID</param>
        void DeleteTopicGroup(int topicGroupId);

        /// <summary>
        /// 删除所有的题目组（删除表结构用的 ，慎用）
        /// </summary>
        void DeleteAllTopicGroup();

        /// <summary>
        /// 查询题目组实例
        /// </summary>
        /// <param name="topicGroupId">题目组ID</param>
        /// <returns>题目组实例 ，没查到返回null</returns>
        TopicGroupDefine QueryTopicGroup(int topicGroupId);

        /// <summary>
        /// 获取跟节点的题目组
        /// </summary>
        /// <returns>题目组列表，如果没有跟节点，返回空列表不会返回null</returns>
        List<TopicGroupDefine> GetRootTopicGroups();

        /// <summary>
        /// 获取一个题目组的子节点
        /// </summary>
        /// <param name="topicGroupId">题目组ID</param>
        /// <returns></returns>
        List<TopicGroupDefine> GetChildTopicGroups(int topicGroupId);

        /// <summary>
        /// 获取所有的题目组
        /// </summary>
        /// <returns>题目组列表，可能为空列表，不会返回null</returns>
        List<TopicGroupDefine> GetAllTopicGroups();

        /// <summary>
        /// 设置题目和题目组进行关联
        /// </summary>
        /// <param name="topicId">题目ID</param>
        /// <param name="topicGroupId">题目组ID</param>
        void AddTopicToGroup(int topicId, int topicGroupId);

        /// <summary>
        /// 解除题目组和题目的关联
        /// </summary>
        /// <param name="topicId">题目ID</param>
        /// <param name="topicGroupId">题目组ID</param>
        void RemoveTopicFromGroup(int topicId, int topicGroupId);

        /// <summary>
        ///  获取一个题目组下的所有题目
        /// </summary> 
        /// <param name="topicGroupId">题目组ID</param>
        /// <param name="isRecursive">是否递归</param>
        /// <returns></returns>
        List<TopicDefine> GetTopicsInGroup(int topicGroupId, bool isRecursive);

        /// <summary> 
        /// 获取一个题目组下的所有题目(不含二进制数据)
        /// </summary>
        /// <param name="topicGroupId">题目组ID</param>
        /// <param name="isRecursive">是否递归</param>
        /// <param name="needVerify">是待审核题目还是已审核题目</param>
        /// <returns></returns>
        List<TopicDefine> GetTopicsInGroupWithoutBinaryData(int topicGroupId, bool isRecursive, bool needVerify);

        /// <summary>
        /// 得到题目POID和组关联的信息
        /// </summary>
        /// <param name="topicGroupId">题目组ID</param>
        /// <param name="isRecursive">是否递归</param>
        /// <returns>题目id列表</returns>
        List<int> GetTopicIdsInGroup(int topicGroupId, bool isRecursive);

        /// <summary>
        /// 根据题目Id得到题目组id列表
        /// </summary>
        /// <param name="topicId">题目Id</param>
        /// <returns>题目组id列表</returns>
        List<int> GetAllGroupIdsByTopic(int topicId);

        /// <summary>
        /// 删除一个题目和所有组的关联
        /// </summary>
        /// <param name="topicId">题目ID</param>
        void RemoveWholeTopicFromGroup(int topicId);

        /// <summary>
        /// 解除一个组和其它所有组的关联
        /// </summary>
        /// <param name="topicGroupId">组ID</param>
        void RemoveWholeGroupFromGroup(int topicGroupId);

        /// <summary> 由用户自己完成删除工作。 删除tpoic_group等于null 的数据库中的记录 删除所有的Topic和Group的关联关系
        /// 
        /// </summary>
        void RemoveAllTopicGroupLinks();

        /// <summary>
        /// 获取题目组中题目的个数
        /// </summary>
        /// <param name="topicGroupId">题目组ID</param>
        /// <param name="isRecursion">是否递归查询</param>
        /// <returns>题目组中题目的个数</returns>
        int GetTopicsCountInGroup(int topicGroupId, bool isRecursion);


        /// <summary>
        /// Groups that contain the given topic.
        /// </summary>
        List<TopicGroupDefine> GetGroupsByTopicId(int topicId);

        /// <summary>
        /// Every link between a topic and a group.
        /// </summary>
        List<GroupDefine> GetAllTopicGroupLink();

        /// <summary>
        /// 按题目标题查询题目 标题可以模糊查询
        /// </summary>
        /// <param name="condition">题目标题查询条件</param>
        /// <param name="groupId">题目组id</param>
        /// <param name="isRecursive">是否递归查询</param>
        /// <returns>题目</returns>
        List<TopicDefine> QueryTopicByTitleInGroup(string condition, int groupId, bool isRecursive);

        /// <summary>
        /// 按题目标题查询题目 标题可以模糊查询
        /// </summary>
        /// <param name="condition">题目标题查询条件</param>
        /// <param name="groupId">题目组id</param>
        /// <param name="isRecursive">是否递归查询</param>
        /// <returns>题目</returns>
        List<TopicDefine> QueryTopicByTitleInGroupWithoutBinaryData(string condition, int groupId, bool isRecursive);
    }
}
