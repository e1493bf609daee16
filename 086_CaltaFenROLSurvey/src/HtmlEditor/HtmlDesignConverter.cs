/*
 * Builds HTML markup for a survey and its topics into a caller-supplied StringBuilder, in three
 * forms: the design preview, the design editing panels, and the published fill-in form. The
 * survey-level ToHtml stores the survey in _surveyBase and walks every topic through the per-topic
 * ToHtml. That method writes the title block and then dispatches on TopicType to a
 * HtmlPreviewContent* method and, when editing, to an HtmlEditContent* method. The hasDataLink
 * flag decides whether inputs carry lid and reg attributes; without it they are bare controls.
 * _surveyBase is read only on the data-link path, and that path is reached only after the
 * survey-level call has stored the survey. Fill-blank titles are parsed character by character,
 * and each run of three or more underscores becomes a typed input, taken in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using CaltaFen.ROL.Survey.Common;
using CaltaFen.ROL.Survey.Topic;
using CaltaFen.ROL.Survey.Definition;
using System.ComponentModel.Design;
using System.Globalization;

namespace CaltaFen.ROL.Survey.HtmlEditor
{
    /// <summary>
    /// 设计模式下，将问卷转换为html元素.
    /// </summary>
    public class HtmlDesignConverter : IHtmlDesignConverter
    {
        /// <summary>
        /// 排序时，默认行.
        /// </summary>
        private const string RowDim = "1";
        /// <summary>
        /// 排序时，默认A列.
        /// </summary>
        private const string ColDimA = "A";
        /// <summary>
        /// 排序时，默认B列.
        /// </summary>
        private const string ColDimB = "B";
        /// <summary>
        /// 最大输入长度.
        /// </summary>
        private const string InputMaxLength = "maxlength='255'";

        /// <summary>
        /// 数值验证 只输入数字.
        /// </summary>
        private const string VerifyNumber = " onkeyup=\"this.value=this.value.replace(/\\D/g,'');this.title=this.value;\"  " +
                                            "onafterpaste=\"this.value=this.value.replace(/\\D/g,'')\"";
        /// <summary>
        /// 数值验证 只输入小数.
        /// </summary>
        private const string VerifyDotNumber = " t_value='' o_value='' " +
                                            "onkeypress='if(!this.value.match(/^[\\+\\-]?\\d*?\\.?\\d{0,2}?$/)) this.value=this.t_value; " +
                                            "else this.t_value=this.value; " +
                                            "if(this.value.match(/^(?:[\\+\\-]?\\d+(?:\\.\\d{0,2})?)?$/)) this.o_value=this.value' " +
                                            "onkeyup='if(!this.value.match(/^[\\+\\-]?\\d*?\\.?\\d{0,2}?$/)) this.value=this.t_value; " +
                                            "else this.t_value=this.value; " +
                                            "if(this.value.match(/^(?:[\\+\\-]?\\d+(?:\\.\\d{0,2})?)?$/)) this.o_value=this.value' " +
                                            "onblur='if(!this.value.match(/^(?:[\\+\\-]?\\d+(?:\\.\\d{0,2})?|\\.\\d{0,2}?)?$/)) this.value=this.o_value; " +
                                            "else { if(this.value.match(/^\\.\\d{0,2}$/)) this.value=0+this.value; if(this.value.match(/^\\.$/)) " +
                                            "this.value=0; this.o_value=this.value}' ";

        /// <summary>
        /// 每行显示项目数.
        /// </summary>
        private readonly List<int> _displayNum = new List<int> { 1, 2, 3, 4, 5, 6 };
        /// <summary>
        /// 数值检验类型.
        /// </summary>
        private readonly List<string> _ctrType = new List<string> { "文本", "数值" };
        /// <summary>
        /// rowCount.
        /// </summary>
        private readonly List<string> _rowCount = new List<string> { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10" };
        /// <summary>
        /// Pixel width given to each underscore of a blank: a run of four underscores becomes an
        /// input 4 × 28 = 112px wide in AddUnderLineOrInput, in both the design and the data-link
        /// form.
        /// </summary>
        private readonly int InitialFillBlanksWidth = 28;
        /// <summary>
        /// 默认是否显示行首选项标记.
        /// true:显示.
        /// false:不显示.
        /// </summary>
        bool DisplayOptionNo = true;
        /// <summary>
        /// 下拉列表文本框，默认宽度为150.
        /// </summary>
        private readonly int DefaultWidth = 150;

        /// <summary>
        /// 问卷基本属性声明.
        /// </summary>
        SurveyBase _surveyBase;
        /// <summary>
        /// 显示的题目类型。
        /// </summary>
        bool DisplayTopicType { get; set; }
        /// <summary>
        /// 显示权重上限图片.
        /// </summary>
        bool DisplayWeightingImg { get; set; }


        /// <summary>
        /// Renders the whole survey in design-preview form. Inputs carry no lid or reg attributes,
        /// no Save/Upload placeholders or relation data are written, and every topic gets the
        /// bottom toolbar. _hasData is left at whatever an earlier publish call set, but only the
        /// data-link path reads it.
        /// </summary>
        public void ToHtml(StringBuilder sb, SurveyBase survey)
        {
            ToHtml(sb, survey, false);
        }

        /// <summary>
        /// Instance state read only by the data-link branch of the multi-choice preview. When true,
        /// default-selected options are written without the checked attribute. The single-choice
        /// preview does not consult it.
        /// </summary>
        bool _hasData = false;
        /// <summary>
        /// 生成提交模式下的html.
        /// </summary>
        /// <param name="sb">sb.</param>
        /// <param name="survey">问卷.</param>
        public void ToHtmlWhenPublish(StringBuilder sb, SurveyBase survey)
        {
            // Reset on every call, because the converter instance keeps the value from a previous
            // ToHtmlWhenPublish(…, true) call.
            _hasData = false;
            ToHtml(sb, survey, true);
        }

        /// <summary>
        /// Publish overload that lets the caller set _hasData, which controls whether multi-choice
        /// defaults are pre-checked in the rendered form.
        /// </summary>
        public void ToHtmlWhenPublish(StringBuilder sb, SurveyBase survey,bool hasData)
        {
            _hasData = hasData;
            ToHtml(sb, survey, true);
        }

        /// <summary>
        /// Shared body of the survey-level renderers. It writes the header, a fixed 864px wrapper,
        /// the survey heading and every topic in QueryAllTopic order, always with withEdit false.
        /// When hasDataLink is true it also adds the Save/Upload placeholders and the hidden
        /// relation data after the content, all inside the same builder.
        /// </summary>
        private void ToHtml(StringBuilder sb, SurveyBase survey, bool hasDataLink)
        {
            // Must be stored before the topic loop, because every data-link branch reads
            // BaseRegionId or AssRegionId from this field.
            _surveyBase = survey;
            sb.Append("<div id='ss-header' class='ss-header'>");
            sb.Append("</div>");
            sb.Append("<div style='width: 864px; margin: 0 auto; text-align: left;' >");
            // Only the published form gets the 20px top and bottom margins; the design preview
            // uses the plain survey div.
            if (hasDataLink)
            {
                sb.Append("<div id='sur' class='survey'  style='margin-top: 20px; margin-bottom: 20px; '>");
            }
            else
            {
                sb.Append("<div id='sur'  class='survey' >");
            }
            sb.Append("<div style='border: 1px solid #e3e3e3; margin: 0 auto; '>");
            sb.Append("<div id='divId' class='surveyhead'>");

            // Survey title, subtitle and description are HTML-encoded, so any markup typed into
            // them is shown as text rather than interpreted.
            sb.Append(string.Format("<h4 id='pater_title'>{0}</h4>", HttpUtility.HtmlEncode(survey.Title)));
            sb.Append(string.Format("<h2 id='pater_title'>{0}</h2>", HttpUtility.HtmlEncode(survey.Subtitle)));
            sb.Append(string.Format("<h5 id='pater_title'>{0}</h5>", HttpUtility.HtmlEncode(survey.Description)));
            // The code and name spans are written empty with ids, for client script to fill in;
            // nothing from the survey goes into them here.
            sb.Append(string.Format("<div class='additionInfo'>{0}<span id='DWZDM'></span></div>", "组织机构代码："));
            sb.Append(string.Format("<div class='additionInfo'>{0}<span id='DWMC'></span></div>", "单位详细名称："));
            sb.Append("</div>");

            sb.Append("<div id='question' class='surveycontent'>");
            // Topics are rendered in the order QueryAllTopic returns. hiddenRequired is false, and
            // in publish mode hasDataLink keeps the per-topic toolbar out.
            foreach (ITopicBase topic in survey.Topics.QueryAllTopic())
            {
                ToHtml(topic, sb, false, hasDataLink, false);
            }
            sb.Append("</div>");

            sb.Append("<div style='clear: both;'> </div>");
            sb.Append("</div>");
            sb.Append("</div>");
            sb.Append("</div>");
            // The Save and Upload spans are empty placeholders located by id, written only for the
            // published form.
            if (hasDataLink)
            {
                sb.Append("<div id='buttonContent'><table style='width: 130px; border: 0px;'align='center'><tr><td style='text-align: center; padding: 5px; width: 65px;'><span id='Save' style='width: 60px'></span></td><td style='text-align: center; padding: 5px; width: 65px;'><span id='Upload' style='width: 60px'></span></td></tr></table></div>");
            }
            // Relation data is appended after the button row and outside the survey wrapper, and
            // only when publishing.
            if (hasDataLink)
            {
                SetRelations(sb, survey);
            }
        }

        /// <summary>
        /// Writes a hidden RelationDic div. For each topic that FilterRelationsByTopic returns at
        /// least one relation for, it adds a Topic div valued with the topic id, holding one
        /// LogicItem per relation valued "Source||OptionKey||TargetType||Target". For example,
        /// values S, K, T and G give "S||K||T||G". Topics without relations write nothing at all.
        /// </summary>
        private void SetRelations(StringBuilder sb, SurveyBase survey)
        {
            sb.Append("<div id='RelationDic' style='display:none'>");
            foreach (ITopicBase topic in survey.Topics.QueryAllTopic())
            {
                List<RelationItem> relations = survey.Relations.FilterRelationsByTopic(topic.Id);
                // An empty relation list skips the topic, so no empty Topic container is emitted.
                if (relations.Count != 0)
                {
                    sb.Append(string.Format("<div id = 'Topic' value = '{0}'>", topic.Id));
                    for (int i = 0; i < relations.Count; i++)
                    {
                        sb.Append(string.Format("<div id = 'LogicItem' value ='{0}||{1}||{2}||{3}'></div>", relations[i].Source, relations[i].OptionKey, relations[i].TargetType, relations[i].Target));
                    }
                    sb.Append("</div>");
                }
            }
            sb.Append("</div>");
        }

        /// <summary>
        /// Builds a hidden ValidateData div. Each supported topic gets a TopicData div with its
        /// type name, its Required flag and its whole title, followed by one empty div per input
        /// holding that input's lid and the survey's BaseRegionId. Min/max or total attributes are
        /// added for the types that have them.
        /// </summary>
        private void SetValidateData(StringBuilder sb, SurveyBase survey)
        {
            sb.Append("<div id='ValidateData' style='display:none'>");
            foreach (ITopicBase topic in survey.Topics.QueryAllTopic())
            {
                switch (topic.TopicType)
                {
                    case TopicType.SingleChoice:
                        {
                            // The as cast gives null if the runtime class does not match
                            // TopicType; the loop that follows relies on the two agreeing.
                            SingleChoice singleChoice = topic as SingleChoice;
                            sb.Append(string.Format("<div id='TopicData' type='{0}' required='{1}'>{2}", topic.TopicType.ToString(), topic.Required, topic.GetWholeTitle()));
                            //添加每个选项的linkId和 Reg
                            foreach (MultiChoiceDefine def in singleChoice.OptionsX)
                            {
                                sb.Append(string.Format("<div lid='{0}' reg='{1}'></div>",
                                    singleChoice.GetDataLinkId(def), survey.BaseRegionId));
                            }
                            sb.Append("</div>");
                        }
                        break;
                    case TopicType.MultiChoice:
                        {
                            MultiChoice multiChoice = topic as MultiChoice;
                            // Multi-choice data also carries MinChoice and MaxChoice, so a checker
                            // can test the number of ticked boxes against them.
                            sb.Append(string.Format("<div id='TopicData' type='{0}' required='{1}' min='{2}' max='{3}'>{4}", topic.TopicType.ToString(), topic.Required, multiChoice.MinChoice, multiChoice.MaxChoice, topic.GetWholeTitle()));
                            //添加每个选项的linkId和 Reg
                            foreach (MultiChoiceDefine def in multiChoice.OptionsX)
                            {
                                sb.Append(string.Format("<div lid='{0}' reg='{1}'></div>",
                                    multiChoice.GetDataLinkId(def), survey.BaseRegionId));
                            }
                            sb.Append("</div>");
                        }
                        break;
                    case TopicType.MatrixSingleChoice:
                        {
                            MatrixSingleChoice matrixSingle = topic as MatrixSingleChoice;
                            sb.Append(string.Format("<div id='TopicData' type='{0}' required='{1}'>{2}", topic.TopicType.ToString(), topic.Required, topic.GetWholeTitle()));
                            // Transposition swaps which option list forms the displayed rows. The
                            // lookup dimension stays the same, because the concatenation order
                            // flips with it.
                            List<TopicOptionBase> rows = matrixSingle.Transposed ? matrixSingle.OptionsY : matrixSingle.OptionsX;
                            List<TopicOptionBase> cols = matrixSingle.Transposed ? matrixSingle.OptionsX : matrixSingle.OptionsY;
                            IEnumerable<ICtrlBase> rowCtrls = matrixSingle.Controlls.GetAllOptions();

                            foreach (TopicOptionBase row in rows)
                            {
                                sb.Append("<div id='MatrixTitle'>");
                                foreach (TopicOptionBase col in cols)
                                {
                                    // In both branches the dimension is the Y option's
                                    // BindingControl followed by the X option's. If a Y option
                                    // binds "B" and an X option binds "2", the cell is "B2"
                                    // whether or not the matrix is transposed.
                                    var dim = matrixSingle.Transposed ? row.BindingControl + col.BindingControl : col.BindingControl + row.BindingControl;
                                    // First throws InvalidOperationException when no control has
                                    // the computed Dimension, so every row/column pair must have a
                                    // matching control.
                                    var lid = (rowCtrls.First(t => t.Dimension == dim)).LinkId;
                                    sb.Append(string.Format("<div lid='{0}' reg='{1}'></div>", lid, survey.BaseRegionId));
                                }
                                sb.Append("</div>");
                            }
                            sb.Append("</div>");
                        }
                        break;
                    case TopicType.MatrixMultiChoice:
                        {
                            MatrixMultiChoice matrixMulti = topic as MatrixMultiChoice;
                            sb.Append(string.Format("<div id='TopicData' type='{0}' required='{1}'>{2}", topic.TopicType.ToString(), topic.Required, topic.GetWholeTitle()));
                            // Same row/column selection as the single-choice matrix above, so both
                            // matrix kinds list cells in the same order.
                            List<TopicOptionBase> rows = matrixMulti.Transposed ? matrixMulti.OptionsY : matrixMulti.OptionsX;
                            List<TopicOptionBase> cols = matrixMulti.Transposed ? matrixMulti.OptionsX : matrixMulti.OptionsY;
                            IEnumerable<ICtrlBase> rowCtrls = matrixMulti.Controlls.GetAllOptions();

                            foreach (TopicOptionBase row in rows)
                            {
                                sb.Append("<div id='MatrixTitle'>");
                                foreach (TopicOptionBase col in cols)
                                {
                                    // Same Y-then-X dimension rule as the single-choice matrix,
                                    // giving the same control for a cell in either orientation.
                                    var dim = matrixMulti.Transposed ? row.BindingControl + col.BindingControl : col.BindingControl + row.BindingControl;
                                    var lid = (rowCtrls.First(t => t.Dimension == dim)).LinkId;
                                    sb.Append(string.Format("<div lid='{0}' reg='{1}'></div>", lid, survey.BaseRegionId));
                                }
                                sb.Append("</div>");
                            }
                            sb.Append("</div>");
                        }
                        break;
                    case TopicType.SingleText:
                        {
                            SingleText singleText = topic as SingleText;
                            // Text topics expose WordMin and WordMax as min and max, for a length
                            // check.
                            sb.Append(string.Format("<div id='TopicData' type='{0}' required='{1}' min='{2}' max='{3}'>{4}", topic.TopicType.ToString(), topic.Required, singleText.WordMin, singleText.WordMax, topic.GetWholeTitle()));
                            sb.Append(string.Format("<div lid='{0}' reg='{1}'></div>", singleText.GetDataLinkId(), survey.BaseRegionId));
                            sb.Append("</div>");
                        }
                        break;
                    case TopicType.MultiText:
                        {
                            MultilineText multiliText = topic as MultilineText;
                            sb.Append(string.Format("<div id='TopicData' type='{0}' required='{1}' min='{2}' max='{3}'>{4}", topic.TopicType.ToString(), topic.Required, multiliText.WordMin, multiliText.WordMax, topic.GetWholeTitle()));
                            sb.Append(string.Format("<div lid='{0}' reg='{1}'></div>", multiliText.GetDataLinkId(), survey.BaseRegionId));
                            sb.Append("</div>");
                        }
                        break;
                    case TopicType.FillBlanks:
                        {
                            FillBlanks fillBlanks = topic as FillBlanks;
                            sb.Append(string.Format("<div id='TopicData' type='{0}' required='{1}'>{2}", topic.TopicType.ToString(), topic.Required, topic.GetWholeTitle()));
                            //添加每个选项的linkId和 Reg
                            foreach (ICtrlBase ctrl in fillBlanks.Controlls)
                            {
                                sb.Append(string.Format("<div lid='{0}' reg='{1}'></div>", ctrl.LinkId, survey.BaseRegionId));
                            }
                            sb.Append("</div>");
                        }
                        break;
                    case TopicType.Weighing:
                        {
                            Weighing weighing = topic as Weighing;
                            // Weighing data carries TotalWeight as total, so the entered weights
                            // can be summed against it.
                            sb.Append(string.Format("<div id='TopicData' type='{0}' required='{1}' total='{2}'>{3}", topic.TopicType.ToString(), topic.Required, weighing.TotalWeight, topic.GetWholeTitle()));
                            //添加每个选项的linkId和 Reg
                            foreach (ICtrlBase ctrl in weighing.Controlls)
                            {
                                sb.Append(string.Format("<div lid='{0}' reg='{1}'></div>", ctrl.LinkId, survey.BaseRegionId));
                            }
                            sb.Append("</div>");
                        }
                        break;
                    // Types without a case here, such as Order, Enumerate and Label, produce no
                    // TopicData entry.
                    default:
                        break;
                }
            }
            sb.Append("</div>");
        }

        /// <summary>
        /// Public single-topic entry for design mode: hasDataLink is always false, so _surveyBase
        /// is never read on this path.
        /// </summary>
        public void ToHtml(ITopicBase topic, StringBuilder sb, bool withEdit,bool hiddenRequired)
        {
            ToHtml(topic, sb, withEdit, false, hiddenRequired);
        }

        /// <summary>
        /// 将topic转为html.
        /// </summary>
        /// <param name="topic">问卷题目.</param>
        /// <param name="sb">sb.</param>
        /// <param name="withEdit">是否带有编辑区.</param>
        /// <param name="hasDataLink">是否带有数据提交需要的属性.</param>
        /// <param name="hiddenRequired">hiddenRequired.</param>
        private void ToHtml(ITopicBase topic, StringBuilder sb, bool withEdit, bool hasDataLink, bool hiddenRequired)
        {
            // Depth comes from TopicNoWrapper.GetTopicLevel, and stays 0 when the topic has no
            // number. A level above 1 marks a merged sub-topic: it gets the div_question_merge
            // class, a hidden number column, no type tag, and an indent of (level − 1) × 30px, so
            // level 3 indents 60px.
            int topicLevel = 0;
            if (!string.IsNullOrEmpty(topic.TopicNO))
            {
                topicLevel = TopicNoWrapper.GetTopicLevel(topic.TopicNO);
            }
            bool isTopicMerge = (topicLevel > 1 ? true : false);
            // Outer container for the topic. Its id is the topic Id and topictype is the enum
            // name; every path below closes it with the final append in this method.
            sb.Append(string.Format("<div id='{0}'  class='div_question {1}' topictype='{2}' tabindex='-1' >", topic.Id, isTopicMerge == true ? "div_question_merge" : "", topic.TopicType.ToString()));

            // Label topics skip the title block. In edit mode only the label editor is written;
            // otherwise the label HTML is written, plus the toolbar in plain design preview.
            if (topic.TopicType == TopicType.Label)
            {
                if (withEdit == true)
                {
                    HtmlEditContent(topic, sb, hiddenRequired);
                }
                else
                {
                    HtmlPreviewContent(topic, sb, hasDataLink);
                    if (hasDataLink == false)
                    {
                        ToolBarBottom(sb, topic);
                    }
                }
            }
            else
            {
                // Preview mode gets the indented div_preview_normal wrapper; edit mode gets
                // div_preview, with no indent.
                if (withEdit == false)
                {
                    // Indent is (level − 1) × 30px for numbered topics and 0 for unnumbered ones;
                    // level 1 also gives 0.
                    sb.Append(string.Format("<div class='div_preview_normal' top='top' style='margin-left:{0}px'>", topicLevel > 0 ? (topicLevel - 1) * 30 : 0));
                }
                else
                {
                    sb.Append("<div class='div_preview' >");
                }
                sb.Append("<div class='div_title_question_all' style='margin-left:10px;'>");
                // DisplayTopicType is instance state overwritten for each topic just before it is
                // read in the title format below, so the "[TopicName]" tag appears only for topics
                // that are not merged.
                DisplayTopicType = isTopicMerge ? false : true;
                sb.Append("<div class='div_title_question' >");
                // The number column is hidden in edit mode and for merged topics; otherwise the
                // style fragment is empty.
                string isHiddenNoEdit = withEdit == true ? "display:none;" : (isTopicMerge == true ? "display:none;" : "");
                // A number such as "3" becomes "3."; a missing number gives an empty column rather
                // than a lone dot.
                string topicNO = string.IsNullOrEmpty(topic.TopicNO) ? "" : topic.TopicNO + ".";
                // Fill-blank titles go through GetFillBlanks, which encodes the text itself and
                // turns underscore runs into inputs. Every other title is only HTML-encoded.
                if (topic.TopicType == TopicType.FillBlanks)
                {
                    // The format arguments are {0} the number, {1} the title markup, {2} the hide
                    // style for the number, {3} the optional "[TopicName]" tag, and {4} a style
                    // that hides the red asterisk when the topic is not Required.
                    sb.Append(string.Format("<div style='float:left;width:30px;{2}'>{0}</div><div style='float: left;max-width:90%;word-wrap:break-word'><font id='TopicTitle'>{1}</font><font style='color:#66CCFF;margin-left:5px;'>{3}</font><font id='isRequired' style='color: red;{4}'>&nbsp;*</font></div>", topicNO, GetFillBlanks(topic.Title, (FillBlanks)topic, hasDataLink), isHiddenNoEdit, DisplayTopicType == true ? "[" + topic.TopicName + "]" : "", topic.Required == true ? "" : "display:none;"));
                }
                else
                {
                    sb.Append(string.Format("<div style='float:left;width:30px;{2}'>{0}</div><div style='float: left;max-width:90%;word-wrap:break-word'><font id='TopicTitle'>{1}</font><font style='color:#66CCFF;margin-left:5px;'>{3}</font><font id='isRequired' style='color: red;{4}'>&nbsp;*</font></div>", topicNO, HttpUtility.HtmlEncode(topic.Title), isHiddenNoEdit, DisplayTopicType == true ? "[" + topic.TopicName + "]" : "", topic.Required == true ? "" : "display:none;"));
                }
                // In edit mode the preview above is labelled on the right, so the panel below
                // reads as the editor for it.
                if (withEdit == true)
                {
                    sb.Append("<span style='color: red;float:right;margin-right:15px;'>预览图</span>");
                }
                sb.Append("</div>");
                sb.Append("<div style='clear: both;height:0px;'></div>");

                string topicDescription = string.Empty;
                if (string.IsNullOrEmpty(topic.Description) == false)
                {
                    // Encoding happens before the replacements. Done the other way round, the
                    // inserted <br> would be escaped into literal text. For example, "a  b\nc"
                    // becomes "a&nbsp;&nbsp;b<br>c", which keeps the line break and the double
                    // space.
                    topicDescription = HttpUtility.HtmlEncode(topic.Description).Replace("\n", "<br>").Replace(" ", "&nbsp;");
                }
                sb.Append(string.Format("<div class='div_description_question' style='margin-left:30px;max-width:80%'><font style='font-weight:normal;font-style:italic'>{0}</font></div>", topicDescription));
                sb.Append("<div style='clear: both;height:0px;'></div>");
                sb.Append("</div>");
                // Type-specific body. The toolbar follows only in design preview, not in edit mode
                // and not in the published form.
                HtmlPreviewContent(topic, sb, hasDataLink);
                if (withEdit == false && hasDataLink == false)
                {
                    ToolBarBottom(sb, topic);
                }
                // Closes the preview wrapper opened above, in both the edit and the preview
                // branch.
                sb.Append("</div>");
                // Edit panel: a title field, a description field, then the type-specific settings
                // from HtmlEditContent.
                if (withEdit == true)
                {
                    sb.Append("<div id='question_Edit' center='center' >");
                    sb.Append(" <div class='div_title_attr_question' style='background:none;border:none;margin:none;padding:none'>");
                    sb.Append("<div style='margin-left: 15px;'>");
                    sb.Append("<div class='spantop'>");
                    sb.Append("<div>");
                    sb.Append("<span style=' vertical-align:top'>标题：</span>");
                    //题干不为fillblank 不支持换行
                    if (topic.TopicType != TopicType.FillBlanks)
                    {
                        // The title is HTML-encoded into both value and title, so quotes in it
                        // cannot end the attribute early.
                        sb.Append(string.Format("<input type='text'  id='topicTitle' class='verifytxt' maxlength='225' defaultvalue='请输入标题' style='width:90%;' value='{0}' title='{1}'>", HttpUtility.HtmlEncode(topic.Title), HttpUtility.HtmlEncode(topic.Title)));
                    }
                    else
                    {
                        // Fill-blank titles are edited in a multi-line textarea, because
                        // GetFillBlanks renders their newlines as <br>.
                        sb.Append(string.Format("<textarea id='fillBlanksContent'  class='verifytxt' maxlength='225' defaultvalue='请输入标题' rows='5' style='width:90%;'>{0}</textarea>", HttpUtility.HtmlEncode(topic.Title)));
                    }
                    sb.Append("</div>");
                    //标题非空验证提示
                    sb.Append("<div style='margin-bottom:5px;margin-top:2px;margin-left:35px;'><font id='titleErr1' color='red' style='visibility:hidden;height:15px'><b>标题不能为空！</b></font></div>");
                    sb.Append("<div ><span style='vertical-align:top;'>描述：</span>");
                    sb.Append("<textarea id='description' rows='2' style='width:90%' maxlength='450'>");
                    // Description text is encoded inside the textarea, so its raw newlines
                    // round-trip unchanged.
                    sb.Append(HttpUtility.HtmlEncode(topic.Description));
                    sb.Append("</textarea></div></div></div>");
                    // Type-specific settings come after the shared title and description fields,
                    // inside the same question_Edit block.
                    HtmlEditContent(topic, sb, hiddenRequired);
                    sb.Append("</div>");
                    sb.Append("</div>");
                }
            }
            // Closes the outer topic div opened at the top of the method.
            sb.Append("</div>");
        }

        /// <summary>
        /// Walks the title one character at a time, gathering consecutive underscores in temp. Any
        /// other character first flushes temp through AddUnderLineOrInput, then writes &lt;br&gt;
        /// for '\n' or the encoded character. For example, "Age___years" yields "Age", an 84px
        /// input for OptionsX[0], then "years". A null or empty title returns an empty string.
        /// </summary>
        private string GetFillBlanks(string title, FillBlanks topic, bool hasDataLink)
        {
            StringBuilder sb = new StringBuilder();
            if (title == null)
            {
                return string.Empty;
            }
            string temp = string.Empty;
            int index = 0;
            int idx = 0;
            // The controls are copied into a list so they can be indexed in step with OptionsX:
            // the nth blank uses the nth option and the nth control.
            List<ICtrlBase> ctrlBases = new List<ICtrlBase>(topic.Controlls.GetAllOptions());
            foreach (char ch in title)
            {
                if (ch == '_')
                {
                    temp += ch;
                }
                else
                {
                    // Flushing before the current character is written keeps blanks in the same
                    // place as in the title text.
                    AddUnderLineOrInput(temp, sb, ctrlBases, ref index, hasDataLink, topic);
                    temp = string.Empty;
                    if (ch == '\n')
                    {
                        sb.Append("<br>");
                    }
                    else
                    {
                        sb.Append(HttpUtility.HtmlEncode(ch.ToString()));
                    }
                }

                // idx counts processed characters. When it reaches the title length, a run of
                // underscores at the very end is flushed; if the last character was not an
                // underscore, temp is empty and the flush does nothing.
                idx++;
                if (idx == title.Length)
                {
                    AddUnderLineOrInput(temp, sb, ctrlBases, ref index, hasDataLink, topic);
                }
            }
            return sb.ToString();
        }


        /// <summary>
        /// A run shorter than three underscores is written back unchanged, so "__" stays "__". A
        /// longer run becomes one text input for OptionsX[index], 28px per underscore wide, and
        /// advances index. There must be at least as many options (and, with data links, controls)
        /// as qualifying runs, or the list indexer throws ArgumentOutOfRangeException.
        /// </summary>
        private void AddUnderLineOrInput(string temp, StringBuilder value, List<ICtrlBase> ctrlBases, ref int index, bool hasDataLink, FillBlanks topic)
        {
            if (temp.Length >= 3)
            {
                // The control type of the matching option chooses the client-side filter. Plain
                // text gets none, integer gets the digits-only VerifyNumber, and every other type,
                // including double and percent, gets the two-decimal VerifyDotNumber.
                bool isTextBox = topic.OptionsX[index].CtrlType == CtrlType.ct_TextBox;
                bool isInteger = topic.OptionsX[index].CtrlType == CtrlType.ct_TextBoxOfInt;
                bool isPercent = topic.OptionsX[index].CtrlType == CtrlType.ct_TextBoxOfPercent;
                string verify = string.Empty;

                if (isTextBox == false)
                {
                    if (isInteger == true)
                    {
                        verify = VerifyNumber;
                    }
                    else
                    {
                        verify = VerifyDotNumber;
                    }
                }
                // Percent blanks always end up with the decimal filter, and a "%" is appended
                // after their input.
                if (isPercent == true)
                {
                    verify = VerifyDotNumber;
                }

                // The data-link input takes prevalue from the option title, valueType from
                // GetTypeNameEng, reg from the survey's BaseRegionId and lid from the matching
                // control. It also carries the option Id, the 255-character limit and the filter.
                // The design-mode input instead shows the Chinese type label in red as its value.
                if (hasDataLink)
                {
                    value.Append(string.Format("&nbsp;<input type='text' class='underline' prevalue='{3}' valueType='{4}' style='width:{0}px' reg='{1}' lid='{2}' {5} optionid='{6}' {7}/>{8}&nbsp;", temp.Length * InitialFillBlanksWidth, _surveyBase.BaseRegionId, ctrlBases[index].LinkId, HttpUtility.HtmlEncode(topic.OptionsX[index].Title), GetTypeNameEng(topic.OptionsX[index].CtrlType), verify, topic.OptionsX[index].Id, InputMaxLength, isPercent ? "%" : string.Empty));
                }
                else
                {
                    //默认值换成标题 提示类型
                    value.Append(string.Format("&nbsp;<input type='text' class='underline' value='{3}' prevalue='{1}' valueType='{2}' style='width:{0}px;color: red; text-align: center;font-size:12px;' />{4}&nbsp;", temp.Length * InitialFillBlanksWidth,HttpUtility.HtmlEncode(topic.OptionsX[index].Title), GetTypeNameEng(topic.OptionsX[index].CtrlType), GetTypeName(topic.OptionsX[index].CtrlType),isPercent?"%":string.Empty));
                }
                // index only advances for a real blank, so short underscore runs never consume an
                // option.
                index++;
            }
            else
            {
                // temp is empty on most calls, because every non-underscore character triggers a
                // flush.
                if(temp.Length!=0)
                {
                    value.Append(temp);
                }
            }
        }



        /// <summary>
        /// Chinese type label shown inside design-mode blanks. Unknown types fall back to the text
        /// label.
        /// </summary>
        private string GetTypeName(CtrlType type)
        {
            switch (type)
            {
                case CtrlType.ct_TextBox:
                    return "[文本]";
                case CtrlType.ct_TextBoxOfInt:
                    return "[整数]";
                case CtrlType.ct_TextBoxOfDouble:
                    return "[小数]";
                case CtrlType.ct_TextBoxOfPercent:
                    return "[百分数]";
                default:
                    return "[文本]";

            }
        }

        /// <summary>
        /// Written to the valueType attribute. The four results match the option values of the
        /// fillBlanksType select in HtmlEditContentFillBlanks, and unknown types map to "text".
        /// </summary>
        private string GetTypeNameEng(CtrlType type)
        {
            switch (type)
            {
                case CtrlType.ct_TextBox:
                    return "text";
                case CtrlType.ct_TextBoxOfInt:
                    return "integer";
                case CtrlType.ct_TextBoxOfDouble:
                    return "float";
                case CtrlType.ct_TextBoxOfPercent:
                    return "percent";
                default:
                    return "text";

            }
        }

        /// <summary>
        /// 在题目右下角展现的功能区.
        /// </summary>
        /// <param name="sb">sb.</param>
        private void ToolBarBottom(StringBuilder sb, ITopicBase topic)
        {
            // Design-preview toolbar for one topic. Each link has the topic Id as its element id
            // and passes itself to a handler on $.m('SurveyDesignFormModel'), so the handler finds
            // the topic from the anchor. The inner spanRight block starts with visibility hidden.
            sb.Append("<div style='height: 24px; visibility: visible;'>");
            sb.Append("<div class='spanRight' style='clear: none;visibility:hidden'>");
            sb.Append("<ul class='stuff'>");
            sb.Append("<li>");
            sb.Append(string.Format("<a title='合并' id='{0}' onclick=\"$.m('SurveyDesignFormModel').onTopicMerge(this)\" href='javascript:void(0);'>", topic.Id));
            sb.Append("<span class='survey_merge'></span>");
            sb.Append("<span>合并</span>");
            sb.Append("</a>");
            sb.Append("</li>");
            sb.Append("<li>");
            sb.Append(string.Format("<a title='拆解' id='{0}' onclick=\"$.m('SurveyDesignFormModel').onTopicDetach(this)\" href='javascript:void(0);'>", topic.Id));
            sb.Append("<span class='survey_separate'></span>");
            sb.Append("<span>拆解</span>");
            sb.Append("</a>");
            sb.Append("</li>");
            sb.Append("<li>");
            sb.Append(string.Format("<a title='在此题下方插入题目' id='{0}' onclick=\"$.m('SurveyDesignFormModel').onInsertTopic(this)\" href='javascript:void(0);'>", topic.Id));
            sb.Append("<span class='Icon_InsertRow'></span>");
            sb.Append("<span>插入</span>");
            sb.Append("</a>");
            sb.Append("</li>");
            sb.Append("<li>");
            sb.Append(string.Format("<a title='编辑' id='{0}' onclick=\"$.m('SurveyDesignFormModel').onTopicEdit(this)\" href='javascript:void(0);'>", topic.Id));
            sb.Append("<span class='design-icon design-finish'></span>");
            sb.Append("<span>编辑</span>");
            sb.Append("</a>");
            sb.Append("</li>");
            sb.Append("<li>");
            sb.Append(string.Format("<a title='复制' id='{0}' onclick=\"$.m('SurveyDesignFormModel').onTopicCopy(this)\" href='javascript:void(0);'>", topic.Id));
            sb.Append("<span class='design-icon design-copy'></span>");
            sb.Append("<span>复制</span>");
            sb.Append("</a>");
            sb.Append("</li>");
            sb.Append("<li>");
            sb.Append(string.Format("<a title='删除' id='{0}' onclick=\"$.m('SurveyDesignFormModel').onTopicDel(this)\" href='javascript:void(0);'>", topic.Id));
            sb.Append("<span class='design-icon design-delete'></span>");
            sb.Append("<span>删除</span>");
            sb.Append("</a>");
            sb.Append("</li>");
            sb.Append("<li>");
            sb.Append(string.Format("<a title='保存到题库' id='{0}' onclick=\"$.m('SurveyDesignFormModel').onSaveToBank(this)\" href='javascript:void(0);'>", topic.Id));
            sb.Append("<span class='design-icon design-save'></span>");
            sb.Append("<span>保存到题库</span>");
            sb.Append("</a>");
            sb.Append("</li>");
            sb.Append("<li>");
            sb.Append(string.Format("<a title='上移' id='{0}' onclick=\"$.m('SurveyDesignFormModel').moveUp(this)\" href='javascript:void(0);'>", topic.Id));
            sb.Append("<span class='design-icon design-up'></span>");
            sb.Append("<span>上移</span>");
            sb.Append("</a>");
            sb.Append("</li>");
            sb.Append("<li>");
            sb.Append(string.Format("<a title='下移' id='{0}' onclick=\"$.m('SurveyDesignFormModel').moveDown(this)\" href='javascript:void(0);'>", topic.Id));
            sb.Append("<span class='design-icon design-down'></span>");
            sb.Append("<span>下移</span>");
            sb.Append("</a>");
            sb.Append("</li>");
            sb.Append("<li>");
            sb.Append(string.Format("<a title='移动到最前' id='{0}' onclick=\"$.m('SurveyDesignFormModel').moveToFirst(this)\" href='javascript:void(0);'>", topic.Id));
            sb.Append("<span class='design-icon design-first'></span>");
            sb.Append("<span>最前</span>");
            sb.Append("</a>");
            sb.Append("</li>");
            sb.Append("<li>");
            sb.Append(string.Format("<a title='移动到最后' id='{0}' onclick=\"$.m('SurveyDesignFormModel').moveToLast(this)\" href='javascript:void(0);'>", topic.Id));
            sb.Append("<span class='design-icon design-last'></span>");
            sb.Append("<span>最后</span>");
            sb.Append("</a>");
            sb.Append("</li>");
            // Clearing div so the floated toolbar items do not leak their float into the following
            // layout.
            sb.Append("<div style='clear:both;'></div>");
            sb.Append("</ul>");
            sb.Append("</div>");
            sb.Append("<div style='clear: both;'></div>");
            sb.Append("</div>");
        }

        /// <summary>
        /// topic转化为编辑模式的app.
        /// </summary>
        /// <param name="topicBase">topicBase.</param>
        /// <param name="sb">sb.</param>
        private void HtmlEditContent(ITopicBase topicBase, StringBuilder sb, bool hiddenRequired)
        {
            // Dispatches to the edit panel of each topic type. A TopicType with no case writes
            // nothing. The explicit casts throw InvalidCastException if the runtime class does not
            // match the enum value.
            switch (topicBase.TopicType)
            {
                case TopicType.SingleChoice:
                    HtmlEditContentSingleChoice((SingleChoice)topicBase, sb, hiddenRequired);
                    break;
                case TopicType.MultiChoice:
                    HtmlEditContentMultiChoice((MultiChoice)topicBase, sb, hiddenRequired);
                    break;
                case TopicType.SingleText:
                    HtmlEditContentSingleText((SingleText)topicBase, sb, hiddenRequired);
                    break;
                case TopicType.MultiText:
                    HtmlEditContentMultilineText((MultilineText)topicBase, sb, hiddenRequired);
                    break;
                case TopicType.MatrixSingleChoice:
                    HtmlEditContentMatrixSingleChoice((MatrixSingleChoice)topicBase, sb, hiddenRequired);
                    break;
                case TopicType.MatrixMultiChoice:
                    HtmlEditContentMatrixMultiChoice((MatrixMultiChoice)topicBase, sb, hiddenRequired);
                    break;
                case TopicType.Order:
                    HtmlEditContentOrder((OrderTopic)topicBase, sb, hiddenRequired);
                    break;
                case TopicType.Enumerate:
                    HtmlEditContentEnumerate((Enumerate)topicBase, sb, hiddenRequired);
                    break;
                case TopicType.Weighing:
                    HtmlEditContentWeighing((Weighing)topicBase, sb, hiddenRequired);
                    break;
                case TopicType.Label:
                    HtmlEditContentLabel((LabelTopic)topicBase, sb, hiddenRequired);
                    break;
                case TopicType.FillBlanks:
                    HtmlEditContentFillBlanks((FillBlanks)topicBase, sb, hiddenRequired);
                    break;
            }
        }

        /// <summary>
        /// 初始化topic为编辑的样式.
        /// </summary>
        /// <param name="topicBase">topicBase.</param>
        /// <param name="sb">sb.</param>
        public static void HtmlOptionContent(ITopicBase topicBase, StringBuilder sb)
        {
            // Static helper that writes weight-setting rows for single-choice, multi-choice and
            // order topics. Only <tr> elements are written, so the caller supplies the enclosing
            // table. MatrixSingleChoice and all other types write nothing.
            switch (topicBase.TopicType)
            {
                case TopicType.SingleChoice:
                    HtmlOptionContentSingleChoice((SingleChoice)topicBase, sb);
                    break;
                case TopicType.MultiChoice:
                    HtmlOptionContentMultiChoice((MultiChoice)topicBase, sb);
                    break;
                case TopicType.Order:
                    HtmlOptionContentOrder((OrderTopic)topicBase, sb);
                    break;
                case TopicType.MatrixSingleChoice:
                    break;
            }
        }

        /// <summary>
        /// 单选题修建设置.
        /// </summary>
        /// <param name="singleChoice">singleChoice.</param>
        /// <param name="sb">sb.</param>
        private static void HtmlOptionContentSingleChoice(SingleChoice singleChoice, StringBuilder sb)
        {
            // 标题.
            sb.Append("<tr>");
            // Heading row: topic number, encoded title and the type tag. The options follow in a
            // nested table.
            sb.Append(string.Format("<td class='question' valign='center' height='25'>{0}.&nbsp;&nbsp; {1}&nbsp;[单选题]</td>", singleChoice.TopicNO, HttpUtility.HtmlEncode(singleChoice.Title)));
            sb.Append("</tr>");

            // 选项.
            sb.Append("<tr>");
            sb.Append("<td>");
            sb.Append("<table cellspacing='0' cellpadding='0'>");
            sb.Append("<tbody>");

            // 选项.
            foreach (MultiChoiceDefine option in singleChoice.OptionsX)
            {
                sb.Append("<tr class='answer'>");
                sb.Append(string.Format("<td nowrap=''>&nbsp;{0}</td>", HttpUtility.HtmlEncode(option.Title)));
                sb.Append("<td width='15'></td>");
                sb.Append("<td nowrap='' align='right'>");
                sb.Append("权重：");
                // Each weight input is named by the option Id, which ties the entered value to its
                // option; the digits-only filter keeps the value numeric.
                sb.Append(string.Format("<input value='{0}'  name='{1}' size='10' {2}>", option.Weight, option.Id, VerifyNumber));
                sb.Append("</td>");
                sb.Append("</tr>");
            }
            sb.Append("</tbody>");
            sb.Append("</table>");
            sb.Append("</td>");
            sb.Append("</tr>");
        }

        /// <summary>
        /// 多选题排序.
        /// </summary>
        /// <param name="multiChoice">多选题顶级设计类.</param>
        /// <param name="sb">SB.</param>
        private static void HtmlOptionContentMultiChoice(MultiChoice multiChoice, StringBuilder sb)
        {
            // 标题.
            sb.Append("<tr>");
            // Same layout as the single-choice weight rows, with the multi-choice tag.
            sb.Append(string.Format("<td class='question' valign='center' height='25'>{0}.&nbsp;&nbsp;  {1}&nbsp;[多选题]</td>", multiChoice.TopicNO, HttpUtility.HtmlEncode(multiChoice.Title)));
            sb.Append("</tr>");

            // 选项.
            sb.Append("<tr>");
            sb.Append("<td>");
            sb.Append("<table cellspacing='0' cellpadding='0'>");
            sb.Append("<tbody>");
            foreach (MultiChoiceDefine option in multiChoice.OptionsX)
            {
                sb.Append("<tr class='answer'>");
                sb.Append(string.Format("<td nowrap=''>&nbsp;{0}</td>", HttpUtility.HtmlEncode(option.Title)));
                sb.Append("<td width='15'></td>");
                sb.Append("<td nowrap='' align='right'>");
                sb.Append("权重：");
                // Name is the option Id, as in the single-choice weight rows.
                sb.Append(string.Format("<input value='{0}' name='{1}' size='10' {2}>", option.Weight, option.Id, VerifyNumber));
                sb.Append("</td>");
                sb.Append("</tr>");
            }
            sb.Append("</tbody>");
            sb.Append("</table>");
            sb.Append("</td>");
            sb.Append("</tr>");
        }

        /// <summary>
        /// 多选题排序.
        /// </summary>
        /// <param name="order">排序设计类.</param>
        /// <param name="sb">SB.</param>
        private static void HtmlOptionContentOrder(OrderTopic order, StringBuilder sb)
        {
            // 标题.
            sb.Append("<tr>");
            sb.Append(string.Format("<td class='question' valign='center' height='25'>{0}.&nbsp;&nbsp; {1}&nbsp;[排序题]</td>", order.TopicNO, HttpUtility.HtmlEncode(order.Title)));
            sb.Append("</tr>");

            // 选项.
            sb.Append("<tr>");
            sb.Append("<td>");
            sb.Append("<table cellspacing='0' cellpadding='0'>");
            sb.Append("<tbody>");


            // 排序选项.
            List<decimal> weights = order.Weights;
            string weight;
            // One row per ranking position (CtrlRowCount), not per option. Stored weights are used
            // only when their count equals CtrlRowCount; otherwise every row shows "1". For
            // example, three positions with two stored weights all show "1", and a null list does
            // the same.
            for (int i = 0; i < order.CtrlRowCount; i++)
            {
                if (weights != null && weights.Count == order.CtrlRowCount)
                {
                    weight = weights[i].ToString();
                }
                else
                {
                    weight = "1";
                }

                string label;
                // Position labels are "第" followed by TopicUtils.ConvertDigit for positions 1–10,
                // and by Convert2Digit from position 11 on (i is zero-based here).
                if (i >= 10)
                {
                    label = string.Format("第{0}", TopicUtils.Convert2Digit((i + 1).ToString(CultureInfo.InvariantCulture)));
                }
                else
                {
                    label = string.Format("第{0}", TopicUtils.ConvertDigit((i + 1).ToString(CultureInfo.InvariantCulture), true));
                }

                sb.Append("<tr class='answer'>");
                sb.Append(string.Format("<td nowrap=''>&nbsp;{0}</td>", label));
                sb.Append("<td width='15'></td>");
                sb.Append("<td nowrap='' align='right'>");
                sb.Append("权重：");
                // Name is order.Key followed by the zero-based position, so with key "K" the third
                // row is named "K2".
                sb.Append(string.Format("<input value='{0}' name='{1}' size='10' {2}>", weight, order.Key + (i).ToString(), VerifyNumber));
                sb.Append("</td>");
                sb.Append("</tr>");
            }
            sb.Append("</tbody>");
            sb.Append("</table>");
            sb.Append("</td>");
            sb.Append("</tr>");
        }

        /// <summary>
        /// topic转化为html展现的app.
        /// </summary>
        /// <param name="topicBase">topicBase.</param>
        /// <param name="sb">sb.</param>
        private void HtmlPreviewContent(ITopicBase topicBase, StringBuilder sb, bool hasDataLink)
        {
            // Dispatches to the preview body of each topic type. Label topics take no hasDataLink
            // because their content is fixed markup, and unlisted types write nothing.
            switch (topicBase.TopicType)
            {
                case TopicType.SingleChoice:
                    HtmlPreviewContentSingleChoice((SingleChoice)topicBase, sb, hasDataLink);
                    break;
                case TopicType.MultiChoice:
                    HtmlPreviewContentMultiChoice((MultiChoice)topicBase, sb, hasDataLink);
                    break;
                case TopicType.SingleText:
                    HtmlPreviewContentSingleText((SingleText)topicBase, sb, hasDataLink);
                    break;
                case TopicType.MultiText:
                    HtmlPreviewContentMultilineText((MultilineText)topicBase, sb, hasDataLink);
                    break;
                case TopicType.MatrixSingleChoice:
                    HtmlPreviewContentMatrixSingleChoice((MatrixSingleChoice)topicBase, sb, hasDataLink);
                    break;
                case TopicType.MatrixMultiChoice:
                    HtmlPreviewContentMatrixMultiChoice((MatrixMultiChoice)topicBase, sb, hasDataLink);
                    break;
                case TopicType.Order:
                    HtmlPreviewContentOrder((OrderTopic)topicBase, sb, hasDataLink);
                    break;
                case TopicType.Enumerate:
                    HtmlPreviewContentEnumerate((Enumerate)topicBase, sb, hasDataLink);
                    break;
                case TopicType.Weighing:
                    HtmlPreviewContentWeighing((Weighing)topicBase, sb, hasDataLink);
                    break;
                case TopicType.Label:
                    HtmlPreviewContentLabel((LabelTopic)topicBase, sb);
                    break;
                case TopicType.FillBlanks:
                    HtmlPreviewContentFillBlanks((FillBlanks)topicBase, sb, hasDataLink);
                    break;
            }
        }

        /// <summary>
        /// 多选题转化为预览的html.
        /// </summary>
        /// <param name="multiChoice">多选题.</param>
        /// <param name="sb">sb.</param>
        /// <param name="hasDataLink">hasDataLink.</param>
        private void HtmlPreviewContentMultiChoice(MultiChoice multiChoice, StringBuilder sb, bool hasDataLink)
        {
            // Options are floated li items, RowCount to a line, each width from GetWidthForOption.
            // In data-link mode each checkbox carries its link id, and the option's free-text box
            // carries the link id returned through the out parameter.
            sb.Append("<div class='div_table_radio_question'>");
            sb.Append("<div class='div_table_clear_top'></div>");
            sb.Append("<ul style='margin-top: 0px; margin-bottom: 0px;'>");
            int j = 0;
            int lid;
            foreach (MultiChoiceDefine def in multiChoice.OptionsX)
            {
                // Before every RowCount-th option except the first, a clearing div starts a new
                // line: RowCount 3 breaks before the 4th and 7th options. RowCount must not be 0,
                // since integer modulo by zero throws DivideByZeroException.
                if (j % multiChoice.RowCount == 0 && j != 0)
                {
                    sb.Append("<div id='clearboth' style='clear:both;height:5px;'></div>");
                }
                sb.Append("<li style=' float:left;word-wrap:break-word;width:");
                sb.Append(GetWidthForOption(multiChoice.RowCount));
                sb.Append(";margin-right:5px;'>");

                //显示复选框
                lid = 0;
                if (hasDataLink)
                {
                    // The return value links the checkbox itself; the out value links the option's
                    // free-text input.
                    int inputLinkId = multiChoice.GetDataLinkId(def, out lid);
                    // Options driven by a select view use the survey's AssRegionId, add
                    // selectviewid and enumcode attributes, and never pre-check defaults.
                    if (multiChoice.SelectViewId > 0)
                    {
                        sb.Append(string.Format("<input type='checkbox' lid='{0}' reg='{1}' name='{2}' id='{3}' style='margin-right:5px;' {4}>",
                        inputLinkId, _surveyBase.AssRegionId, multiChoice.Key, def.Id, "selectviewid=" + multiChoice.SelectViewId + " enumcode=" + def.EnumCode));
                    }
                    else
                    {
                        // Default selection is applied only while _hasData is false.
                        sb.Append(string.Format("<input type='checkbox' {0} lid='{1}' reg='{2}' name='{3}' id='{4}' style='margin-right:5px;'> ",(def.DefaultSelected && !_hasData)? "checked='checked'" : string.Empty,
                        inputLinkId, _surveyBase.BaseRegionId, multiChoice.Key, def.Id));
                    }
                }
                else
                {
                    // The design preview always shows the default selection.
                    sb.Append(string.Format("<input type='checkbox' {0} style='margin-right:5px;' >", def.DefaultSelected ? "checked='checked'" : string.Empty));
                }

                AppendOptionNo(sb, j);
                sb.Append(HttpUtility.HtmlEncode(def.Title));
                // In data-link mode the free-text input takes the out link id. In design mode a
                // plain input of DefaultWidth pixels is shown.
                if (hasDataLink)
                {
                    if(def.AllowText)
                    {
                        sb.Append(string.Format("&nbsp;<input type='text' lid='{0}' reg='{1}'  style='width:{3}px;margin-left:2px;'  {2}/>", lid, _surveyBase.BaseRegionId, InputMaxLength, DefaultWidth));
                    }
                }
                else
                {
                    sb.Append(string.Format("{0}", def.AllowText ? "&nbsp;<input type='text' style='width:" + DefaultWidth + "px;margin-left:2px;' />" : string.Empty));
                }
                sb.Append("</li>");
                j += 1;
            }
            sb.Append("<div style='clear:both;'></div>");
            sb.Append("</ul>");
            sb.Append("</div>");
            sb.Append("<div class='div_table_clear_bottom'></div>");
        }

        /// <summary>
        /// 编辑状态下的多选生成.
        /// </summary>
        /// <param name="multiChoice">multiChoice.</param>
        /// <param name="sb">sb.</param>
        private void HtmlEditContentMultiChoice(MultiChoice multiChoice, StringBuilder sb, bool hiddenRequired)
        {
            // Edit panel for multi-choice: the shared options table, an optional required
            // checkbox, the per-line count select, the min/max choice selects, the enum-generation
            // link and hidden error texts that client script toggles by id.
            sb.Append("<div style='margin-left: 15px;'>");
            sb.Append("<div style='margin-top: 10px;'>");
            sb.Append("</div>");
            sb.Append("<div style='clear: both; x'>");
            GeneralOptionsTable(multiChoice.OptionsX, sb);
            sb.Append("</div>");
            sb.Append("<div style='margin: 5px 0pt;'>");
            sb.Append("<span>");

            if (hiddenRequired == false)
            {
                sb.Append(string.Format("<span style='margin-top:5px;vertical-align: middle;'><input type='checkbox'  id='isRequiredValue' style='vertical-align: middle;' tabindex='-1' title='用户在填写问卷时必须回答这道题' {0}/><label style='vertical-align: middle;margin-left:3px;'>必答题&nbsp;&nbsp;</label></span>", multiChoice.Required ? " checked='checked' " : string.Empty));
            }
            sb.Append("<span>每行显示");
            sb.Append("<select style='width:44px;' id='DisplayItemsNum' title='选择每行显示项数'>");
            // sumItem is the number of default-selected options. The min and max selects offer
            // only values from that number up to the option count: with 5 options and 2 defaults
            // the choices are 2–5 plus a blank. A stored value below sumItem has no matching
            // entry, so nothing is marked selected.
            int sumItem = multiChoice.OptionsX.FindAll(o => (o.DefaultSelected == true)).Count;
            foreach (int i in this._displayNum)
            {
                string isSelected = string.Empty;
                // Marks the stored RowCount. A value outside 1–6 leaves no entry marked.
                if (i == multiChoice.RowCount)
                {
                    isSelected = " selected='selected' ";
                }

                sb.Append(string.Format("<option value='{0}' {1}>{2}</option>", i, isSelected, i));
            }
            sb.Append("</select>个选项&nbsp;");
            sb.Append("</span>");
            sb.Append("<span>");
            sb.Append("&nbsp;&nbsp;最少选择");

            // Both selects are built in separate builders and appended afterwards, min first, each
            // followed by its caption.
            StringBuilder minOption = new StringBuilder();
            StringBuilder maxOption = new StringBuilder();

            int optionCount = multiChoice.OptionsX.Count;
            minOption.Append("<select style='width:44px;' id='minChoice' title='最少选项必须小于最大选项' >");
            // The blank entry is selected when MinChoice is 0, so 0 reads as "no minimum".
            minOption.Append(string.Format("<option value='' {0}></option>", multiChoice.MinChoice == 0 ? "selected" : ""));
            for (int i = 1; i <= optionCount; i++)
            {
                if (i >= sumItem)
                {
                    string isSelected = string.Empty;
                    if (i == multiChoice.MinChoice)
                    {
                        isSelected = " selected='selected' ";
                    }

                    minOption.Append(string.Format("<option value='{0}' {1}>{2}</option>", i, isSelected, i));
                }
            }
            minOption.Append("</select>");

            maxOption.Append("<select style='width:44px;' id='maxChoice' title='最少选项必须小于最大选项' >");
            // The blank entry is selected when MaxChoice is 0, so 0 reads as "no maximum".
            maxOption.Append(string.Format("<option value='' {0}></option>", multiChoice.MaxChoice == 0 ? "selected" : ""));
            for (int i = 1; i <= optionCount; i++)
            {
                if (i >= sumItem)
                {
                    string isSelected = string.Empty;
                    if (i == multiChoice.MaxChoice)
                    {
                        isSelected = " selected='selected' ";
                    }
                    maxOption.Append(string.Format("<option value='{0}' {1}>{2}</option>", i, isSelected, i));
                }
            }
            maxOption.Append("</select>");

            sb.Append(minOption);
            sb.Append("个选项</span>");
            sb.Append("<span>&nbsp;&nbsp;&nbsp;最多选择");
            sb.Append(maxOption);
            sb.Append("个选项</span>");
            sb.Append("<span><a id='generalOptions' style='margin-left:20px' href='javascript:void(0);' title='由枚举生成选项'><b>由枚举生成选项</b></a></span>");

            sb.Append("</span>");
            sb.Append("</div>");
            // The three error texts start hidden; client script shows them by id.
            sb.Append("<div id='errArea' style='margin:5px;height:15px;'><font id='textErr1' color='red' style='display:none'><b>最少项数必须小于等于最多项数！</b></font><font id='textErr2' color='red' style='display:none'><b>项数不能为0！</b></font><font id='textErr3' color='red' style='display:none'><b>选项信息不能为空！</b></font></div>");
            sb.Append("</div>");
        }


        /// <summary>
        /// 单选题HTML预览.
        /// </summary>
        /// <param name="singleChoice">singleChoice.</param>
        /// <param name="sb">sb.</param>
        private void HtmlPreviewContentSingleChoice(SingleChoice singleChoice, StringBuilder sb, bool hasDataLink)
        {
            // Same layout as the multi-choice preview but with radio buttons. Default selection is
            // applied in every branch, regardless of _hasData, and the free-text input is written
            // only when its out link id is positive.
            sb.Append("<div class='div_table_radio_question'>");
            sb.Append("<div class='div_table_clear_top'></div>");
            sb.Append("<ul style='margin-top: 0px; margin-bottom: 0px;'>");
            int j = 0;
            int lid;
            foreach (MultiChoiceDefine def in singleChoice.OptionsX)
            {
                // Line breaks follow the same RowCount rule as the multi-choice preview.
                if (j % singleChoice.RowCount == 0 && j != 0)
                {
                    sb.Append("<div id='clearboth' style='clear:both;height:5px;'></div>");
                }
                sb.Append("<li style=' float:left;word-wrap:break-word;width:");
                sb.Append(GetWidthForOption(singleChoice.RowCount));
                sb.Append(";margin-right:5px;'>");

                lid = 0;
                if (hasDataLink)
                {
                    int inputLinkId = singleChoice.GetDataLinkId(def, out lid);
                    // A select-view option uses AssRegionId and carries selectviewid and enumcode,
                    // but, unlike multi-choice, it still honours DefaultSelected.
                    if (singleChoice.SelectViewId > 0)
                    {
                        sb.Append(string.Format("<input type='radio' {0} lid='{1}' reg='{2}' name='{3}' id='{4}' style='margin-right:5px;' {5}>",
                            def.DefaultSelected ? "checked='checked'" : string.Empty, inputLinkId, _surveyBase.AssRegionId, singleChoice.Key, def.Id, "selectviewid=" + singleChoice.SelectViewId + " enumcode=" + def.EnumCode));
                    }
                    else
                    {
                        sb.Append(string.Format("<input type='radio' {0} lid='{1}' reg='{2}' name='{3}' id='{4}' style='margin-right:5px;'>",
                            def.DefaultSelected ? "checked='checked'" : string.Empty, inputLinkId, _surveyBase.BaseRegionId, singleChoice.Key, def.Id));
                    }
                }
                else
                {
                    sb.Append(string.Format("<input type='radio' {0} style='margin-right:5px;' >", def.DefaultSelected ? "checked='checked'" : string.Empty));
                }
                AppendOptionNo(sb, j);
                sb.Append(HttpUtility.HtmlEncode(def.Title));
                if (hasDataLink)
                {
                    // A text box without a positive link id is left out of the published form.
                    if (def.AllowText && lid > 0)
                    {
                        sb.Append(string.Format("&nbsp;<input type='text' lid='{0}' reg='{1}'  style='width:{3}px;margin-left:2px;' {2}/>", lid, _surveyBase.BaseRegionId, InputMaxLength, DefaultWidth));
                    }
                }
                else
                {
                    sb.Append(string.Format("{0}", def.AllowText ? "&nbsp;<input type='text' style='width:" + DefaultWidth + "px;margin-left:2px;' />" : string.Empty));
                }
                sb.Append("</li>");
                j += 1;
            }
            sb.Append("<div style='clear:both;'></div>");
            sb.Append("</ul>");
            sb.Append("</div>");
            sb.Append("<div class='div_table_clear_bottom'></div>");
        }

        /// <summary>
        /// 单选题设置.
        /// </summary>
        /// <param name="singleChoice">singleChoice.</param>
        /// <param name="sb">sb.</param>
        private void HtmlEditContentSingleChoice(SingleChoice singleChoice, StringBuilder sb, bool hiddenRequired)
        {
            // Single-choice edit panel: the same options table, required checkbox and per-line
            // select as multi-choice, with no min/max selects.
            sb.Append("<div style='margin-left: 15px;'>");
            sb.Append("<div style='margin-top: 10px;'>");
            sb.Append("</div>");
            sb.Append("<div style='clear: both; x'>");
            GeneralOptionsTable(singleChoice.OptionsX, sb);
            sb.Append("</div>");
            sb.Append("<div style='margin: 5px 0pt;'>");
            sb.Append("<span>");

            if (hiddenRequired == false)
            {
                sb.Append(string.Format("<span><input type='checkbox'  id='isRequiredValue' style='vertical-align: middle;' tabindex='-1' title='用户在填写问卷时必须回答这道题' {0}/><label style='vertical-align: middle;margin-left:3px;'>必答题&nbsp;&nbsp;</label></span>", singleChoice.Required ? " checked='checked' " : string.Empty));
            }
            sb.Append("<span>每行显示");
            sb.Append("<select style='width:44px;' id='DisplayItemsNum' title='选择每行显示项数'>");
            foreach (int i in this._displayNum)
            {
                string isSelected = string.Empty;
                if (i == singleChoice.RowCount)
                {
                    isSelected = " selected='selected' ";
                }

                sb.Append(string.Format("<option value='{0}' {1}>{2}</option>", i, isSelected, i));
            }
            sb.Append("</select>个选项&nbsp;");
            sb.Append("</span>");
            sb.Append("<span><a id='generalOptions' style='margin-left:20px' href='javascript:void(0);' title='由枚举生成选项'><b>由枚举生成选项</b></a></span>");
            sb.Append("</span>");
            sb.Append("</div>");
            sb.Append("<div id='errArea' style='margin:5px;height:15px;'><font id='textErr3' color='red' style='display:none'><b>选项信息不能为空！</b></font></div>");
            sb.Append("</div>");
        }

        /// <summary>
        /// Percent width of one option when rowCount share a line. The code takes 1/rowCount as a
        /// percentage rounded to two decimals, then multiplies by 0.95 so a full line adds up to
        /// about 95%. rowCount 1 gives "95%"; rowCount 3 gives 33.33 × 0.95, roughly "31.66%".
        /// </summary>
        private string GetWidthForOption(int rowCount)
        {
            double count = Convert.ToDouble(rowCount);
            return (Math.Round(1d / count * 10000d) / 100d) * 0.95 + "%";
        }

        /// <summary>
        /// 总体的选项的table.
        /// </summary>
        /// <param name="options">All options.</param>
        /// <param name="sb">builder.</param>
        private void GeneralOptionsTable(List<MultiChoiceDefine> options, StringBuilder sb)
        {
            // Convenience overload that writes an empty selectviewid attribute.
            GeneralOptionsTable(options, sb,string.Empty);
        }

        /// <summary>
        /// 总体的选项的table.
        /// </summary>
        /// <param name="options">All options.</param>
        /// <param name="sb">builder.</param>
        /// <param name="selectViewId">selectViewId.</param>
        public void GeneralOptionsTable(List<MultiChoiceDefine> options, StringBuilder sb,string selectViewId)
        {
            // Editable option grid. One header row is followed by one row per option, each with
            // its id set to the option Id. A row holds an encoded title input with an enumCode
            // attribute, an allow-text checkbox (with a hidden required checkbox), a
            // default-selected checkbox and four icon buttons handled by client script.
            sb.Append(string.Format("<table class='tableoption' width='94%' cellspacing='3' cellpadding='3' selectviewid='{0}' style='border-collapse:separate'>",selectViewId));
            sb.Append("<tr>");
            sb.Append("<th style='width:50%;vertical-align:middle;'>");
            sb.Append("<span>选项</span>");
            sb.Append("</th>");
            sb.Append("<th style='width:15%;vertical-align:middle;'>");
            sb.Append("<span>允许填空</span>");
            sb.Append("</th>");
            sb.Append("<th style='width:15%;vertical-align:middle;'>");
            sb.Append("<span>默认选中</span>");
            sb.Append("</th>");
            sb.Append("<th style='width:20%;vertical-align:middle;'>");
            sb.Append("<span>操作</span>");
            sb.Append("</th>");
            sb.Append("</tr>");
            foreach (MultiChoiceDefine def in options)
            {
                sb.Append("<tr id='" + def.Id + "'>");
                sb.Append("<td>");
                // The title is encoded into both value and title, and enumCode keeps the option's
                // enum code on the input.
                sb.Append(string.Format("<input class='inputtext choicetxt verifytxt' type='text' value='{0}' defaultValue='' enumCode='{2}' maxlength='225' style='width:98%;' title='{1}'>", HttpUtility.HtmlEncode(def.Title), HttpUtility.HtmlEncode(def.Title), def.EnumCode));
                sb.Append("</td>");

                sb.Append(" <td>");
                // The nested required checkbox is always written unchecked and inside a hidden
                // span; only the allow-text box reflects the option.
                sb.Append(string.Format(" <span style='vertical-align: bottom;'><input type='checkbox'  tabindex='-1'  title='允许填空' {0}>&nbsp;&nbsp;<span style='display:none;'>必填<input type='checkbox' tabindex='-1' title='文本框必填' ></span></span>", def.AllowText ? "checked='checked'" : ""));
                sb.Append("</td>");

                sb.Append("<td>");
                sb.Append(string.Format("<span><input type='checkbox' {0} tabindex='-1'  title='若选中，用户在填问卷时此选项会默认被选中'></span>", def.DefaultSelected ? "checked='checked'" : ""));
                sb.Append("</td>");
                sb.Append("<td>");
                // The tooltips mention a 20-option maximum and a 2-option minimum; this method
                // does not check either limit.
                sb.Append("<span class='choiceimg design-icon design-add'  title='在此选项下面插入一个新的选项（最多20个选项）' style='cursor: pointer;'></span>");
                sb.Append("<span class='choiceimg design-icon design-minus' title='删除当前选项（最少保留2个选项）' style='cursor: pointer;'></span>");
                sb.Append("<span class='choiceimg design-icon design-up'  title='将当前选项上移一个位置' style='cursor: pointer;'></span>");
                sb.Append("<span class='choiceimg design-icon design-down'  title='将当前选项下移一个位置' style='cursor: pointer;'></span>");
                sb.Append("</td>");
                sb.Append("</tr>");
            }
            sb.Append("</table>");
        }

        /// <summary>
        /// Writes bare li items for a caller-supplied list. The type string "SingleChoice" produces
        /// radios and any other value produces checkboxes. Free-text inputs here are a fixed 60px.
        /// </summary>
        public void GeneralOptionsPreview(List<MultiChoiceDefine> options, StringBuilder sb, string type)
        {
            foreach (MultiChoiceDefine def in options)
            {
                sb.Append("<li style=' float:left;word-wrap:break-word;margin-right:5px;'>");

                //显示复选框
                string cssClass = type == "SingleChoice" ? "radio" : "checkbox";
                sb.Append(string.Format("<input type='{1}' {0} style='margin-right:5px;' >", def.DefaultSelected ? "checked='checked'" : string.Empty, cssClass));
                sb.Append(HttpUtility.HtmlEncode(def.Title));
                sb.Append(string.Format("{0}", def.AllowText ? "<input type='text' style='width:60px;margin-left:2px;' />" : string.Empty));
                sb.Append("</li>");
            }
        }

        /// <summary>
        /// 获取题目的完整标题.
        /// </summary>
        /// <param name="topicBase">topic.</param>
        /// <returns>标题.</returns>
        public string GetWholeTopicTitle(ITopicBase topicBase)
        {
            // Returns "TopicNO. title [TopicName]", for example "2. Name [X]" for topic 2.
            // Fill-blank titles are rendered with design-mode blank inputs instead of plain
            // encoding.
            string title = HttpUtility.HtmlEncode(topicBase.Title);
            if (topicBase.TopicType == TopicType.FillBlanks)
            {
                title = GetFillBlanks(topicBase.Title, (FillBlanks)topicBase, false);
            }

            return string.Format("{0}. {1} [{2}]", topicBase.TopicNO, title, topicBase.TopicName);
        }
        /// <summary>
        /// 矩阵多选
        /// </summary>
        /// <param name="matrixMultiChoice">矩阵多选设计数据类</param>
        /// <param name="sb">String Builder</param>
        /// <param name="hasDataLink"></param>
        private void HtmlPreviewContentMatrixMultiChoice(MatrixMultiChoice matrixMultiChoice, StringBuilder sb, bool hasDataLink)
        {
            // Matrix of checkboxes: a header row of column titles, then one row per displayed row
            // with its number, its title and one checkbox per column.
            sb.Append("<div class='div_table_radio_question'>");
            sb.Append("<table id='MatrixTable' topictype='radio' style='width:100%'>");
            sb.Append("<thead><tr>");
            sb.Append("<th></th>");
            List<TopicOptionBase> rows = matrixMultiChoice.Transposed ?
                matrixMultiChoice.OptionsY : matrixMultiChoice.OptionsX;
            List<TopicOptionBase> cols = matrixMultiChoice.Transposed ?
                matrixMultiChoice.OptionsX : matrixMultiChoice.OptionsY;
            foreach (TopicOptionBase col in cols)
            {
                sb.Append("<td align='center'>");
                sb.Append(HttpUtility.HtmlEncode(col.Title));
                sb.Append("</td>");
            }

            sb.Append("</tr></thead>");
            sb.Append("<tbody>");
            foreach (TopicOptionBase row in rows)
            {
                sb.Append("<tr>");
                sb.Append("<th>");
                // IndexOf gives the row's position in the displayed list, so numbering follows the
                // transposed order.
                AppendOptionNo(sb, rows.IndexOf(row));
                sb.Append(HttpUtility.HtmlEncode(row.Title));
                sb.Append("</th>");
                foreach (TopicOptionBase col in cols)
                {
                    if (hasDataLink == true)
                    {
                        int lid = 0;

                        // The arguments are swapped back when transposed, so GetDataLinkId always
                        // receives the X option first and the Y option second.
                        if (matrixMultiChoice.Transposed == true)
                        {
                            lid = matrixMultiChoice.GetDataLinkId(col, row);
                        }
                        else
                        {
                            lid = matrixMultiChoice.GetDataLinkId(row, col);
                        }

                        // All checkboxes in a displayed row share the name Key_BindingControl; key
                        // "M1" with row binding "B" gives "M1_B".
                        sb.Append(string.Format("<td align='center'><input type='checkbox' lid='{0}' reg='{1}' name='{2}' /></td>", lid, _surveyBase.BaseRegionId, matrixMultiChoice.Key + "_" + row.BindingControl));
                    }
                    else
                    {
                        sb.Append("<td align='center'><input type='checkbox' /></td>");
                    }
                }
                sb.Append("</tr>");
            }

            sb.Append("</tbody></table>");
            sb.Append("</div>");
        }

        /// <summary>
        /// 自定义矩阵多选设置
        /// </summary>
        /// <param name="matrixMultiChoice">矩阵多选设计数据类</param>
        /// <param name="sb">字符穿构造器</param>
        /// <param name="hiddenRequired"></param>
        private void HtmlEditContentMatrixMultiChoice(MatrixMultiChoice matrixMultiChoice, StringBuilder sb, bool hiddenRequired)
        {
            // Matrix edit panel. One textarea lists the OptionsX titles and the other the OptionsY
            // titles, one per line, regardless of Transposed; the transpose checkbox reflects the
            // current flag.
            sb.Append("<div style='margin:15px 15px 0px 15px'>");
            sb.Append("<div style='width:100%;margin-bottom:5px'>");
            sb.Append("<table style='width:100%'><thead><tr><td>标题</td><td>列名</td></tr></thead>");
            sb.Append("<tbody><tr>");
            sb.Append("<td align='center'>");
            sb.Append("<textarea id='MatrixTitle' style='height:100%;width:80%'>");
            // The row textarea is filled from OptionsX even when the matrix is shown transposed.
            GetTitleRow(matrixMultiChoice, sb);
            sb.Append("</textarea></td>");
            sb.Append("<td align='center'>");
            sb.Append("<textarea id='MatrixCol' style='height:100%;width:80%'>");
            GetTitleCol(matrixMultiChoice, sb);
            sb.Append("</textarea></td>");
            sb.Append("</tr></tbody></table>");
            sb.Append("</div>");
            sb.Append("<div  style='margin: 5px 0pt;'>");
            if (hiddenRequired == false)
            {
                sb.Append(string.Format("<span style='margin-top:5px'><input type='checkbox' style='vertical-align: middle;' id='isRequiredValue' tabindex='-1' title='用户在填写问卷时必须回答这道题' {0}/><label style='vertical-align: middle;margin-left:3px;'>必答题&nbsp;&nbsp;</label></span>", matrixMultiChoice.Required ? " checked='checked' " : string.Empty));
            }

            string transpose = string.Empty;
            if (matrixMultiChoice.Transposed)
            {
                transpose = "checked='checked'";
            }
            sb.Append(string.Format("<span><input style='vertical-align: middle;' type='checkbox' id='transpose' tabindex='-1' title='转换行列' {0} /><label style='vertical-align: middle;margin-left:3px;'>转置&nbsp;&nbsp;</label></span></span>", transpose));
            sb.Append("</span>");
            sb.Append("</div>");
            // The item-count error text (2–10) starts hidden for client script.
            sb.Append("<div id='errArea'  style='margin:5px;height:15px;'><font id='matrixError1' color='red' style='display:none'><b>条目数（2-10）</b></font></div>");
            sb.Append("</div>");
            sb.Append("</div>");
        }

        /// <summary>
        /// 获取标题行
        /// </summary>
        /// <param name="matrixMultiChoice">矩阵多选设计数据类</param>
        /// <param name="sb">字符窜构造器</param>
        private void GetTitleRow(MatrixMultiChoice matrixMultiChoice, StringBuilder sb)
        {
            // Each title is encoded and followed by a newline, so titles "a" and "b" produce
            // "a\nb\n" inside the textarea.
            foreach (TopicOptionBase option in matrixMultiChoice.OptionsX)
            {
                sb.Append(HttpUtility.HtmlEncode(option.Title));
                sb.Append("\n");
            }
        }

        /// <summary>
        /// 获取标题列
        /// </summary>
        /// <param name="matrixMultiChoice">矩阵多选设计数据类</param>
        /// <param name="sb">字符窜构造器</param>
        private void GetTitleCol(MatrixMultiChoice matrixMultiChoice, StringBuilder sb)
        {
            // Same as the row list, but from OptionsY.
            foreach (TopicOptionBase option in matrixMultiChoice.OptionsY)
            {
                sb.Append(HttpUtility.HtmlEncode(option.Title));
                sb.Append("\n");
            }
        }

        /// <summary>
        /// 自定义矩阵单选转化为HTML预览
        /// </summary>
        /// <param name="matrixSingleChoice">自定义矩阵单选设计数据类</param>
        /// <param name="sb">字符串构造器</param>
        /// <param name="hasDataLink"></param>
        private void HtmlPreviewContentMatrixSingleChoice(MatrixSingleChoice matrixSingleChoice, StringBuilder sb, bool hasDataLink)
        {
            // Same construction as the checkbox matrix, using radio buttons.
            sb.Append("<div class='div_table_radio_question'>");
            sb.Append("<table id='MatrixTable' topictype='radio' style='width:100%'>");
            sb.Append("<thead><tr>");
            sb.Append("<th></th>");
            List<TopicOptionBase> rows = matrixSingleChoice.Transposed ?
                matrixSingleChoice.OptionsY : matrixSingleChoice.OptionsX;
            List<TopicOptionBase> cols = matrixSingleChoice.Transposed ?
                matrixSingleChoice.OptionsX : matrixSingleChoice.OptionsY;
            foreach (TopicOptionBase col in cols)
            {
                sb.Append("<td align='center'>");
                sb.Append(HttpUtility.HtmlEncode(col.Title));
                sb.Append("</td>");
            }

            sb.Append("</tr></thead>");
            sb.Append("<tbody>");
            foreach (TopicOptionBase row in rows)
            {
                sb.Append("<tr>");
                sb.Append("<th>");
                AppendOptionNo(sb, rows.IndexOf(row));
                sb.Append(HttpUtility.HtmlEncode(row.Title));
                sb.Append("</th>");
                foreach (TopicOptionBase col in cols)
                {
                    if (hasDataLink == true)
                    {
                        int lid = 0;

                        if (matrixSingleChoice.Transposed == true)
                        {
                            // The swap keeps GetDataLinkId's argument order as X option, then Y
                            // option.
                            lid = matrixSingleChoice.GetDataLinkId(col, row);
                        }
                        else
                        {
                            lid = matrixSingleChoice.GetDataLinkId(row, col);
                        }

                        // Radios in a displayed row share one name, so the browser allows a single
                        // choice per row.
                        sb.Append(string.Format("<td align='center'><input type='radio' lid='{0}' reg='{1}' name='{2}' /></td>", lid, _surveyBase.BaseRegionId, matrixSingleChoice.Key + "_" + row.BindingControl));
                    }
                    else
                    {
                        sb.Append("<td align='center'><input type='radio' /></td>");
                    }
                }
                sb.Append("</tr>");
            }

            sb.Append("</tbody></table>");
            sb.Append("</div>");
        }

        /// <summary>
        /// 自定义矩阵单选的设置
        /// </summary>
        /// <param name="matrixSingleChoice">自定义矩阵单选设计数据类</param>
        /// <param name="sb">字符窜构造器</param>
        /// <param name="hiddenRequired"></param>
        private void HtmlEditContentMatrixSingleChoice(MatrixSingleChoice matrixSingleChoice, StringBuilder sb, bool hiddenRequired)
        {
            // Same edit layout as the multi-choice matrix.
            sb.Append("<div style='margin:15px 15px 0px 15px'>");
            sb.Append("<div style='width:100%;margin-bottom:5px'>");
            sb.Append("<table style='width:100%'><thead><tr><td>标题</td><td>列名</td></tr></thead>");
            sb.Append("<tbody><tr>");
            sb.Append("<td align='center'>");
            sb.Append("<textarea id='MatrixTitle' style='height:100%;width:80%'>");
            GetTitleRow(matrixSingleChoice, sb);
            sb.Append("</textarea></td>");
            sb.Append("<td align='center'>");
            sb.Append("<textarea id='MatrixCol' style='height:100%;width:80%'>");
            GetTitleCol(matrixSingleChoice, sb);
            sb.Append("</textarea></td>");
            sb.Append("</tr></tbody></table>");
            sb.Append("</div>");
            sb.Append("<div  style='margin: 5px 0pt;'>");
            if (hiddenRequired == false)
            {
                sb.Append(string.Format("<span style='margin-top:5px'><input type='checkbox' style='vertical-align: middle;'  id='isRequiredValue' tabindex='-1' title='用户在填写问卷时必须回答这道题' {0}/><label style='vertical-align: middle;margin-left:3px;'>必答题&nbsp;&nbsp;</label></span>", matrixSingleChoice.Required ? " checked='checked' " : string.Empty));
            }

            string transpose = string.Empty;
            if (matrixSingleChoice.Transposed)
            {
                transpose = "checked='checked'";
            }
            sb.Append(string.Format("<span><input type='checkbox' id='transpose' tabindex='-1' style='vertical-align: middle;' title='转换行列' {0} /><label style='vertical-align: middle;margin-left:3px;'>转置&nbsp;&nbsp;</label></span></span>", transpose));
            sb.Append("</span>");
            sb.Append("</div>");
            sb.Append("<div id='errArea'  style='margin:5px;height:15px;'><font id='matrixError1' color='red' style='display:none'><b>条目数（2-10）</b></font></div>");
            sb.Append("</div>");
            sb.Append("</div>");
        }

        /// <summary>
        /// 获取标题行
        /// </summary>
        /// <param name="matrixSingleChoice">自定义矩阵单选设计数据类</param>
        /// <param name="sb">字符窜构造器</param>
        private void GetTitleRow(MatrixSingleChoice matrixSingleChoice, StringBuilder sb)
        {
            // Encoded titles of OptionsX, one per line, for the row textarea.
            foreach (TopicOptionBase option in matrixSingleChoice.OptionsX)
            {
                sb.Append(HttpUtility.HtmlEncode(option.Title));
                sb.Append("\n");
            }
        }

        /// <summary>
        /// 获取标题列
        /// </summary>
        /// <param name="matrixSingleChoice">自定义矩阵单选设计数据类</param>
        /// <param name="sb">字符窜构造器</param>
        private void GetTitleCol(MatrixSingleChoice matrixSingleChoice, StringBuilder sb)
        {
            // Encoded titles of OptionsY, one per line, for the column textarea.
            foreach (TopicOptionBase option in matrixSingleChoice.OptionsY)
            {
                sb.Append(HttpUtility.HtmlEncode(option.Title));
                sb.Append("\n");
            }
        }

        /// <summary>
        /// 单行文本转化为HTML预览.
        /// </summary>
        /// <param name="singleText">单行文本题设计数据类.</param>
        /// <param name="sb">字符窜构造器.</param>
        /// <param name="hasDataLink"></param>
        private void HtmlPreviewContentSingleText(SingleText singleText, StringBuilder sb, bool hasDataLink)
        {
            // Single-line text preview. In data-link mode the input gets its link id, maxlength
            // equal to WordMax (or 999 when WordMax is 0), and the decimal filter unless CtrlType
            // is plain text.
            sb.Append("<div class='div_table_radio_question'>");
            sb.Append("<div class='div_table_clear_top'></div>");
            sb.Append("<div>");
            if (hasDataLink)
            {
                int lid = singleText.GetDataLinkId();
                bool isTextBox=(singleText.CtrlType == CtrlType.ct_TextBox); 
                sb.Append(string.Format("&nbsp;<input id='Text' type='text'  style='width:95%;margin-left:0px' lid='{0}' reg='{1}' maxlength='{2}'  {3}/>&nbsp;", lid, _surveyBase.BaseRegionId, singleText.WordMax == 0 ? 999 : singleText.WordMax, isTextBox ? string.Empty : VerifyDotNumber));
            }
            else
            {
                sb.Append("&nbsp;<input id='Text' type='text'  style='width:95%;margin-left:0px' />&nbsp;");
            }
            sb.Append("</div>");
            sb.Append("<div class='div_table_clear_bottom'></div>");
            sb.Append("</div>");
        }

        /// <summary>
        /// 单行文本生成app.
        /// </summary>
        /// <param name="singleText">singleText.</param>
        /// <param name="sb">sb.</param>
        private void HtmlEditContentSingleText(SingleText singleText, StringBuilder sb, bool hiddenRequired)
        {
            // Single-line text edit panel: an optional required checkbox, a check-type select and
            // the min/max word inputs with the digits-only filter.
            sb.Append("<div style='margin:15px 15px 0px 15px'>");
            sb.Append("<div  style='margin: 5px 0pt;'>");
            if (hiddenRequired == false)
            {
                sb.Append(string.Format("<span style='margin-top:5px; margin-right:20px'><input type='checkbox' style='vertical-align: middle;'  id='isRequiredValue' tabindex='-1' title='用户在填写问卷时必须回答这道题' {0}/><label style='vertical-align: middle;margin-left:3px;'>必答题&nbsp;&nbsp;</label></span>", singleText.Required ? " checked='checked' " : string.Empty));
            }
            sb.Append("<span style='width:40px;'>检校<select id='verify'>");

            foreach (string i in this._ctrType)
            {
                string isSelected = string.Empty;
                // "文本" is selected for plain-text controls and "数值" for double controls. Any other
                // CtrlType leaves neither option marked.
                if ((singleText.CtrlType == CtrlType.ct_TextBox && i == "文本") || (singleText.CtrlType == CtrlType.ct_TextBoxOfDouble & i == "数值"))
                {
                    isSelected = "selected='selected'";
                }

                sb.Append(string.Format("<option {0}>{1}</option>", isSelected, i));
            }
            sb.Append("</select></span>");

            // {2} and {5} are style fragments added when CtrlType is not plain text. {3} and {4}
            // write an empty field instead of 0.
            sb.Append(string.Format("<span style='margin-left:20px;{5}'>最小字数<input id='wordMin' class='verifynum' {0} maxlength='6' type='text' style='width:40px;{2}' value='{3}' /></span>&nbsp;&nbsp;<span style='{5}'>最大字数<input  id='wordMax' class='verifynum' {1} maxlength='6' type='text' style='width:40px;{2}' value='{4}' /></span>", VerifyNumber, VerifyNumber, singleText.CtrlType == CtrlType.ct_TextBox ? "" : "display:nopne;", singleText.WordMin == 0 ? "" : singleText.WordMin.ToString(), singleText.WordMax == 0 ? "" : singleText.WordMax.ToString(), singleText.CtrlType == CtrlType.ct_TextBox ? "" : "display:none"));
            sb.Append("</span>");
            sb.Append("</div>");
            sb.Append("<div id='errArea'  style='margin: 5px'><font id='textErr1' color='red' style='display:none'><b>最小字数必须小于最大字数！</b></font><font id='textErr2' color='red' style='display:none'><b>字数不能为0！</b></font></div>");
            sb.Append("</div>");
        }

        /// <summary>
        /// 多行文本转化为HTML预览.
        /// </summary>
        /// <param name="multilineText">多行行文本题设计数据类.</param>
        /// <param name="sb">字符窜构造器.</param>
        private void HtmlPreviewContentMultilineText(MultilineText multilineText, StringBuilder sb, bool hasDataLink)
        {
            // Multi-line preview. Height is RowCount × 14px when publishing and RowCount × 15px in
            // design preview, so 4 rows give 56px and 60px. A WordMax of 0 becomes a maxlength of
            // 999.
            sb.Append("<div class='div_table_radio_question'>");
            sb.Append("<div class='div_table_clear_top'></div>");
            sb.Append("<div>");
            if (hasDataLink)
            {
                int lid = multilineText.GetDataLinkId();
                int wordMax = multilineText.WordMax == 0 ? 999 : multilineText.WordMax;
                sb.Append(string.Format("<textarea id='multilinetext' type='textarea' style='width:95%;margin-left:0px;height:{3}px;overflow-y:auto'  lid='{0}' reg='{1}' maxlength='{2}'></textarea>", lid, _surveyBase.BaseRegionId, wordMax, multilineText.RowCount * 14));
            }
            else
            {
                sb.Append(string.Format("<textarea id='Text' style='width:95%;margin-left:0px;{0}' ></textarea>", "height:" + multilineText.RowCount * 15 + "px"));
            }
            sb.Append("</div>");
            sb.Append("<div class='div_table_clear_bottom'></div>");
            sb.Append("</div>");
        }

        /// <summary>
        /// 多行文本生成app.
        /// </summary>
        /// <param name="multilineText">multilineText.</param>
        /// <param name="sb">sb.</param>
        private void HtmlEditContentMultilineText(MultilineText multilineText, StringBuilder sb, bool hiddenRequired)
        {
            // Multi-line edit panel: a height select of 1–10 rows, an optional required checkbox
            // and the min/max word inputs, each limited to 3 digits.
            sb.Append("<div style='margin:15px 15px 0px 15px'>");
            sb.Append("<div  style='margin: 5px 0pt;'>");
            sb.Append("<span>高度&nbsp;&nbsp;<select id='TextRow' style='width:70px'>");
            foreach (string i in this._rowCount)
            {
                string isSelected = string.Empty;
                int rowCount = multilineText.RowCount;
                // RowCount is compared as text with the list entries, so a value outside 1–10
                // leaves nothing selected.
                if (rowCount.ToString() == i)
                {
                    isSelected = " selected='selected' ";
                }

                sb.Append(string.Format("<option value='{0}' {1} >{2}行</option>", i, isSelected, i));
            }

            sb.Append("</select>");
            sb.Append("</span>");

            sb.Append("</div>");
            sb.Append("<div  style='margin: 5px 0pt;'>");
            if (hiddenRequired == false)
            {
                sb.Append(string.Format("<span style='margin-top:5px; margin-right:20px'><input type='checkbox' style='vertical-align: middle;'  id='isRequiredValue' tabindex='-1' title='用户在填写问卷时必须回答这道题' {0}/><label style='vertical-align: middle;margin-left:3px;'>必答题&nbsp;&nbsp;</label></span>", multilineText.Required ? " checked='checked' " : string.Empty));
            }
            // Zero word limits are shown as empty fields. Non-zero ones are formatted with the
            // invariant culture.
            sb.Append(string.Format("<span>最小字数<input id='wordMin' class='verifynum' {0} maxlength='3' type='text' style='width:40px;' value='{1}'/></span>&nbsp;&nbsp;<span>最大字数<input  id='wordMax' class='verifynum' {2} maxlength='3' type='text' style='width:40px;' value='{3}'/></span>", VerifyNumber, multilineText.WordMin == 0 ? string.Empty : multilineText.WordMin.ToString(CultureInfo.InvariantCulture), VerifyNumber, multilineText.WordMax == 0 ? string.Empty : multilineText.WordMax.ToString(CultureInfo.InvariantCulture)));
            sb.Append("</span>");
            sb.Append("</div>");
            sb.Append("<div id='errArea'  style='margin: 5px;'><font id='textErr1' color='red' style='display:none'><b>最小字数必须小于最大字数！</b></font><font id='textErr2' color='red' style='display:none'><b>字数不能为0！</b></font></div>");
            sb.Append("</div>");
        }

        /// <summary>
        /// 转换填空到预览展示.
        /// </summary>
        /// <param name="fillBlanks">填空题设计类.</param>
        /// <param name="sb">字符串构造器.</param>
        /// <param name="hasDataLink">是否绑定数据库.</param>
        private void HtmlPreviewContentFillBlanks(FillBlanks fillBlanks, StringBuilder sb, bool hasDataLink)
        {
            // The preview body is just an empty container, because the blanks themselves are
            // rendered inside the title by GetFillBlanks.
            sb.Append("<div class='div_table_radio_question'>");
            sb.Append("</div>");
        }

        /// <summary>
        /// 填空题设置.
        /// </summary>
        /// <param name="fillBlanks">fillBlanks.</param>
        /// <param name="sb">sb.</param>
        private void HtmlEditContentFillBlanks(FillBlanks fillBlanks, StringBuilder sb, bool hiddenRequired)
        {
            // Fill-blank edit panel: an optional required checkbox, an insert-blank link, a select
            // of blanks, and a hidden type select and title input that client script shows after a
            // blank is picked.
            sb.Append("<div style='margin:15px 15px 0px 15px'>");
            sb.Append("<div  style='margin: 5px 0pt;'>");
            if (hiddenRequired == false)
            {
                //必答题
                sb.Append(string.Format("<span style='margin-top:5px;margin-right:20px'><input type='checkbox' style='vertical-align: middle;'  id='isRequiredValue' tabindex='-1' title='用户在填写问卷时必须回答这道题' {0}/><label style='vertical-align: middle;margin-left:3px;'>必答题&nbsp;&nbsp;</label></span>", fillBlanks.Required ? " checked='checked' " : string.Empty));
            }

            string isSelection = fillBlanks.LastSelect.ToString();

            sb.Append("<a id='insertBlank' style='margin-left:20px;text-decoration:underline;' href='javascript:void(0);' title='填空用连续超过三个的下划线'_ _ _'表示'><b>插入填空</b></a><span style='margin-left:20px'>空格属性：<select id='fillBlanksOptions'>");

            sb.Append("<option value='' >请选择填空</option>");
            int i = 0;
            // One entry per blank, with a zero-based value and a one-based label: three options
            // give values 0, 1, 2 labelled 填空1 to 填空3.
            foreach (TopicOptionBaseEx option in fillBlanks.OptionsX)
            {
                sb.Append(string.Format("<option value='{0}'>填空{1}</option>", i, i+1));
                i++;
            }
            sb.Append("</select></span>");
            sb.Append("<select id='fillBlanksType' style='display:none;margin-left:10px;'>");

                 // These values match GetTypeNameEng, the strings written to each blank's
                 // valueType attribute.
                 sb.Append("<option value='text'>文本</option>");
                 sb.Append("<option value='integer'>整数</option>");
                 sb.Append("<option value='float'>小数</option>");
                 sb.Append("<option value='percent'>百分数</option>");

            sb.Append("</select>");

                 sb.Append("<span style='display:none;margin-left:10px;'>当前标题：<input id='currentOptionTitle' style='width:255px;' type='text' maxlength='30' /></span></span>");
             sb.Append("</div>");
            sb.Append("<div id='errArea'  style='margin: 5px;'><font id='fillBlanksErr1' color='red' style='display:none'><b>至少需添加一个可填写空格！</b></font><font id='textErr2' color='red' style='display:none'><b>字数不能为0！</b></font></div>");
            sb.Append("</div>");
            
        }

        /// <summary>
        /// 排序题转化为预览的html.
        /// </summary>
        /// <param name="order">排序题.</param>
        /// <param name="sb">sb.</param>
        /// <param name="hasDataLink">hasDataLink.</param>
        private void HtmlPreviewContentOrder(OrderTopic order, StringBuilder sb, bool hasDataLink)
        {
            // Order preview. Options are floated li items marked curitem='order'. Below them an
            // orderCtrlCount panel has one select per ranking position, each listing every option.
            sb.Append("<div class='div_table_radio_question'>");
            sb.Append("<div class='div_table_clear_top'></div>");
            sb.Append("<ul style='margin-top: 0px; margin-bottom: 0px;'>");

            int j = 0;
            int lid;
            foreach (MultiChoiceDefine def in order.OptionsX)
            {
                // Same line-break rule as the choice previews, based on the order topic's
                // RowCount.
                if (j % order.RowCount == 0 && j != 0)
                {
                    sb.Append("<div id='clearboth' style='clear:both;height:5px;'></div>");
                }

                sb.Append("<li style=' float:left;word-wrap:break-word;width:");
                sb.Append(GetWidthForOption(order.RowCount));
                lid = 0;
                if (hasDataLink)
                {
                    // In data-link mode the link id sits on the li itself, and the out value links
                    // the option's free-text input.
                    sb.AppendFormat(";margin-right:5px;' lid='{0}' reg='{1}' curitem='order'>", order.GetDataLinkId(def, out lid), _surveyBase.BaseRegionId);
                }
                else
                {
                    sb.AppendFormat(";margin-right:5px;' curitem='order'>");
                }

                AppendOptionNo(sb, j);
                sb.Append(HttpUtility.HtmlEncode(def.Title));
                if (hasDataLink)
                {
                    // A free-text input is written only when the option allows text and has a
                    // positive text link id.
                    if (def.AllowText && lid > 0)
                    {
                        sb.Append(string.Format("&nbsp;<input type='text' lid='{0}' reg='{1}'  style='width:60px;margin-left:2px;'  {2}/>", lid, _surveyBase.BaseRegionId, InputMaxLength));
                    }
                }
                else
                {
                    sb.Append(string.Format("{0}", def.AllowText ? "&nbsp;<input type='text' style='width:60px;margin-left:2px;' />" : string.Empty));
                }

                sb.Append("</li>");
                j += 1;
            }

            sb.Append("<div style='clear:both;'></div>");
            sb.Append("</ul>");
            sb.Append("</div>");
            sb.Append("<div style='clear: both;'></div>");
            sb.Append("<div id='orderCtrlCount' style='float:right;width:250px;' >");

            int textLid;
            // Positions are one-based here. Their labels use Convert2Digit from position 10 on and
            // ConvertDigit below that, followed by a colon.
            for (int i = 1; i <= order.CtrlRowCount; i++)
            {
                sb.Append("<div style='margin-top:5px;'><div style='width:60px;display:inline-block;height:100%;vertical-align:middle;'>");
                if (i >= 10)
                {
                    sb.Append(string.Format("第{0}：", TopicUtils.Convert2Digit(i.ToString())));
                }
                else
                {
                    sb.Append(string.Format("第{0}：", TopicUtils.ConvertDigit(i.ToString(), true)));
                }

                // curvalue is the one-based position, and the -1 entry stands for no choice yet.
                sb.AppendFormat("</div><select class='optionKey' style='width:150px;' curvalue='{0}' >", i);
                sb.Append(string.Format("<option value='{0}'>{1}</option>", -1, "请选择..."));
                foreach (MultiChoiceDefine optionDef in order.OptionsX)
                {
                    textLid = 0;
                    // The first call only collects the text link id through out; the option's own
                    // link id comes from the single-argument overload below.
                    order.GetDataLinkId(optionDef, out textLid);
                    if (optionDef.AllowText && textLid > 0)
                    {
                        // Options with a text link also carry it as textlid, so the chosen entry
                        // can be tied to its free-text input.
                        sb.Append(string.Format("<option value='{0}' title='{1}' textlid='{2}'>{1}</option>", order.GetDataLinkId(optionDef), HttpUtility.HtmlEncode(optionDef.Title), textLid));
                    }
                    else
                    {
                        sb.Append(string.Format("<option value='{0}' title='{1}'>{1}</option>", order.GetDataLinkId(optionDef), HttpUtility.HtmlEncode(optionDef.Title)));
                    }
                }

                sb.Append("</select>");
                sb.Append("</div>");
            }

            sb.Append("</div>");

            sb.Append("<div class='div_table_clear_bottom'></div>");
        }

        /// <summary>
        /// 排序编辑HTML.
        /// </summary>
        /// <param name="order">order.</param>
        /// <param name="sb">sb.</param>
        private void HtmlEditContentOrder(OrderTopic order, StringBuilder sb, bool hiddenRequired)
        {
            // Order edit panel: the shared options table, an optional required checkbox, the
            // per-line select and an orderCtrlNum select from 1 to the option count. With no
            // options that select is empty.
            sb.Append("<div style='margin-left: 15px;'>");
            sb.Append("<div style='margin-top: 10px;'>");
            sb.Append("</div>");
            sb.Append("<div style='clear: both; x'>");
            GeneralOptionsTable(order.OptionsX, sb);
            sb.Append("</div>");
            sb.Append("<div style='margin: 5px 0pt;'>");
            sb.Append("<span>");

            if (hiddenRequired == false)
            {
                sb.Append(string.Format("<span><input type='checkbox' style='vertical-align: middle;'  id='isRequiredValue' tabindex='-1' title='用户在填写问卷时必须回答这道题' {0}/><label style='vertical-align: middle;margin-left:3px;'>必答题&nbsp;&nbsp;</label></span>", order.Required ? " checked='checked' " : string.Empty));
            }
            sb.Append("<span>每行显示");
            sb.Append("<select style='width:44px;' id='DisplayItemsNum' title='选择每行显示项数'>");
            foreach (int i in this._displayNum)
            {
                string isSelected = string.Empty;
                if (i == order.RowCount)
                {
                    isSelected = " selected='selected' ";
                }

                sb.Append(string.Format("<option value='{0}' {1}>{2}</option>", i, isSelected, i));
            }
            sb.Append("</select>个选项&nbsp;");
            sb.Append("</span>");
            sb.Append("<span>");
            sb.Append("排序个数：<select id='orderCtrlNum'>");
            for (int i = 1; i <= order.OptionsX.Count; i++)
            {
                string isSelected = string.Empty;
                if (i == order.CtrlRowCount)
                {
                    isSelected = " selected='selected' ";
                }

                sb.Append(string.Format("<option value='{0}' {1}>{2}</option>", i, isSelected, i));
            }
            sb.Append("</select></span>");

            sb.Append("</span>");
            sb.Append("</div>");
            sb.Append("<div id='errArea' style='margin:5px;height:15px;'><font id='textErr3' color='red' style='display:none'><b>选项信息不能为空！</b></font></div>");
            sb.Append("</div>");
        }

        /// <summary>
        /// 获取条目
        /// </summary>
        /// <param name="options">排序类</param>
        /// <returns>字符串</returns>
        private string GetTitleRow(OrderTopic options)
        {
            // Joins the raw option titles, each followed by a newline; no encoding is done here.
            StringBuilder op = new StringBuilder();
            foreach (TopicOptionBase option in options.OptionsX)
            {
                op.Append(option.Title);
                op.Append("\n");
            }

            return op.ToString();
        }

        /// <summary>
        /// 枚举转化为html.
        /// </summary>
        /// <param name="enumerate">枚举.</param>
        /// <param name="sb">sb.</param>
        /// <param name="hasDataLink">hasDataLink.</param>
        private void HtmlPreviewContentEnumerate(Enumerate enumerate, StringBuilder sb, bool hasDataLink)
        {
            // Enumerate preview. With controls present it writes one numbered input per control,
            // linked in data-link mode. With no controls it writes EnumerateCount plain inputs
            // without link attributes, even when publishing.
            sb.Append("<div class='div_table_radio_question'>");
            sb.Append("<div>");
            sb.Append("<table id='EnumerateContent' style='margin-left:20px;'>");
            int count = enumerate.EnumerateCount;
            var dimValueCreater = new DimValueCreater(null);
                
            int i = 0;
            // Count() enumerates Controlls to choose between the linked rows and placeholder rows.
            if (enumerate.Controlls.Count() != 0)
            {
                foreach (ICtrlBase ctrl in enumerate.Controlls)
                {
                    sb.Append("<tr style='margin-bottom:5px;'><td style='width:20px'>");
                    AppendOptionNo(sb, i);
                    sb.Append("</td><td>");
                    if (hasDataLink)
                    {
                        sb.Append(string.Format("&nbsp;<input type='text' style='width:200px' lid='{0}' reg='{1}' {2}/>", ctrl.LinkId, _surveyBase.BaseRegionId, InputMaxLength));
                    }
                    else
                    {
                        sb.Append("&nbsp;<input type='text' style='width:200px' />");
                    }
                    sb.Append("</td></tr>");
                    i++;
                }                
            }
            else
            {
                // Placeholder rows are numbered from 1 by AppendOptionNo, so a count of 3 gives
                // items 1 to 3.
                for (int idx = 0; idx < count; idx++)
                {
                    sb.Append("<tr style='margin-bottom:5px;'><td style='width:20px'>");
                    AppendOptionNo(sb, idx);
                    sb.Append("</td><td>");
                    sb.Append("&nbsp;<input type='text' style='width:200px' />");
                    sb.Append("</td></tr>");
                }                
            }
            sb.Append("</table>");
            sb.Append("</div>");
            sb.Append("<div class='div_table_clear_bottom'></div>");
            sb.Append("</div>");
        }

        /// <summary>
        /// 枚举编辑内容.
        /// </summary>
        /// <param name="enumerate">枚举设计类.</param>
        /// <param name="sb">字符串防盗器.</param>
        /// <param name="hiddenRequired">隐藏必答题.</param>
        private void HtmlEditContentEnumerate(Enumerate enumerate, StringBuilder sb, bool hiddenRequired)
        {
            // Enumerate edit panel: an optional required checkbox and a digits-only item-count
            // input hinted as 2–19, with hidden upper- and lower-bound error texts.
            sb.Append("<div  style='margin-left: 15px ;margin-top:10px;'>");
            if (hiddenRequired == false)
            {
                sb.Append(string.Format("<span style='margin-top:5px;margin-right:20px'><input type='checkbox' style='vertical-align: middle;' id='isRequiredValue' tabindex='-1' title='用户在填写问卷时必须回答这道题' {0}/><label style='vertical-align: middle;margin-left:3px;'>必答题&nbsp;&nbsp;</label></span>", enumerate.Required ? " checked='checked' " : string.Empty));
            }
            sb.Append(string.Format("<span style='width:40px;'>枚举项数<input id='EnumerateNum' {0} maxlength='6' title='填写项数（数字）'  type='text' style='width:30px' value='{1}' />（2-19）</span>", VerifyNumber, enumerate.EnumerateCount));
            sb.Append("</span>");
            sb.Append("</div>");
            sb.Append("<div id='errArea'  style='margin:5px;height:15px;'><font id='enumerateErr1' color='red' style='display:none'><b>项数超过上限！</b></font><font id='enumerateErr2' color='red' style='display:none'><b>项数超过下限！</b></font></div>");
            sb.Append("</div>");
            sb.Append("</div>");
        }

        /// <summary>
        /// 权重分配构造预览.
        /// </summary>
        /// <param name="weighing">weighing.</param>
        /// <param name="sb">sb.</param>
        /// <param name="hasDataLink">是否是在最后调查问卷是调用 调查问卷不需要注意是否是码眼.</param>
        private void HtmlPreviewContentWeighing(Weighing weighing, StringBuilder sb, bool hasDataLink)
        {
            // Weighing preview. A ul carries totalweight, and each option is a floated li,
            // RowCount to a line, with its number, title and a DefaultWidth input. In data-link
            // mode the input gets its link id and the digits-only filter.
            sb.Append("<div class='div_table_radio_question'>");
            sb.Append(string.Format("<ul id='WeighingTable' class='WeightingTopic' border='0px' style='width:100%;' totalweight='{0}'>", weighing.TotalWeight));

            int i = 0;
            int count = weighing.RowCount;
            string width = GetWidthForOption(count);
            foreach (TopicOptionBaseEx option in weighing.OptionsX)
            {
                // Same break rule as the choice previews: a clearing div before every RowCount-th
                // option after the first.
                if (i % count == 0 && i != 0)
                {
                    sb.Append("<div id='clearboth' style='clear:both;height:5px;'></div>");
                }

                sb.Append(string.Format("<li style=' float:left;line-height:100%;vertical-align:middle;width:{0}'>", width));
                sb.Append("<span  style='text-align:left;width:100%;'>");
                // The label span takes 30% of the width when DisplayWeightingImg is set and 100%
                // otherwise; argument {0} is an unused empty string.
                sb.Append(string.Format("<span style='margin:top:0px;vertical-align:top;width:{1}%;word-break:break-all;word-wrap: break-word;display:inline-block;'>", string.Empty, this.DisplayWeightingImg ? "30" : "100"));
                AppendOptionNo(sb, i);
                sb.Append(HttpUtility.HtmlEncode(option.Title));
                if (hasDataLink)
                {
                    sb.AppendFormat("&nbsp;<input type='text' style='width:{3}px;display:inline-block;' class='underline' reg='{0}' lid='{1}' {2}/> ", _surveyBase.BaseRegionId, weighing.GetDataLinkId(option), VerifyNumber, DefaultWidth);
                }
                else
                {
                    sb.Append(string.Format("&nbsp;<input type='text' style='width:{0}px;display:inline-block;' class='underline' /> ", DefaultWidth));
                }

                sb.Append("</span>");

                // Slider markup appears only with DisplayWeightingImg set and one option per line,
                // with ids indexed by position, such as slider0 and bar0.
                if (this.DisplayWeightingImg && count == 1)
                {
                    sb.Append(string.Format("<span id='slider{0}' class='survey_sliderend'><span id='bar{0}' class='survey_slider'></span></span>", i));
                }

                sb.Append("</span>");
                sb.Append("</li>");
                i++;
            }
            sb.Append("</ul>");
            sb.Append("</div>");
            if (hasDataLink)
            {
                // In the published form the remaining and total figures both start at TotalWeight,
                // so a total of 100 shows 100 twice.
                sb.Append(string.Format("<div id='totalweight' style='float:right;width:200px;margin-bottom:3px;' class='totalweight'><div style='width:100%;overflow:hidden'>剩余可分配比重：<b><span style='color:red;font-bold:true;' class='remainderweight'>{0}</span></b></div><div style='width:100%;overflow:hidden'>总比重值：<b>{0}</b></div></div>", weighing.TotalWeight));
                sb.Append("<div style='clear:both;height:0px;'></div>");
            }
        }

        /// <summary>
        /// 编辑权重分配.
        /// </summary>
        /// <param name="weighing">weighing.</param>
        /// <param name="sb">sb.</param>
        /// <param name="hiddenRequired"> 隐藏必答题.</param>
        private void HtmlEditContentWeighing(Weighing weighing, StringBuilder sb, bool hiddenRequired)
        {
            // Weighing edit panel: a textarea of option titles one per line, a digits-only
            // total-weight input and the per-line select.
            sb.Append("<div  style='margin-left: 15px;margin-top:5px'>");
            // GetTitleRow returns raw text, so the whole joined string is encoded here, not each
            // title on its own.
            sb.Append(string.Format("<span style='vertical-align:top;'>选项：</span><textarea id='WeighingEdit' rows='5' style='width:90%'>{0}</textarea>", HttpUtility.HtmlEncode(GetTitleRow(weighing))));
            sb.Append("</div>");
            sb.Append("<div  style='margin-left: 15px;margin-top:5px;'>");
            if (hiddenRequired == false)
            {
                sb.Append(string.Format("<span style='margin-top:5px; margin-right:20px''><input type='checkbox' style='vertical-align: middle;'  id='isRequiredValue' tabindex='-1' title='用户在填写问卷时必须回答这道题' {0}/><label style='vertical-align: middle;margin-left:3px;'>必答题&nbsp;&nbsp;</label></span>", weighing.Required ? " checked='checked' " : string.Empty));
            }

            sb.Append(string.Format("<span>可分配的比重值：<input id='WeightTotal' class='verifynum' type='text' style='width:30px' {0} title='填写比重值（数字）' maxlength='6' value='{1}' /></span>", VerifyNumber, weighing.TotalWeight));
            sb.Append("<span style='margin-left:20px;'>");
            sb.Append("每行显示");
            sb.Append("<select style='width:44px;' id='DisplayItemsNum' title='选择每行显示项数'>");
            foreach (int i in this._displayNum)
            {
                string isSelected = string.Empty;
                if (i == weighing.RowCount)
                {
                    isSelected = " selected='selected' ";
                }

                sb.Append(string.Format("<option value='{0}' {1}>{2}</option>", i, isSelected, i));
            }
            sb.Append("</select>个选项&nbsp;");
            sb.Append("</span>");
            sb.Append("</span>");
            sb.Append("</div>");
            sb.Append("<div id='errArea'  style='margin:5px;height:15px;'><font id='weighingErr1' color='red' style='display:none'><b>可分配比重值不能为空或0！</b></font><font id='weightingError1' color='red' style='display:none'><b>条目数（2-10）！</b></font></div>");
        }

        /// <summary>
        /// 获取比重行.
        /// </summary>
        /// <param name="weighing">权重类.</param>
        /// <returns>字符串.</returns>
        private string GetTitleRow(Weighing weighing)
        {
            // Joins the raw option titles, each followed by a newline; the caller does the
            // encoding.
            StringBuilder op = new StringBuilder();
            foreach (TopicOptionBase option in weighing.OptionsX)
            {
                op.Append(option.Title);
                op.Append("\n");
            }

            return op.ToString();
        }

        /// <summary>
        /// 标签构造预览.
        /// </summary>
        /// <param name="labelTopic">标签.</param>
        /// <param name="sb">sb.</param>
        private void HtmlPreviewContentLabel(LabelTopic labelTopic, StringBuilder sb)
        {
            // HtmlStr is appended without encoding, so the label's markup is rendered as HTML.
            sb.Append("<div class='div_table_radio_question'>");
            sb.Append(labelTopic.HtmlStr);
            sb.Append("</div>");
        }

        /// <summary>
        /// 标签 编辑内容.
        /// </summary>
        /// <param name="labelTopic">标签设计类.</param>
        /// <param name="sb">字符窜构造器.</param>
        /// <param name="hiddenRequired">隐藏必答题.</param>
        private void HtmlEditContentLabel(LabelTopic labelTopic, StringBuilder sb, bool hiddenRequired)
        {
            sb.Append("<div>");
            // The same encoded HtmlStr fills both the currentValue attribute and the textarea.
            sb.Append(string.Format("<textarea id='LabelEdit' name='LabelEdit' rows='5' cols='80'  currentValue='{0}' style='width:87.6%'>{0}</textarea>", HttpUtility.HtmlEncode(labelTopic.HtmlStr)));
            sb.Append("</div>");
            sb.Append("</div>");
        }

        /// <summary>
        /// 为每个选项添加题号.
        /// </summary>
        /// <param name="sb">sb.</param>
        /// <param name="tag">位置.</param>
        private void AppendOptionNo(StringBuilder sb, int tag)
        {
            // When DisplayOptionNo is true, writes the one-based position followed by "、 ", so tag
            // 0 gives "1、 ".
            if (DisplayOptionNo)
            {
                sb.Append(tag + 1);
                sb.Append("、 ");
            }
        }

        /// <summary>
        /// 将控件直接转换成Html
        /// </summary>
        /// <param name="topicBase">区域所在的定义</param>
        /// <param name="withEdit">是否用于编辑</param>
        /// <returns>html表示</returns>
        public string ToHtmlStr(ITopicBase topicBase, bool withEdit)
        {
            // Renders one topic without data links and with the required checkbox shown, into a
            // new builder.
            StringBuilder sb = new StringBuilder();
            ToHtml(topicBase, sb, withEdit, false);
            return sb.ToString();
        }

        /// <summary>
        /// Same as above, but the caller decides whether the required checkbox is hidden.
        /// </summary>
        public string ToHtmlStr(ITopicBase topicBase, bool withEdit, bool hiddenRequired)
        {
            StringBuilder sb = new StringBuilder();
            ToHtml(topicBase, sb, withEdit, hiddenRequired);
            return sb.ToString();
        }

        /// <summary>
        /// 获取控件所在的位置.
        /// </summary>
        /// <param name="rowDim">行标编号.</param>
        /// <param name="colDim">列标编号.</param>
        /// <returns>行列编号.</returns>
        private string GetDim(string rowDim, string colDim)
        {
            // Column first, then row: GetDim("1", "A") returns "A1".
            return string.Format("{0}{1}", colDim, rowDim);
        }
    }
}
