/*
 * Defines two chooser items built from survey data: SurveyTopicChooseItem for a question and
 * TopicOptionChooseItem for one of its options. Both fix ChooseType, report that they are not
 * calculated, return Id as Code, and turn themselves into JSON through ToString. Constructors
 * either take a topic object directly or look the survey (and sometimes the topic) up by id. A
 * missing survey or topic makes them throw NullReferenceException with a message. Topic items take
 * the form code as ParentCode, while option items take their topic's id, which links options under
 * topics. Matrix topics are marked as not choosable.
 */
using System;
using System.Web;
using System.Web.Script.Serialization;
using CaltaFen.ROL.Survey;
using CaltaFen.ROL.Survey.Common;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.Nep;

namespace CaltaFen.ROL.FormulaBuild.Model.FieldChoose
{
    [Serializable]
    public class SurveyTopicChooseItem : ChooseItem
    {
        /// <summary>
        /// Type code 2 marks topic items, against 3 for option items; it is written into the JSON
        /// with the other public properties.
        /// </summary>
        public override int ChooseType
        {
            get { return 2; }
        }

        public override bool IsAutoCalCell
        {
            get { return false; }
        }

        public override bool IsCal
        {
            get { return false; }
        }

        public bool IsField
        {
            get;
            set;
        }

        /// <summary>
        /// Reads return Id, so Id must be set before Code is read, including during serialization,
        /// because ToString is called on it.
        /// </summary>
        public override string Code
        {
            get
            {
                return this.Id.ToString();
            }
        }

        public bool CanChoose { get; set; }
        public int FormId { get; set; }
        public int TopicType { get; set; }
        public string Guid { get; set; }

        /// <summary>
        /// Parameterless constructor, which JavaScriptSerializer needs when
        /// ChooseItem.GetChooseItem deserializes this type.
        /// </summary>
        public SurveyTopicChooseItem()
        {
        }

        /// <summary>
        /// Builds the item from a topic that is already loaded, so no store lookup is made and
        /// nothing is thrown for a missing survey; Guid and IsField stay at their defaults.
        /// </summary>
        public SurveyTopicChooseItem(ITopicBase topicBase, string formCode, int formId)
        {
            this.Id = topicBase.Id.ToString();
            this.Title = topicBase.GetWholeTitle();
            this.ParentCode = formCode;
            this.FormId = formId;
            this.TopicType = (int)topicBase.TopicType;
            // Matrix topics cannot be chosen as a whole; every other topic type can.
            this.CanChoose = topicBase.TopicType == Survey.TopicType.Matrix ? false : true;
        }

        /// <summary>
        /// Looks only in the run-time store. Title and topic type come from the caller; the loaded
        /// topic is used only to set CanChoose.
        /// </summary>
        public SurveyTopicChooseItem(int id, string title, string formCode, int formId, int topicType)
        {
            this.Id=id.ToString();
            this.Title = title;
            this.ParentCode = formCode;
            this.FormId = formId;
            this.TopicType = topicType;
            Survey.Definition.SurveyBase surveyDsg = SurveyService.GetRunTimeCtrl().QuerySurvey(formId);
            if (surveyDsg == null)
            {
                throw new NullReferenceException(string.Format("不存在ID为{0} 的调查问卷。", formId));
            }
            ITopicBase topicBase = surveyDsg.Topics.QueryTopicById(id);
            if (topicBase == null)
            {
                throw new NullReferenceException(string.Format("在问卷{0}中不存在ID为{1} 的题目。", surveyDsg.Title, id));
            }
            this.CanChoose = topicBase.TopicType == Survey.TopicType.Matrix ? false : true;
        }

        /// <summary>
        /// Same as the constructor above, but isRunTime picks between the run-time and the
        /// design-time survey store.
        /// </summary>
        public SurveyTopicChooseItem(int id, string title, string formCode, int formId, int topicType, bool isRunTime)
        {
            this.Id = id.ToString();
            this.Title = title;
            this.ParentCode = formCode;
            this.FormId = formId;
            this.TopicType = topicType;
            Survey.Definition.SurveyBase surveyDsg=null;
            if (isRunTime)
                surveyDsg = SurveyService.GetRunTimeCtrl().QuerySurvey(formId);
            else
                surveyDsg = SurveyService.GetDesignTimeCtrl().QuerySurvey(formId);
            if (surveyDsg == null)
            {
                throw new NullReferenceException(string.Format("不存在ID为{0} 的调查问卷。", formId));
            }
            ITopicBase topicBase = surveyDsg.Topics.QueryTopicById(id);
            if (topicBase == null)
            {
                throw new NullReferenceException(string.Format("在问卷{0}中不存在ID为{1} 的题目。", surveyDsg.Title, id));
            }
            this.CanChoose = topicBase.TopicType == Survey.TopicType.Matrix ? false : true;
        }

