/*
 * Builds a two-level choice tree over a survey's topics for formula building. The root lists only
 * fill-in-the-blank topics, and each topic's children are its blank options that are not text
 * areas. Both methods read the survey held in the inherited _surveyBase field, and GetChildren
 * expects the id of a root item, given as an integer string.
 */
namespace CaltaFen.ROL.FormulaBuild.DataSet
{
    using global::CaltaFen.Nep;
    using global::CaltaFen.ROL.FormulaBuild.Model.FieldChoose;
    using global::CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
    using global::CaltaFen.ROL.Survey;
    using global::CaltaFen.ROL.Survey.Common;
    using global::CaltaFen.ROL.Survey.Topic;
    using System;
    using System.Collections.Generic;

    public class FormulaSurveyTree : FieldSurveyTree
    {
        public FormulaSurveyTree(bool isRunTime, int surveyFormId, IContext context)
            : base(isRunTime, surveyFormId, context)
        {

        }

        public override List<IChooseItem> GetRootTreeItems()
        {
            List<ITopicBase> list = _surveyBase.Topics.QueryAllTopic();
            List<IChooseItem> chooseItems = new List<IChooseItem>();
            if (list != null && list.Count > 0)
            {
                // The full topic count is only an upper bound, because the filter below may skip
                // topics.
                chooseItems.Capacity = list.Count;
                foreach (ITopicBase topic in list)
                {
                    if (topic.TopicType == TopicType.FillInnerBlank)
                    {
                        chooseItems.Add(new SurveyTopicChooseItem(topic, _surveyBase.Code, _surveyBase.Id));
                    }
                }
            }
            return chooseItems;
        }

        public override List<IChooseItem> GetChildren(string id)
        {
            int newId;
            // An id that is not numeric yields an empty list instead of an exception.
            if (int.TryParse(id, out newId))
            {
                List<IChooseItem> chooseItems = new List<IChooseItem>();
                ITopicBase topic = _surveyBase.Topics.QueryTopicById(Convert.ToInt32(id));

                // Only fill-in-the-blank topics produce children; any other type returns an empty
                // list.
                switch (topic.TopicType)
                {
                    case TopicType.FillInnerBlank:
                        // The cast relies on every FillInnerBlank topic being a FillBlanks
                        // instance.
                        FillBlanks fill = (FillBlanks)topic;
                        // The index starts at 1 so labels count from 1, and skipped text-area
                        // options still use up a number. For example, options [text, textarea,
                        // text] get labels 1 and 3.
                        for (int optionsIndex = 1; optionsIndex <= fill.OptionsX.Count; optionsIndex++)
                        {
                            TopicOptionBaseEx option = fill.OptionsX[optionsIndex - 1];
                            if (option.CtrlType != CtrlType.TextArea)
                            {
                                string text = string.Format("填空{0}", optionsIndex.ToString());
                                TopicOptionChooseItem o = new TopicOptionChooseItem(option.Id, text, topic, _surveyBase.Id, _isRunTime);
                                chooseItems.Add(o);
                            }
                        }
                        break;
                }
                return chooseItems;
            }
            return new List<IChooseItem>(0);
        }
    }
}
