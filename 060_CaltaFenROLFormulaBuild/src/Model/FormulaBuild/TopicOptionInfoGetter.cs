/*
 * Gathers, in its constructor, the data a page needs about one survey. It builds the published
 * HTML, one TopicOptionChooseItem (plus its JSON) for each non-readonly blank of every fill-blank
 * topic, and a breadth-first list of survey-tree nodes. The survey is read from the runtime or
 * design-time store according to isRunTime. If the survey is missing, only ErrorMsg is set. All
 * fields are readonly, so everything is fixed once construction ends.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.FormulaBuild.DataSet;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.Survey;
using CaltaFen.ROL.Survey.Common;
using CaltaFen.ROL.Survey.Definition;
using CaltaFen.ROL.Survey.Topic;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;

namespace CaltaFen.ROL.FormulaBuild.Model.FormulaBuild
{
    /// <summary>
    /// 题目的选择项获取器
    /// </summary>
    class TopicOptionInfoGetter
    {
        /// <summary>
        /// 表单的ID
        /// </summary>
        public readonly int FormId;
        /// <summary>
        /// 该调查表单所对应的html
        /// </summary>
        public readonly string SurveyHtml;
        /// <summary>
        /// 该调查表单中的所有题目选择项
        /// </summary>
        public readonly ICollection<TopicOptionChooseItem> TopicOptions;
        /// <summary>
        /// 该调查表单中的所有题目选择项的json串
        /// </summary>
        public readonly List<string> TopicOptionChooseItemJsons;
        /// <summary>
        /// 错误信息字符串
        /// </summary>
        public readonly string ErrorMsg;
        /// <summary>
        /// HTML-encoded JSON of each survey-tree node, in breadth-first order from the roots.
        /// </summary>
        public readonly string[] SurveyTreeAllNodes;

        /// <summary>
        /// 初始化该表单的一些信息
        /// </summary>
        /// <param name="isRunTime"></param>
        /// <param name="surveyFormId"></param>
        public TopicOptionInfoGetter(bool isRunTime, int surveyFormId,IContext context)
        {
            SurveyBase survey = null;
            if (isRunTime)
            {
                survey = SurveyService.GetRunTimeCtrl().QuerySurvey(surveyFormId);
            }
            else
            {
                survey = SurveyService.GetDesignTimeCtrl().QuerySurvey(surveyFormId);
            }          
            if (survey == null)
            {
                ErrorMsg = string.Format("表单ID为{0}的问卷不存在",surveyFormId);
                // After this early return, FormId stays 0 and every other field stays null, so
                // ErrorMsg must be checked first.
                return;
            }
            FormId = surveyFormId;
            StringBuilder surveyHtml = new StringBuilder();
            // ToHtmlWhenPublish writes the survey markup into the builder, which is then frozen as
            // a string.
            SurveyService.GetHtmlDesignConverter().ToHtmlWhenPublish(surveyHtml,survey);
            SurveyHtml = surveyHtml.ToString();
            // TopicOptions is always created here, but TopicOptionChooseItemJsons stays null when
            // survey.Topics is null and is only empty when the topic list is empty.
            TopicOptions = new List<TopicOptionChooseItem>();
            if (survey.Topics != null)
            {
                List<ITopicBase> allTopics = survey.Topics.QueryAllTopic();
                if (allTopics != null && allTopics.Count > 0)
                {
                    TopicOptionChooseItemJsons = new List<string>();
                  
                    foreach (var topic in allTopics)
                    {
                        // Only FillBlank topics contribute options; every other topic type is
                        // skipped.
                        if (topic.TopicType == TopicType.FillBlank)
                        {
                            FillBlanks fillBlank = (FillBlanks)topic;
                            // i is 1-based and counts readonly blanks too. For blanks [editable,
                            // readonly, editable], the items are titled "填空1" and "填空3".
                            for (int i = 1; i <= fillBlank.OptionsX.Count; i++)
                            {
                                TopicOptionBaseEx var = fillBlank.OptionsX[i-1];
                                if (var.CtrlType == CtrlType.Readonly)
                                {
                                    continue;
                                }
                                else
                                {
                                    string title = string.Format("填空{0}", i.ToString());
                                    // survey.Id is passed in, and each item's constructor queries
                                    // the survey store again to build its FormulaExpr.
                                    TopicOptionChooseItem op = new TopicOptionChooseItem(var.Id, title, topic, survey.Id, isRunTime);                                  
                                    // The JSON and the item are added together, so
                                    // TopicOptionChooseItemJsons[k] describes TopicOptions[k].
                                    TopicOptionChooseItemJsons.Add(op.ToString());
                                    TopicOptions.Add(op);
                                }
                            }                          
                        }                       
                    }                   
                }
                else
                {
                    TopicOptionChooseItemJsons = new List<string>();
                }
            }
            // The tree is built even when the survey has no topics.
            SurveyTreeAllNodes = GetSurveyTreeAllNodes(isRunTime, surveyFormId, context);
        }

        /// <summary>
        /// 获取SurveyTree结构中所有对应调查表单下的所有子节点（用于在前台显示）
        /// </summary>
        /// <param name="isRunTime"></param>
        /// <param name="surveyFormId"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        private string[] GetSurveyTreeAllNodes(bool isRunTime, int surveyFormId, IContext context)
        {
            List<string> allNodes = new List<string>();
            // The tree is created with the same runtime flag and form id as the survey lookup.
            ISurveyTree surveyTree = FieldSurveyTreeManager.NewFieldSurveyTreeInstance(isRunTime, surveyFormId, context);        
            List<IChooseItem> rootItemList = surveyTree.GetRootTreeItems();
            // Queue order gives breadth-first traversal: all roots first, then their children
            // level by level.
            Queue<IChooseItem> queue = new Queue<IChooseItem>();
            foreach (var root in rootItemList)
            {
                queue.Enqueue(root);
            }
            while (queue.Count != 0)//只要把每一个SurveyTopic节点（用id属性保存topicId的那个节点）和topicOption节点作为树的树叶后，这个步骤结束后就可以得到所有子节点（包括树叶）
            {
                IChooseItem parentNode = queue.Dequeue();
                // Each node's JSON is HTML-encoded before it is stored, ready for embedding in a
                // page.
                allNodes.Add(HttpUtility.HtmlEncode(parentNode.GetJsonStr()));
                List<IChooseItem> childrenItems = surveyTree.GetChildren(parentNode.Id);
                // A null or empty child list marks a leaf, which adds nothing to the queue.
                if (childrenItems != null && childrenItems.Count != 0)
                {
                    foreach (var item in childrenItems)
                    {
                        queue.Enqueue(item);
                    }
                }
            }
            return allNodes.ToArray();
        }
    }
}
