using System;

namespace CaltaFen.ROL.Survey
{
    /// <summary>
    /// 题目类型
    /// </summary>
    [Serializable]
    public enum TopicType
    {
        /// <summary>
        /// These numbers are the stored type codes, so existing values must not be renumbered.
        /// </summary>
        SingleChoice = 0,
        MatrixSingleChoice = 1,
        MultiChoice = 2,
        MatrixMultiChoice = 3,
        SingleText = 4,
        MultiText = 5,
        Order = 6,
        Weighing = 7,
        Enumerate = 8,
        UpLoad = 9,
        Label = 10,
        FillBlanks = 11,
        /// <summary>
        /// Fill blank: the value TopicOptionInfoGetter uses.
        /// </summary>
        FillBlank = 12,
        /// <summary>
        /// Text description: the value TopicOptionChooseItem uses.
        /// </summary>
        TextDescription = 13,
        Matrix = 14, // a matrix topic, as ISurveyTree reads it: shown in the formula tree, not chosen
        FillInnerBlank = 15, // a topic of blanks inside its text, as FormulaSurveyTree reads it
    }
}
