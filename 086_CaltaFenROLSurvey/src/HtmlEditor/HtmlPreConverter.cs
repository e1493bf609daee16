/*
 * Writes an HTML preview of one survey topic to a stream. Only single-choice topics produce
 * output; any other topic type writes nothing. The markup shows the title, a red asterisk, a type
 * tag and one read-only radio button per option. With hasOperate it adds an action bar with edit,
 * copy and delete links; without it the block gets a shaded background and a preview marker
 * instead. Titles and option titles are HTML-encoded before they are written.
 */
using System.IO;
using System.Web;
using CaltaFen.ROL.Survey.Common;
using CaltaFen.ROL.Survey.Definition;
using CaltaFen.ROL.Survey.Topic;

namespace CaltaFen.ROL.Survey.HtmlEditor
{
    class HtmlPreConverter:IHtmlPreConverter
    {
        #region IHtmlPreConverter 成员

        /// <summary>
        /// hasOperate chooses between the editing controls (true) and the preview-only styling
        /// (false).
        /// </summary>
        public void Topic2HtmlPrewview(StreamWriter writer, TopicBase topic,bool hasOperate)
        {
            switch (topic.TopicType)
            {
                case TopicType.SingleChoice:
                    SingleTopic2Html(writer, topic as SingleChoice, hasOperate);
                    break;
                default:
                    break;
            }
        }

        private void SingleTopic2Html(StreamWriter writer, SingleChoice topic, bool hasOperate)
        {
            // The outer div carries the topic Id as its id, and the method's last line closes it.
            writer.WriteLine(string.Format("<div id={0} class='div_question div_question_mouseout' tabindex='-1'>", topic.Id));
            if (hasOperate)
            {
                writer.WriteLine("<div class='div_preview'>");
            }
            else
            {
                writer.WriteLine("<div class='div_preview' style='background:none repeat scroll 0 0 #CFE7FF'>");
            }
            writer.WriteLine("<div class='div_title_question_all'>");
            // The number shown before the title is the topic's Id, not its TopicNO.
            writer.WriteLine(string.Format("<div class='div_topic_question'>{0}.</div>", topic.Id));
            writer.WriteLine("<div class='div_title_question'>");
            // Encoding makes any markup in the title show as text instead of being rendered.
            writer.WriteLine(string.Format("<span>{0}</span>", HttpUtility.HtmlEncode(topic.Title)));
			writer.WriteLine("<span style='color: red;'>&nbsp;*</span>");
			writer.WriteLine("<span class='font-06f'>&nbsp;[单选题]</span>");
            if (!hasOperate)
            {
                writer.WriteLine("<span style='color: red;float:right'>预览图</span>");
            }
            writer.WriteLine("</div>");
            writer.WriteLine("<div class='div_description_question'><p style='font-weight:normal;font-style:italic'></p></div>");
            writer.WriteLine("<div style='clear: both;'></div>");
            writer.WriteLine("</div>");
            writer.WriteLine("<div class='div_table_radio_question'>");
			writer.WriteLine("<div class='div_table_clear_top'></div>");
			writer.WriteLine("<ul>");
            // Each option becomes one list item holding a read-only radio button and its encoded
            // title, in OptionsX order.
            foreach (var item in topic.OptionsX)
            {
				writer.WriteLine("<li style='width:99%;float:left'>" );
                writer.WriteLine("<input type='radio' readonly>");
                writer.WriteLine(HttpUtility.HtmlEncode(item.Title));
				writer.WriteLine("</li>");
            }
            writer.WriteLine("<div style='clear:both;'></div>");
			writer.WriteLine("</ul>");
            writer.WriteLine("</div>");
            writer.WriteLine("<div class='div_table_clear_bottom'></div>");
            writer.WriteLine("</div>");
            writer.WriteLine("<div class='div_ins_question'></div>");
            if (hasOperate)
            {
                writer.WriteLine("<div style='height: 24px; visibility: visible;'>");
                // These three blocks are written with display: none, so they start hidden.
                writer.WriteLine("<div class='div_ins_question spanLeft' style='clear: none; display: none;'>*此题设置了跳转逻辑</div>");
                writer.WriteLine("<div class='div_ins_question spanLeft' style='clear: none; display: none;'></div>");
                writer.WriteLine("<div class='div_ins_question spanLeft' style='clear: none; display: none;'>");
                writer.WriteLine("<a class='a555' style='text-decoration:underline;' href='javascript:void(0);'>在此题后插入新题</a>");
                writer.WriteLine("</div>");
                writer.WriteLine("<div class='spanRight' style='clear: none;;visibility:hidden'>");
                writer.WriteLine("<ul class='stuff'>");
                writer.WriteLine("<li>");
                // The edit link uses the topic Id as its id and, on click, passes the link element
                // to onTopicEdit on the client-side QuestionnaireManagerModel.
                writer.WriteLine("<a title='编辑' id='" + topic.Id + "' onclick=\"$.m('QuestionnaireManagerModel').onTopicEdit(this)\"" + " href='javascript:void(0);'>");
                writer.WriteLine("<span class='design-icon design-finish'></span>");
                writer.WriteLine("<span>编辑</span>");
                writer.WriteLine("</a>");
                writer.WriteLine("</li>");
                writer.WriteLine("<li>");
                writer.WriteLine("<a title='复制此题' href='javascript:void(0);'>");
                writer.WriteLine("<span class='design-icon design-copy'></span>");
                writer.WriteLine("<span>复制</span>");
                writer.WriteLine("</a>");
                writer.WriteLine("</li>");
                writer.WriteLine("<li>");
                writer.WriteLine("<a title='删除' href='javascript:void(0);'>");
                writer.WriteLine("<span class='design-icon design-delete'></span>");
                writer.WriteLine("<span>删除</span>");
                writer.WriteLine("</a>");
                writer.WriteLine("</li>");
                writer.WriteLine("<div style='clear:both;'></div>");
                writer.WriteLine("</ul>");
                writer.WriteLine("</div>");
                writer.WriteLine("<div style='clear: both;'></div>");
                writer.WriteLine("</div>");
            }
            writer.WriteLine("</div>");
        }
        #endregion
    }
}
