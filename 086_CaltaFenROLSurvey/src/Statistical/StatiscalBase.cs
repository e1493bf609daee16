using System;
using System.Globalization;

namespace CaltaFen.ROL.Survey.Statistical
{
    /// <summary>
    /// Base class for the serializable per-question statistics models.
    /// </summary>
    [Serializable]
    public abstract class StatiscalBase
    {
        protected StatiscalBase()
        {
          
        }
        /// <summary>
        /// 唯一标识
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        /// 统计的标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 统计的主键
        /// </summary>
        public int Key { set; get; }

        /// <summary>
        /// 调研Id
        /// </summary>
        public int SurveyId { get; set; }

        /// <summary>
        /// 调研编码
        /// </summary>
        public string SurveyCode { set; get; }

        /// <summary>
        /// 题目类型
        /// </summary>
        public TopicType TopicType { set; get; }

        /// <summary>
        /// 统计类型，是否选项统计，如果为true表示统计的时候需要把所有的选项都记录下来，不需要过滤无选项的题目
        /// </summary>
        public bool IsField { get; set; }

        /// <summary>
        /// Produces "SurveyId;Key", for example 12;3. The id is formatted with the invariant
        /// culture, while Key uses the default formatting.
        /// </summary>
        public override string ToString()
        {
            return SurveyId.ToString(CultureInfo.InvariantCulture) + ";" + Key;
        }
    }
}
