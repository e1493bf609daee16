/*
 * Creates an empty topic object for a TopicType and, unless told otherwise, gives it the next
 * topic Id from the runtime topic data controller.
 */
using System;
using CaltaFen.ROL.Survey.Definition;

namespace CaltaFen.ROL.Survey.Topic
{
    public class TopicFactory
    {
        #region 题目

        /// <summary>
        /// Shortcut that always requests a new Id.
        /// </summary>
        public static TopicBase CreateToipic(TopicType type)
        {
            return CreateToipic(type, true);
        }

        public static TopicBase CreateToipic(TopicType type, bool hasId)
        {
            TopicBase topic;
            switch (type)
            {
                case TopicType.SingleChoice:
                    topic = new SingleChoice();
                    break;
                case TopicType.MatrixSingleChoice:
                    topic = new MatrixSingleChoice();
                    break;
                case TopicType.MultiChoice:
                    topic = new MultiChoice();
                    break;
                case TopicType.MatrixMultiChoice:
                    topic = new MatrixMultiChoice();
                    break;
                case TopicType.SingleText:
                    topic = new SingleText();
                    break;
                case TopicType.MultiText:
                    topic = new MultilineText();
                    break;
                case TopicType.FillBlanks:
                    topic = new FillBlanks();
                    break;
                case TopicType.Order:
                    topic = new OrderTopic();
                    break;
                case TopicType.Weighing:
                    topic = new Weighing();
                    break;
                case TopicType.Enumerate:
                    topic = new Enumerate();
                    break;
                case TopicType.Label:
                    topic = new LabelTopic();
                    break;
                // UpLoad, FillBlank, TextDescription, Matrix, FillInnerBlank and any undefined
                // value reach this branch and throw.
                default:
                    throw new NotImplementedException("暂时不支持此类型题目");
            }

            // Passing false skips the call to the data controller and leaves Id as the topic's
            // constructor set it.
            if (hasId)
            {
                topic.Id = SurveyService.GetRunTimeTopicDataCtrl().GetNextTopicId();
            }
            // Sets the requested type after construction, so MultiText yields a MultilineText
            // whose TopicType is MultiText.
            topic.TopicType = type;

            return topic;
        }

        #endregion
    }
}