        /// <summary>
        /// Serializes every public readable property of this item, including the fixed ChooseType
        /// and Code values.
        /// </summary>
        public override string ToString()
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            return js.Serialize(this);
        }
    }

    [Serializable]
    public class TopicOptionChooseItem : ChooseItem
    {
        /// <summary>
        /// Type code 3 marks option items.
        /// </summary>
        public override int ChooseType
        {
            get { return 3; }
        }

        public override bool IsAutoCalCell
        {
            get { return false; }
        }

        public override bool IsCal
        {
            get { return false; }
        }

        public override string Code
        {
            get
            {
                return this.Id.ToString();
            }
        }


        public bool CanChoose { get; set; }

        /// <summary>
        /// Text inserted into a formula when this option is picked, built by GetFormulaExpr.
        /// </summary>
        public string FormulaExpr
        {
            get;
            set;
        }


        public TopicOptionChooseItem()
        {
        }

        /// <summary>
        /// Takes a loaded topic, but the survey is still fetched from the run-time store, because
        /// its title and code are needed for FormulaExpr; a missing survey throws.
        /// </summary>
        public TopicOptionChooseItem(string guid, string optionTitle, ITopicBase topicBase, int formId)
        {
            this.Id = guid;
            this.Title = optionTitle;
            this.ParentCode = topicBase.Id.ToString();
            this.CanChoose = topicBase.TopicType == Survey.TopicType.Matrix ? false : true;
            Survey.Definition.SurveyBase surveyDsg = SurveyService.GetRunTimeCtrl().QuerySurvey(formId);
            if (surveyDsg == null)
            {
                throw new NullReferenceException(string.Format("不存在ID为{0} 的调查问卷。", formId));
            }
            this.FormulaExpr = GetFormulaExpr(surveyDsg, topicBase, optionTitle);
        }

        /// <summary>
        /// Same as the constructor above, with isRunTime choosing the survey store.
        /// </summary>
        public TopicOptionChooseItem(string guid, string optionTitle, ITopicBase topicBase, int formId, bool isRunTime)
        {
            this.Id = guid;
            this.Title = optionTitle;
            this.ParentCode = topicBase.Id.ToString();
            this.CanChoose = topicBase.TopicType == Survey.TopicType.Matrix ? false : true;
            Survey.Definition.SurveyBase surveyDsg = null;
            if (isRunTime)
                surveyDsg = SurveyService.GetRunTimeCtrl().QuerySurvey(formId);
            else
                surveyDsg = SurveyService.GetDesignTimeCtrl().QuerySurvey(formId);
            if (surveyDsg == null)
            {
                throw new NullReferenceException(string.Format("不存在ID为{0} 的调查问卷。", formId));
            }
            this.FormulaExpr = GetFormulaExpr(surveyDsg, topicBase, optionTitle);
        }

        /// <summary>
        /// Trims only the survey title. For example, title " Sales ", code "S01", topic number 3
        /// and option "Yes" give "Sales[S01,3,Yes]".
        /// </summary>
        private string GetFormulaExpr(Survey.Definition.SurveyBase surveyBase, ITopicBase topicBase, string optionTitle)
        {
            return string.Format("{0}[{1},{2},{3}]", surveyBase.Title.Trim(), surveyBase.Code, topicBase.TopicNO, optionTitle);
        }

        /// <summary>
        /// Looks up the survey and then the topic by id in the run-time store, throwing if either
        /// is missing; ParentCode becomes the found topic's id.
        /// </summary>
        public TopicOptionChooseItem(string guid, string optionTitle, int topicBaseId, int formId)
        {
            this.Id = guid;
            this.Title = optionTitle;
            Survey.Definition.SurveyBase surveyDsg = SurveyService.GetRunTimeCtrl().QuerySurvey(formId);
            if (surveyDsg == null)
            {
                throw new NullReferenceException(string.Format("不存在ID为{0} 的调查问卷。", formId));
            }
            ITopicBase topicBase = surveyDsg.Topics.QueryTopicById(topicBaseId);
            if (topicBase == null)
            {
                throw new NullReferenceException(string.Format("在问卷{0}中不存在ID为{1} 的题目。", surveyDsg.Title, topicBaseId));
            }
            this.ParentCode = topicBase.Id.ToString();
            this.CanChoose = topicBase.TopicType == Survey.TopicType.Matrix ? false : true;
            this.FormulaExpr = GetFormulaExpr(surveyDsg, topicBase, optionTitle);
        }

        /// <summary>
        /// Same lookup as the constructor above, with isRunTime choosing the store.
        /// </summary>
        public TopicOptionChooseItem(string guid, string optionTitle, int topicBaseId, int formId, bool isRunTime)
        {
            this.Id = guid;
            this.Title = optionTitle;
            Survey.Definition.SurveyBase surveyDsg=null;
            if (isRunTime)
                surveyDsg = SurveyService.GetRunTimeCtrl().QuerySurvey(formId);
            else
                surveyDsg = SurveyService.GetDesignTimeCtrl().QuerySurvey(formId);
            if (surveyDsg == null)
            {
                throw new NullReferenceException(string.Format("不存在ID为{0} 的调查问卷。", formId));
            }
            ITopicBase topicBase = surveyDsg.Topics.QueryTopicById(topicBaseId);
            if (topicBase == null)
            {
                throw new NullReferenceException(string.Format("在问卷{0}中不存在ID为{1} 的题目。", surveyDsg.Title, topicBaseId));
            }
            this.ParentCode = topicBase.Id.ToString();
            this.CanChoose = topicBase.TopicType == Survey.TopicType.Matrix ? false : true;
            this.FormulaExpr = GetFormulaExpr(surveyDsg, topicBase, optionTitle);
        }

        /// <summary>
        /// Returns the JSON form of the item, with FormulaExpr and CanChoose included.
        /// </summary>
        public override string ToString()
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            return js.Serialize(this);
        }
    }
}
