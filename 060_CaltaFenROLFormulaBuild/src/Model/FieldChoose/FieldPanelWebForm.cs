/*
 * Collects the data a field-picking panel shows for survey forms. FieldPanelProvider holds the
 * values the page reads. FieldPanelModel sets defaults on the first request and listens for
 * form-tab changes. When the chosen tab is a survey form, it builds a SurveyInfoGetter and copies
 * that object's HTML, topic JSON and tree-node JSON into the provider, or copies its error text
 * into AlertMessage. SurveyInfoGetter does all of its loading in its constructor. It reads the
 * survey from the run-time or the design-time store, depending on the flag it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System.Web;
using CaltaFen.ROL.Survey;
using CaltaFen.ROL.FormulaBuild.DataSet;
using CaltaFen.ROL.FormulaBuild.Public;
using System.Collections;

namespace CaltaFen.ROL.FormulaBuild.Model.FieldChoose
{
    /// <summary>
    /// Serializable state shared between the model and the page; the model writes these properties
    /// and the page reads them.
    /// </summary>
    [Serializable]
    public class FieldPanelProvider : WebFromProvider, IFieldPanelProvider
    {
        public string SurveyShowMode { get; set; }
        public string SurveyFormType { get; set; }
        public string SelectFormType { get; set; }
        public string ShowGridMode { get; set; }
        public string SurveyFormGridHtml { get; set; }
        /// <summary>
        /// One HTML-encoded JSON string per survey topic, in the order the survey's topic query
        /// returns them.
        /// </summary>
        public string[] SurveyTopicJsons { get; set; }
        public string[] SurveyTreeAllNodeJsons { get; set; }
        public string AlertMessage { get; set; }

        public FieldPanelProvider() : base() { }
    }

    [CaltaFen.ROL.UI.Model.Common.Model]
    public class FieldPanelModel : CaltaFen.ROL.UI.Controls.WebForm<IFieldPanelProvider>
    {
        public FieldPanelModel(string name, ScopeCode scope)
            : base(name, scope)
        {


        }

        public override void OnLoad(System.Web.HttpContext context)
        {
            // Registered on every load, postbacks included, so that tab-change messages always
            // reach OnFormTabChange.
            this.Register<MsgFormTabChange>(OnFormTabChange);

            // Defaults are applied only on the first request, so later postbacks keep the values
            // already stored in the provider.
            if (!IsPostBack)
            {
                // Stored as the integer text of the enum value, the same form SelectFormType takes
                // in OnFormTabChange, so the page can compare the two strings directly.
                Provider.SurveyFormType = ((int)CaltaFen.ROL.Definitions.FormType.SurveyForm).ToString();
                //默认使用Grid表格显示模式
                Provider.ShowGridMode = ShowGridModeType.Grid.ToString();
            }
        }

        private void OnFormTabChange(object sender, MsgFormTabChange msg)
        {
            //此处对各类表单界面进行区分
            Provider.SelectFormType = msg.FormTabName.FormType.ToString();
            // Only survey forms load extra data; for any other form type only SelectFormType
            // changes.
            if (msg.FormTabName.FormType == (int)CaltaFen.ROL.Definitions.FormType.SurveyForm)
            {
                // The run-time flag decides whether SurveyInfoGetter queries the run-time or the
                // design-time survey store.
                bool ifRunTime = DataOperationManager.CheckIsRunTimeOrNot(this.Domain);
                SurveyInfoGetter siGetter = new SurveyInfoGetter(ifRunTime, msg.FormTabName.Id, msg.FormTabName.Code, this.Context);
                // An empty ErrorMsg means the survey was found. On an error the three survey
                // properties keep whatever they held before, and only AlertMessage is set.
                if (string.IsNullOrEmpty(siGetter.ErrorMsg))
                {
                    Provider.SurveyFormGridHtml = siGetter.SurveyHtml;
                    Provider.SurveyTopicJsons = siGetter.SurveyTopicChooseItemJsons;
                    Provider.SurveyTreeAllNodeJsons = siGetter.SurveyTreeAllNodes;
                }
                else
                {
                    Provider.AlertMessage = siGetter.ErrorMsg;
                }
            }

        }


        public override void Command()
        {

        }
    }

    /// <summary>
    /// Loads everything in its constructor into readonly fields. When the survey id is not found,
    /// only ErrorMsg is set and every other field keeps its default value.
    /// </summary>
    internal class SurveyInfoGetter
    {
        public readonly int FormId;
        public readonly string SurveyHtml;
        public readonly ICollection<SurveyTopicChooseItem> SurveyTopics;
        public readonly string[] SurveyTopicChooseItemJsons;
        public readonly string ErrorMsg;
        public readonly string[] SurveyTreeAllNodes;

        public SurveyInfoGetter(bool isRunTime, int surveyFormId, string surveyFormCode, IContext context)
        {
            Survey.Definition.SurveyBase surveyDsg = null;
            if (isRunTime)
                surveyDsg = SurveyService.GetRunTimeCtrl().QuerySurvey(surveyFormId);
            else
                surveyDsg = SurveyService.GetDesignTimeCtrl().QuerySurvey(surveyFormId);

            if (surveyDsg == null)
            {
                this.ErrorMsg = string.Format("表单ID为{0}的问卷不存在", surveyFormId);
                return;
            }
            this.FormId = surveyFormId;
            StringBuilder sb = new StringBuilder();
            SurveyService.GetHtmlDesignConverter().ToHtmlWhenPublish(sb, surveyDsg);
            this.SurveyHtml = sb.ToString();
            this.SurveyTopics = new List<SurveyTopicChooseItem>();
            // With no topic collection, SurveyTopicChooseItemJsons stays null; an empty topic list
            // gives an empty array instead.
            if (surveyDsg.Topics != null)
            {
                List<Survey.Common.ITopicBase> topics = surveyDsg.Topics.QueryAllTopic();
                if (topics != null && topics.Count != 0)
                {
                    this.SurveyTopicChooseItemJsons = new string[topics.Count];
                    int index = 0;
                    SurveyTopicChooseItem topicChoItem = null;
                    foreach (Survey.Common.ITopicBase topic in topics)
                    {
                        topicChoItem = new SurveyTopicChooseItem(topic, surveyFormCode, surveyDsg.Id);
                        this.SurveyTopics.Add(topicChoItem);
                        // Encoded so that the JSON can be placed inside HTML. The index keeps this
                        // array parallel to SurveyTopics.
                        SurveyTopicChooseItemJsons[index] = HttpUtility.HtmlEncode(topicChoItem.ToString());
                        index++;
                    }
                }
                else
                {
                    this.SurveyTopicChooseItemJsons = new string[0];
                }
            }

            this.SurveyTreeAllNodes = GetSurveyTreeAllNodes(isRunTime, surveyFormId, context);
        }

        /// <summary>
        /// Walks the survey tree breadth-first from its roots, asking the tree for each node's
        /// children as that node is dequeued. For example, roots A and B, where A has child A1,
        /// come out as A, B, A1. Each node is returned as its HTML-encoded JSON.
        /// </summary>
        private string[] GetSurveyTreeAllNodes(bool isRunTime, int surveyFormId, IContext context)
        {
            List<String> returnList = new List<String>();
            ISurveyTree surveyTree =FieldSurveyTreeManager.NewFieldSurveyTreeInstance(isRunTime, surveyFormId, context);
            List<IChooseItem> treeItemList = surveyTree.GetRootTreeItems();
            Queue queue = new Queue();
            foreach (IChooseItem item in treeItemList)
            {
                queue.Enqueue(item);
            }
            while (queue.Count != 0)
            {
                IChooseItem item = (IChooseItem)queue.Dequeue();
                returnList.Add(HttpUtility.HtmlEncode(item.GetJsonStr()));
                List<IChooseItem> children = surveyTree.GetChildren(item.Id);
                if (children != null && children.Count != 0)
                {
                    foreach (IChooseItem chItem in children)
                    {
                        queue.Enqueue(chItem);
                    }
                }
            }
            return returnList.ToArray();
        }
    }
}
