using System.Collections.Generic;
using System.Xml.Serialization;
using System.Web.UI.WebControls;
using CaltaFen.ROL.Survey.Common;
using CaltaFen.ROL.Survey.Paras;
using CaltaFen.ROL.Survey.Topic;

namespace CaltaFen.ROL.Survey.Definition
{
    /// <summary>
    /// Topic只读控制接口
    /// </summary>
    interface ITopicReadonlyCtrl
    {
        /// <summary>
        /// 查询所有
        /// </summary>
        /// <returns></returns>
        List<ITopicBase> QueryAllTopic();

        /// <summary>
        /// 按Topic编号查询
        /// </summary>
        /// <param name="id">编号Id</param>
        /// <returns></returns>
        ITopicBase QueryTopicById(int id);

        /// <summary>
        /// 指定标题模糊查询.
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        List<ITopicBase> QueryTopicByTitle(string title);
    }

    /// <summary>
    /// Topic编辑控制器接口
    /// </summary>
    interface ITopicEditCtrl : ITopicReadonlyCtrl
    {
        #region 行为(behavior)
        /// <summary>
        /// 创建新的问题
        /// </summary>
        /// <param name="topicType">问题类型</param>
        /// <returns>创建成功返回问题;创建失败返回空</returns>
        ITopicBase CreateTopic(TopicType topicType);

        /// <summary>
        /// 指定位置插入一个Topic
        /// </summary>
        /// <param name="topic"></param>
        /// <returns></returns>
        ITopicBase InsertTopic(int idx, ITopicBase topic);

        /// <summary>
        /// 更新指定Topic到数据库
        /// </summary>
        /// <param name="topic"></param>
        ITopicBase UpdateTopic(ITopicBase topic);

        /// <summary>
        /// 插入问题
        /// </summary>
        /// <param name="topic">创建的问题实体</param>
        /// <returns>返回创建的问题实体，失败返回空</returns>
        ITopicBase AppendTopic(ITopicBase topic);

        /// <summary>
        /// 删除问题
        /// </summary>
        /// <param name="id"></param>
        void DelTopic(int id);

        /// <summary>
        /// 清除所有问题
        /// </summary>
        void ClearAllTopic();

        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="id"></param>
        ITopicBase CopyTopic(int id);


        #region 排序

        /// <summary>
        /// 向上移动
        /// </summary>
        /// <param name="topicId">主题编号</param>
        void MoveUpTopic(int topicId);

        /// <summary>
        /// 向下移动
        /// </summary>
        /// <param name="topicId">主题编号</param>
        void MoveDownTopic(int topicId);

        /// <summary>
        /// 置顶
        /// </summary>
        /// <param name="topicId">主题编号</param>
        void Move2Top(int topicId);

        /// <summary>
        /// 置底
        /// </summary>
        /// <param name="topicId">主题编号</param>
        void Move2End(int topicId);
        #endregion

        #region 标题等级编辑
        /// <summary>
        /// 提升级别
        /// </summary>
        /// <param name="topicId">主题编号</param>
        void LevelUp(int topicId);

        /// <summary>
        /// 降低级别
        /// </summary>
        /// <param name="topicId">主题编号</param>
        void LevelDown(int topicId);
        #endregion

        #endregion
    }
}
