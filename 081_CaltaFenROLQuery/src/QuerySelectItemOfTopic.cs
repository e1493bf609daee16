using System;

namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// A select item taken from a survey: either a field of the survey (IsField) or one of its
    /// topics (TopicId, TopicType).
    /// </summary>
    [Serializable]
    public class QuerySelectItemOfTopic : QuerySelectItem
    {
        public QuerySelectItemOfTopic()
        {
        }

        public QuerySelectItemOfTopic(string guid)
            : base(guid)
        {
        }

        public bool IsField { get; set; }

        public int SurveyId { get; set; }

        public int TopicId { get; set; }

        public int TopicType { get; set; }

        public string ParentCode { get; set; }
    }
}
