using System.Collections.Generic;
using System.Text;
using CaltaFen.ROL.Survey.Common;
using CaltaFen.ROL.Survey.Definition;
using CaltaFen.ROL.Survey.Topic;

namespace CaltaFen.ROL.Survey.HtmlEditor
{
    /// <summary>
    /// 生成HTML的静态Converter
    /// </summary>
    public interface IHtmlDesignConverter
    {
        /// <summary>
        /// 设计视图
        /// </summary>
        /// <param name="sb">Html字符缓冲区</param>
        /// <param name="survey"></param>
        void ToHtml(StringBuilder sb, SurveyBase survey);

        /// <summary>
        /// 发布时使用(不拥带数据)
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="survey"></param>
        void ToHtmlWhenPublish(StringBuilder sb, SurveyBase survey);

        /// <summary>
        /// 发布时使用(拥带数据)
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="survey"></param>
        void ToHtmlWhenPublish(StringBuilder sb, SurveyBase survey,bool hasData);

        /// <summary>
        /// 实时视图
        /// </summary>
        /// <param name="topicBase">问题编号</param>
        /// <param name="withEdit"></param>
        /// <returns>Html HTML文本</returns>
        string ToHtmlStr(ITopicBase topicBase, bool withEdit);

        /// <summary>
        /// 真实预览
        /// </summary>
        /// <param name="topicBase">问题编号</param>
        /// <param name="withEdit">添加编辑</param>
        /// <param name="hiddenRequired">隐藏用户控制选填
        /// </param>
        /// <returns>Html HTML文本</returns>
        string ToHtmlStr(ITopicBase topicBase, bool withEdit, bool hiddenRequired);

        /// <summary>
        /// 选项设计视图【明细表】
        /// </summary>
        /// <param name="options"></param>
        /// <param name="sb"></param>
        /// <param name="selectViewId"></param>
        void GeneralOptionsTable(List<MultiChoiceDefine> options, StringBuilder sb, string selectViewId);

        /// <summary>
        /// 选项预览
        /// </summary>
        /// <param name="options"></param>
        /// <param name="sb"></param>
        /// <param name="type"></param>
        void GeneralOptionsPreview(List<MultiChoiceDefine> options, StringBuilder sb, string type);

        /// <summary>
        /// 生成Topic全扁平名称
        /// </summary>
        /// <param name="topicBase"></param>
        /// <returns></returns>
        string GetWholeTopicTitle(ITopicBase topicBase);
    }
}
