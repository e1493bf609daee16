using CaltaFen.ROL.Survey.Statistical;

namespace CaltaFen.ROL.Survey.Common
{
    public interface ITopicBase : ICtrlGroup, ICtrl, IXmlSerialize
    {
        /// <summary>
        /// Set by TopicFactory from storage when an id is requested.
        /// </summary>
        int Id { get; set; }

        /// <summary>
        /// 是否显示题号
        /// </summary>
        bool ShowNO { get; set; }

        /// <summary>
        /// 获取题目的编号
        /// </summary>
        string TopicNO { get; }

        /// <summary>
        /// 显示样式id
        /// </summary>
        int SelectViewId { get; set; }

        /// <summary>
        /// 题目类型
        /// </summary>
        TopicType TopicType { set; get; }

        /// <summary>
        /// 题目描述
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// 是否是必填题
        /// </summary>
        bool Required { get; set; }

        /// <summary>
        /// 获取题干
        /// </summary>
        /// <returns></returns>
        string GetWholeTitle();

        /// <summary>
        /// 获取完整的标题
        /// </summary>
        string TopicName { get; }


        /// <summary>
        /// 获取列名
        /// </summary>
        /// <param name="indexOptX">横轴序号</param>
        /// <param name="indexOptY">纵轴序号</param>
        /// <returns>列名</returns>
        ICtrlBase GetCtrl(int indexOptX, int indexOptY);

        /// <summary>
        /// 创建默认统计规则
        /// </summary>
        /// <param name="survey">调查问卷编号</param>
        /// <param name="surveyCode">调查问卷编码</param>
        /// <param name="guid">题目与控制之前的链接Guid</param>
        /// <returns></returns>
        StatiscalBase CreateDefaultRules(int survey,string surveyCode, string guid);


    }
}
