using System.Collections.Generic;
using CaltaFen.ROL.Survey.Topic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Survey.DAO
{
    /// <summary>
    /// Links are many-to-many. One topic may sit in several groups, which is why removing a topic
    /// from a group takes both ids.
    /// </summary>
    public interface ITopicGroupLinkDAO
    {
        /// <summary>
        /// 把一个Topic设置到某个分组中
        /// </summary>
        /// <param name="topicId">主题ID</param>
        /// <param name="topicGroupId">分组ID</param>
        void AddTopicToGroup(int topicId, int topicGroupId);

        /// <summary>
        /// 把一个Topic从分组中移除
        /// </summary>
        /// <param name="topicId">主题ID</param>
        /// <param name="topicGroupId">分组ID</param>
        void RemoveTopicFromGroup(int topicId, int topicGroupId);

        /// <summary>
        /// 查询一个分组下的所有Topic
        /// </summary>
        /// <param name="topicGroupId">主题分组ID</param>
        /// <param name="isRecursive">是否递归下挂</param>
        /// <returns></returns>
        List<TopicDefine> GetTopicsInGroup(int topicGroupId, bool isRecursive);

        /// <summary>
        /// Lighter version of GetTopicsInGroup that skips binary data. needVerify selects which
        /// version of the definitions is read.
        /// </summary>
        List<TopicDefine> GetTopicsInGroupWithoutBinaryData(int topicGroupId, bool isRecursive,bool needVerify);

        /// <summary>
        /// 查询一个分组下的所有TopicIds
        /// </summary>
        /// <param name="topicGroupId">主题分组ID</param>
        /// <param name="isRecursive">是否递归下挂</param>
        /// <returns></returns>
        List<int> GetTopicIdsInGroup(int topicGroupId, bool isRecursive);

        /// <summary>
        /// 组织结构办，移除指定Topic,不论在哪个组
        /// </summary>
        /// <param name="topicId">Topic编号</param>
        void RemoveWholeTopicFromGroup(int topicId);

        /// <summary>
        /// 把该节点下所有关联全部清除
        /// </summary>
        /// <param name="topicGroupId">组编号</param>
        void RemoveWholeGroupFromGroup(int topicGroupId);

        /// <summary>
        /// 全表删除Topic组织关系
        /// </summary>
        void RemoveAllTopicGroupLinks();

        /// <summary>
        /// 获取分组下topic数量
        /// </summary>
        /// <param name="topicGroupId">分组编号</param>
        /// <param name="isRecursion">是否包括子孙组</param>
        int GetTopicsCountInGroup(int topicGroupId, bool isRecursion);

        /// <summary>
        /// 获取指定Topic的所有分组信息
        /// </summary>
        List<TopicGroupDefine> GetGroupsByTopicId(int topicId);

        /// <summary>
        /// 取得所有组织关系
        /// </summary>
        List<GroupDefine> GetAllTopicGroupLink();
        
        /// <summary>
        /// condition is matched against topic titles, only within groupId, and within its
        /// descendants too when isRecursive is true.
        /// </summary>
        List<TopicDefine> QueryTopicByTitleInGroup(string condition, int groupId, bool isRecursive);

        /// <summary>
        /// Same search as QueryTopicByTitleInGroup, returning definitions without binary data.
        /// </summary>
        List<TopicDefine> QueryTopicByTitleInGroupWithoutBinaryData(string condition, int groupId, bool isRecursive);

        /// <summary>
        /// Returns only the ids of every group holding the topic. GetGroupsByTopicId returns the
        /// full group definitions instead.
        /// </summary>
        List<int> GetAllGroupIdsByTopic(int topicId);
    }
}
