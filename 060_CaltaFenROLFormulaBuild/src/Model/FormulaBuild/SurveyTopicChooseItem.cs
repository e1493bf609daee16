/*
 * Wraps one survey topic as a ChooseItem so it can be picked while building formulas. Id and Code
 * are the topic id as a string, ParentCode is the form code, and CanChoose is false only for
 * TextDescription topics. One constructor copies everything from an ITopicBase it is given. The
 * other two take raw values, look up the survey and topic, and throw NullReferenceException when
 * either is missing. ToString serializes the whole object to JSON.
 */
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.Survey;
using CaltaFen.ROL.Survey.Common;
using CaltaFen.ROL.Survey.Definition;
using System;

namespace CaltaFen.ROL.FormulaBuild.Model.FormulaBuild
{
    /// <summary>
    /// SurveyTopic的Choose项
    /// </summary>
    public class SurveyTopicChooseItem:ChooseItem
    {
        /// <summary>
        /// Constant 2 for every instance; TopicOptionChooseItem returns 3 instead.
        /// </summary>
        public override int ChooseType
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// Constant false for every topic item.
        /// </summary>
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

        /// <summary>
        /// Code mirrors Id, so topic 15 gets Code "15", the same string option items store as their
        /// ParentCode.
        /// </summary>
        public override string Code
        {
            get
            {
                return Id.ToString();
            }
        }

        /// <summary>
        /// 该选择项是否可被选择
        /// </summary>
        public bool CanChoose { get; set; }

        /// <summary>
        /// 所属的调查表单ID
        /// </summary>
        public int FormId { get; set; }
        /// <summary>
        /// 题目类型枚举类型int值
        /// </summary>
        public int TopicType { get; set; }

        /// <summary>
        /// 题目Guid
        /// </summary>
        public string Guid { get; set; }


        /// <summary>
        /// Leaves CanChoose false, FormId and TopicType 0, and the string properties null.
        /// </summary>
        public SurveyTopicChooseItem()
        {         
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="topicBase"></param>
        /// <param name="formCode"></param>
        public SurveyTopicChooseItem(ITopicBase topicBase, string formCode, int formId)
        {          
            Id = topicBase.Id.ToString();
            Title = topicBase.GetWholeTitle();
            // ParentCode holds the form code, which attaches the topic under its form.
            ParentCode = formCode;
            FormId = formId;
            TopicType = (int)topicBase.TopicType;
            // Only TextDescription topics are blocked; every other topic type can be chosen.
            CanChoose = (topicBase.TopicType == Survey.TopicType.TextDescription ? false : true);//不是描述题，即题目可以被选中
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="id"></param>
        /// <param name="title"></param>
        /// <param name="formCode"></param>
        /// <param name="formId"></param>
        /// <param name="topicType"></param>
        public SurveyTopicChooseItem(int id,string title,string formCode,int formId,int topicType)
        {
            Id = id.ToString();
            Title = title;
            ParentCode = formCode;
            FormId = formId;
            // topicType is stored as passed and is not compared with the looked-up topic's type.
            TopicType = topicType;
            // This overload always reads the runtime survey store.
            SurveyBase survey = SurveyService.GetRunTimeCtrl().QuerySurvey(formId);
            if (survey == null)
            {
                throw new NullReferenceException(string.Format("不存在ID为{0} 的调查问卷。", formId));
            }
            // The topic is looked up by its integer id inside the survey that was just found.
            ITopicBase topic = survey.Topics.QueryTopicById(id);
            if (topic == null)
            {
                throw new NullReferenceException(string.Format("在问卷{0}中不存在ID为{1} 的题目。", survey.Title, id));
            }
            // CanChoose comes from the stored topic's real type, not from the topicType argument.
            CanChoose = (topic.TopicType == Survey.TopicType.TextDescription ? false : true);//不是描述题，即题目可以被选中
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="id"></param>
        /// <param name="title"></param>
        /// <param name="formCode"></param>
        /// <param name="formId"></param>
        /// <param name="topicType"></param>
        /// <param name="isRunTime"></param>
        public SurveyTopicChooseItem(int id, string title, string formCode, int formId, int topicType,bool isRunTime)
        {
            Id = id.ToString();
            Title = title;
            ParentCode = formCode;
            FormId = formId;
            TopicType = topicType;
            SurveyBase survey = null;
            // isRunTime selects the runtime store when true and the design-time store when false;
            // both results go through the same null check.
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
            ITopicBase topic = survey.Topics.QueryTopicById(id);
            if (topic == null)
            {
                throw new NullReferenceException(string.Format("在问卷{0}中不存在ID为{1} 的题目。", survey.Title, id));
            }
            CanChoose = (topic.TopicType == Survey.TopicType.TextDescription ? false : true);//不是描述题，即题目可以被选中
        }

        public override string ToString()
        {
            // JavaScriptSerializer writes every public property, including Guid, which no
            // constructor here sets.
            System.Web.Script.Serialization.JavaScriptSerializer json = new System.Web.Script.Serialization.JavaScriptSerializer();
            return json.Serialize(this);
        }
    }
}
