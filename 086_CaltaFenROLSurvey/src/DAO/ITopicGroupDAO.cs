using System.Collections.Generic;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.Survey.DAO
{
    /// <summary>
    ///  主题组定义
    /// </summary>
    public interface ITopicGroupDAO
    {
        /// <summary>
        /// 插入数据库
        /// </summary>
        /// <param name="topicGroup">主题组定义</param>
        /// <returns></returns>
        int InsertTopicGroup(TopicGroupDefine topicGroup);

        /// <summary>
        /// 更新数据库
        /// </summary>
        /// <param name="topicGroup">主题组定义</param>
        void UpdateTopicGroup(TopicGroupDefine topicGroup);

        /// <summary>
        /// 删除一条记录
        /// </summary>
        /// <param name="topicGroupId">主题组ID</param>
        void DeleteTopicGroup(int topicGroupId);

        /// <summary>
        /// 清除所有的主题组信息
        /// </summary>
        void DeleteAllTopicGroup();

        /// <summary>
        /// 查询指定主题组
        /// </summary>
        /// <param name="topicGroupId">主题组ID</param>
        /// <returns></returns>
        TopicGroupDefine QueryTopicGroup(int topicGroupId);

        /// <summary>
        /// 取得所有根目录
        /// </summary>
        /// <returns></returns>
        List<TopicGroupDefine> GetRootTopicGroups();

		/// <summary>
		/// 取得所有直接子树
		/// </summary>
		/// <param name="topicGroupId">主题组ID</param>
		/// <returns></returns>
        List<TopicGroupDefine> GetChildTopicGroups(int topicGroupId);

		/// <summary>
		/// 取得所有Topic组
		/// </summary>
		/// <returns></returns>
        List<TopicGroupDefine> GetAllTopicGroups();
    }
}
