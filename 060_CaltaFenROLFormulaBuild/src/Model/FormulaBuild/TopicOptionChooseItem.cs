/*
 * Wraps one option of a survey topic as a ChooseItem carrying a ready-made formula reference. Id
 * is the option guid, ParentCode is the owning topic's id (the same value as
 * SurveyTopicChooseItem.Code), and FormulaExpr is built by GetFormulaExpr from the survey and
 * topic. Both constructors load the survey from the runtime or design-time store according to
 * isRunTime and throw NullReferenceException when it is missing. The second constructor also
 * resolves the topic from its id.
 */
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.Survey;
using CaltaFen.ROL.Survey.Common;
using CaltaFen.ROL.Survey.Definition;
using System;

namespace CaltaFen.ROL.FormulaBuild.Model.FormulaBuild
{
    /// <summary>
    /// TopicOption的Choose项
    /// </summary>
    public class TopicOptionChooseItem:ChooseItem
    {
        public override int ChooseType
        {
            get
            {
                // Constant 3; SurveyTopicChooseItem uses 2.
                return 3;
            }
        }

        public override bool IsAutoCalCell
        {
            get
            {
                return false;
            }
        }

        public override bool IsCal
        {
            get
            {
                return false;
            }
        }

        public override string Code
        {
            get
            {
                // Code equals Id, which here is the option guid rather than a number.
                return Id.ToString();
            }
        }

        /// <summary>
        /// 该选择项是否可被选择
        /// </summary>
        public bool CanChoose { get; set; }

        /// <summary>
        /// 公式表达式
        /// </summary>
        public string FormulaExpr { get; set; }


        public TopicOptionChooseItem()
        {          
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="optionTitle"></param>
        /// <param name="topicBase"></param>
        public TopicOptionChooseItem(string guid, string optionTitle, ITopicBase topicBase, int formId,bool isRunTime)
        {
            Id = guid;
            Title = optionTitle;
            ParentCode = topicBase.Id.ToString();
            // CanChoose is decided by the parent topic's type, so every option of a
            // TextDescription topic is unselectable.
            CanChoose = (topicBase.TopicType == TopicType.TextDescription ? false : true);//题目类型为描述题时，则不可选中
            SurveyBase survey = null;
            if (isRunTime)
            {
                survey = SurveyService.GetRunTimeCtrl().QuerySurvey(formId);
            }
            else
            {
                survey = SurveyService.GetDesignTimeCtrl().QuerySurvey(formId);
            }
            if (survey == null)
            {
                throw new NullReferenceException(string.Format("不存在ID为{0} 的调查问卷。", formId));
            }
            // The survey is loaded only to supply the Title and Code that GetFormulaExpr needs.
            FormulaExpr = GetFormulaExpr(survey, topicBase, optionTitle);
        }

        /// <summary>
        /// 获取公式表达式，公式表达式格式固定为 ： surveyTitle[questionCode,questionNo,cellText]
        /// </summary>
        /// <param name="surveyBase"></param>
        /// <param name="topicBase"></param>
        /// <param name="optionTitle"></param>
        /// <returns></returns>
        private string GetFormulaExpr(SurveyBase surveyBase,ITopicBase topicBase,string optionTitle)
        {
            // The survey title is trimmed, but the code and option title are inserted verbatim.
            // For example, title " Sales ", code "S01", TopicNO 4 and option "填空2" give
            // "Sales[S01,4,填空2]".
            return string.Format(@"{0}[{1},{2},{3}]",surveyBase.Title.Trim(),surveyBase.Code,topicBase.TopicNO,optionTitle);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="optionTitle"></param>
        /// <param name="topicBaseId"></param>
        /// <param name="formId"></param>
        public TopicOptionChooseItem(string guid, string optionTitle, int topicBaseId, int formId,bool isRunTime)
        {
            Id = guid;
            Title = optionTitle;                    
            SurveyBase survey = null;
            if (isRunTime)
            {
                survey = SurveyService.GetRunTimeCtrl().QuerySurvey(formId);
            }
            else
            {
                survey = SurveyService.GetDesignTimeCtrl().QuerySurvey(formId);
            }          
            if (survey == null)
            {
                throw new NullReferenceException(string.Format("不存在ID为{0} 的调查问卷。", formId));
            }
            // This overload resolves the topic itself and fails if the id is not in that survey.
            ITopicBase topic = survey.Topics.QueryTopicById(topicBaseId);
            if (topic == null)
            {
                throw new NullReferenceException(string.Format("在问卷{0}中不存在ID为{1} 的题目。", survey.Title, topicBaseId));
            }
            // ParentCode comes from the found topic's Id, which equals topicBaseId.
            ParentCode = topic.Id.ToString();
            CanChoose = (topic.TopicType == TopicType.TextDescription ? false : true);
            FormulaExpr = GetFormulaExpr(survey, topic, optionTitle);
        }

        public override string ToString()
        {
            // The JSON includes FormulaExpr and CanChoose along with the base ChooseItem
            // properties.
            System.Web.Script.Serialization.JavaScriptSerializer json = new System.Web.Script.Serialization.JavaScriptSerializer();
            return json.Serialize(this);
        }
    }
}
