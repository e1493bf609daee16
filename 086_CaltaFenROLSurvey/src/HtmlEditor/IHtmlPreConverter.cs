using System.IO;
using CaltaFen.ROL.Survey.Definition;

namespace CaltaFen.ROL.Survey.HtmlEditor
{
    /// <summary>
    /// 预览时使用的HTML转换
    /// </summary>
    public interface IHtmlPreConverter
    {
        /// <summary>
        /// 问题到HTML预览
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="topic"></param>
        /// <param name="hasOperate"></param>
        void Topic2HtmlPrewview(StreamWriter writer, TopicBase topic, bool hasOperate);
    }
}
