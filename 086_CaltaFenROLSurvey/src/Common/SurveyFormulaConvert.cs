/*
 * Converts survey formulas, whose bracketed terms name a survey, a topic and a fill-blank option,
 * into formulas that address the survey's data table. It also packs and unpacks a hidden
 * expression stored in front of a display title between the $$ and ## marks.
 * ConvertFromSurveyFormula finds each term with RegexString and splits it with GetTopicInfos. It
 * then resolves the survey form, topic and option, gets the table, dimension and field codes from
 * GetTopicDimensionInfo, and splices the rebuilt term back into the surrounding text. GetDataLink
 * repeats the split and option lookup against a survey the caller already holds.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Text.RegularExpressions;
using System.Data.SqlClient;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.Survey.Controllers;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Survey.Definition;
using CaltaFen.ROL.Survey.Topic;
using CaltaFen.ROL.DataAccess.Design;

namespace CaltaFen.ROL.Survey.Common
{
    /// <summary>
    /// 问卷公式转换类
    /// 调查问卷的公式配置转化为导入导出可识别的格式
    /// </summary>
    public static class SurveyFormulaConvert
    {
        /* 对象维度配置表达式示例：
学校[名称="学校", 学校名称="问卷问题示例", 学校性质自举="1"]
         */
        /// <summary>
        /// 对象维度配置表达式的正则表达式
        /// </summary>
        public const string RegexString = @"[\w\u4e00-\u9fa5]+\[([^,\]]+,){1,3}[^,\]]+\]";

        /// <summary>
        /// GetTopicInfos uses these to find where a term's item list starts and to split it into
        /// items.
        /// </summary>
        private const char LeftBracket = '[';
        private const char Comma = ',';

        /// <summary>
        /// 隐藏字段起始标记
        /// </summary>
        private const string FirstMark = "$$";

        /// <summary>
        /// 隐藏字段结束标记
        /// </summary>
        private const string LastMark = "##";

        /// <summary>
        /// 获取隐藏字段名称(格式: $$hiddenField##showField)
        /// </summary>
        /// <param name="des"></param>
        /// <returns></returns>
        public static string GetHiddenTitle(string des)
        {
            string hiddenTitle = string.Empty;
            // Both marks are required; otherwise the result stays empty, including for null or
            // empty input.
            if (!string.IsNullOrEmpty(des) && des.Contains(LastMark) && des.Contains(FirstMark))
            {
                // Uses the first $$ and the first ##. For "$$abc##Show", indexFirst 0 and
                // indexLast 5 give Substring(2, 3) = "abc".
                int indexFirst = des.IndexOf(FirstMark);
                int indexLast = des.IndexOf(LastMark);
                hiddenTitle = des.Substring(indexFirst + FirstMark.Length, indexLast - indexFirst - FirstMark.Length);
            }
            return hiddenTitle;
        }

        /// <summary>
        /// 获取显示名称(格式: $$hiddenField##showField)
        /// </summary>
        /// <param name="des"></param>
        /// <returns></returns>
        public static string GetShowTitle(string des)
        {
            string showTitle = des;
            if (!string.IsNullOrEmpty(des) && des.Contains(LastMark) && des.Contains(FirstMark))
            {
                // Takes everything after the first ##: for "$$abc##Show", index 5 + 2 = 7 gives
                // "Show". Without both marks the input, null included, is returned unchanged.
                showTitle = des.Substring(des.IndexOf(LastMark) + LastMark.Length);
            }
            return showTitle;
        }

        /// <summary>
        /// 根据隐藏字段和需创建的字段生成字段描述(格式: $$hiddenField##showField)
        /// </summary>
        /// <param name="des"></param>
        /// <returns></returns>
        public static string GetFullTitle(string des, string hiddenExp)
        {
            // Builds the form the two getters read: GetFullTitle("Show", "abc") yields
            // "$$abc##Show", from which GetHiddenTitle returns "abc" and GetShowTitle returns
            // "Show".
            return string.Format("{0}{1}{2}{3}", FirstMark, hiddenExp, LastMark, des);
        }

        /// <summary>
        /// 将调查问卷的公式（即调查问卷导出的公式）转换成ＯＣＸ导出中能识别的公式
        /// </summary>
        /// <param name="surveyFormula">形如：学校[名称="学校", 填空问题[91]="学校标题", 题目选项[92]="删除无效调查总数"] </param>
        /// <returns></returns>
        public static string ConvertFromSurveyFormula(string surveyFormula, IContext context)
        {
            // Null or empty input returns an empty string. Any exception thrown during the lookups
            // is swallowed by the catch below, which then returns the builder as it stands,
            // normally empty.
            StringBuilder resultStr = new StringBuilder();
            Regex regex = new Regex(RegexString);
            try
            {
                if (!string.IsNullOrEmpty(surveyFormula))
                {
                    // Each match is one term such as name[a, b, c]. The pattern needs two to four
                    // comma-separated items inside the brackets, so other bracketed text stays
                    // plain text and is copied through.
                    MatchCollection matches = regex.Matches(surveyFormula);
                    List<string> formulaList = new List<string>();
                    foreach (Match match in matches)
                    {
                        string topicFormula = match.Value;
                        string surveyTitle;
                        // Items are used by position: [0] is the survey form code, [1] the topic
                        // number and [2] the fill-blank option title such as 填空1.
                        string[] topicInfoArr = GetTopicInfos(topicFormula, out surveyTitle);
                        if (topicInfoArr.Length > 0)
                        {
                            string surveyNumber = topicInfoArr[0];
                            // Several forms can share a code. The first one whose FormType is
                            // Survey is used; a term with no survey form adds no formula.
                            IList<FormDefine> formDefList = (ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController()).QueryFormsByCode(surveyNumber);
                            FormDefine formDefine = null;
                            foreach (FormDefine fd in formDefList)
                            {
                                if (fd.FormType == FormType.Survey)
                                {
                                    formDefine = fd;
                                    break;
                                }
                            }
                            if (formDefine != null && topicInfoArr.Length > 1)
                            {
                                SurveyBase surveyBase = SurveyService.GetDesignTimeCtrl().QuerySurvey(formDefine.ID);
                                string topicCode = topicInfoArr[1];
                                //根据题目编号查找指定题目并获取其关联的数据维度ID。
                                ITopicBase topicBase = surveyBase.Topics.QueryTopicByTopicNO(topicCode);
                                if (topicBase != null)
                                {
                                    // Only FillBlanks topics add a formula. Any other topic type,
                                    // a missing option or an empty code leaves formulaList one
                                    // short, and the count check below turns that into an empty
                                    // result for the whole formula.
                                    switch (topicBase.TopicType)
                                    {
                                        case TopicType.FillBlanks:
                                            if (topicInfoArr.Length > 2)
                                            {
                                                string optionTitle = topicInfoArr[2];
                                                FillBlanks topic = topicBase as FillBlanks;
                                                TopicOptionBaseEx tempOption = GetOptionBaseOfFillBlanks(optionTitle, topic);
                                                if (tempOption != null)
                                                {
                                                    //获取该选项的表、题目、维度代码以及关联字段的名称
                                                    string tableCode, topicDimensionName, wdDimensionName, fieldCode;
                                                    GetTopicDimensionInfo(surveyBase, topicBase, topic.GetDataLinkId(tempOption), context, out tableCode, out topicDimensionName, out wdDimensionName, out fieldCode);
                                                    if (!string.IsNullOrEmpty(topicDimensionName) && !string.IsNullOrEmpty(tableCode) && !string.IsNullOrEmpty(wdDimensionName))
                                                    {
                                                        //如：问卷问题3[调查问卷ID="问卷问题3", 题目="E", 题目维度="问卷问题数值型"]
                                                        string ocxFormula = string.Format("{0}[{1}, {2}=\"{3}\", {4}=\"{5}\"]", tableCode, fieldCode, topicDimensionName, topicBase.Key, wdDimensionName, topic.GetDimensionName(tempOption));
                                                        formulaList.Add(ocxFormula);
                                                    }
                                                }
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                        }
                    }

                    // Terms map to formulas one-for-one in match order. A count mismatch therefore
                    // means some term failed. Equal counts also keep formulaList[i] aligned with
                    // matches[i] in the assembly below.
                    if (formulaList.Count != matches.Count)
                    {
                        //公式有错误，则不往下执行
                        return resultStr.ToString();
                    }
                    //组装为ROL公式
                    if (matches.Count > 0)
                    {
                        // Rebuilds the text in order: what lies before the first match, then each
                        // converted term followed by the gap up to the next match, then the last
                        // term and the tail. For "A[..] + B[..]" converting to X and Y, the result
                        // is "X + Y".
                        Match firstMatch = matches[0];
                        for (int i = 0; i < firstMatch.Index; i++)
                        {
                            resultStr.Append(surveyFormula[i]);
                        }
                        for (int i = 0; i < matches.Count - 1; i++)
                        {
                            Match match = matches[i];
                            Match nextMatch = matches[i + 1];
                            resultStr.Append(formulaList[i]);
                            for (int j = (match.Index + match.Length); j < nextMatch.Index; j++)
                            {
                                resultStr.Append(surveyFormula[j]);
                            }
                        }
                        Match lastMatch = matches[matches.Count - 1];
                        resultStr.Append(formulaList[formulaList.Count - 1]);
                        for (int i = (lastMatch.Index + lastMatch.Length); i < surveyFormula.Length; i++)
                        {
                            resultStr.Append(surveyFormula[i]);
                        }
                    }
                    else
                    {
                        // No term found, so the formula is returned unchanged.
                        resultStr = new StringBuilder(surveyFormula);
                    }
                }
            }
            catch (Exception)
            { }
            return resultStr.ToString();
        }

        /// <summary>
        /// Expects the text to contain '[' and to end with ']', which regex matches guarantee; text
        /// without '[' makes Substring throw. For "S[a,b,c]", indexBI is 1, the title is "S" and
        /// Substring(2, 8 - 1 - 2 = 5) is "a,b,c". Only the title is trimmed; the items keep any
        /// spaces that follow commas.
        /// </summary>
        private static string[] GetTopicInfos(string topicFormula, out string surveyTitle)
        {
            int indexBI = topicFormula.IndexOf(LeftBracket);
            surveyTitle = topicFormula.Substring(0, indexBI).Trim();
            string topicInfos = topicFormula.Substring(indexBI + 1, topicFormula.Length - indexBI - 2);
            string[] topicInfoArr = topicInfos.Split(new char[] { Comma });
            return topicInfoArr;
        }

        /// <summary>
        /// 根据题目及其关联的数据获取表代码、题目维度、维度代码以及关联字段代码。
        /// </summary>
        /// <param name="surveyBase">调查问卷</param>
        /// <param name="topicBase">题目</param>
        /// <param name="linkId">数据关联ID</param>
        /// <returns></returns>
        private static void GetTopicDimensionInfo(SurveyBase surveyBase, ITopicBase topicBase, int linkId, IContext context, out string tableCode, out string topicCode, out string wdCode, out string fieldCode)
        {
            // Outputs start empty so the caller can test them with IsNullOrEmpty. The field code
            // stays empty when no data link is found or its expression is not a number.
            tableCode = string.Empty;
            topicCode = string.Empty;
            wdCode = string.Empty;
            fieldCode = string.Empty;

            IDesignTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController();
            IDataDefinitionsDesignController dataController = DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController();
            IDesignDataAssist dataAssist = DefaultDataAccessProvider.NewDesignDataAssist(context);

            // The table is the single table of the survey's base region. The topic and dimension
            // names are the dimension names of that table's FdStrTopic and FdStrWd fields.
            DataRegionDefine regionDefine = viewController.QueryDataRegionDefine(surveyBase.BaseRegionId);
            TableDefine tableDefine = dataController.QueryTableDefine(regionDefine.SingleTableID);
            tableCode = tableDefine.Code;

            FieldDefine fieldDefine = dataController.QueryFieldDefineByCodeInTable(CaltaFen.ROL.Survey.Paras.SurveyParasConst.FdStrTopic, regionDefine.SingleTableID);
            topicCode = dataAssist.GetFieldDimensionName(fieldDefine);

            fieldDefine = dataController.QueryFieldDefineByCodeInTable(CaltaFen.ROL.Survey.Paras.SurveyParasConst.FdStrWd, regionDefine.SingleTableID);
            wdCode = dataAssist.GetFieldDimensionName(fieldDefine);

            DataLinkDefine linkDefine = viewController.QueryDataLinkDefine(linkId);
            int fieldID;
            // A link expression holds a field ID as text. For example, "1234" is looked up as
            // field 1234 and that field's Code is returned.
            if (linkDefine != null && Int32.TryParse(linkDefine.LinkExpression, out fieldID))
            {
                fieldDefine = dataController.QueryFieldDefine(fieldID);
                fieldCode = fieldDefine.Code;
            }
        }

        /// <summary>
        /// 获取问卷调查题目公式对应的数据关联ID
        /// </summary>
        /// <param name="topicFormula">问卷题目公式</param>
        /// <param name="surveyBase">对应的调查问卷</param>
        /// <returns></returns>
        public static int GetDataLink(string topicFormula, SurveyBase surveyBase)
        {
            // Stays 0 when the survey is null, the topic number is not found, the topic is not
            // fill-blank or the option title does not match. Otherwise the option's data link ID
            // is returned from inside the switch.
            int linkId = 0;
            string surveyTitle;
            string[] topicInfoArr = GetTopicInfos(topicFormula, out surveyTitle);
            if (surveyBase != null && topicInfoArr.Length > 1)
            {
                string topicCode = topicInfoArr[1];
                //根据题目编号查找指定题目并获取其关联的数据维度ID。
                ITopicBase topicBase = surveyBase.Topics.QueryTopicByTopicNO(topicCode);
                if (topicBase != null)
                {
                    switch (topicBase.TopicType)
                    {
                        case TopicType.FillBlanks:
                            if (topicInfoArr.Length > 2)
                            {
                                string optionTitle = topicInfoArr[2];
                                FillBlanks topic = topicBase as FillBlanks;
                                TopicOptionBaseEx tempOption = GetOptionBaseOfFillBlanks(optionTitle, topic);
                                if (tempOption != null)
                                {
                                    return topic.GetDataLinkId(tempOption);
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            return linkId;
        }

        private static TopicOptionBaseEx GetOptionBaseOfFillBlanks(string optionTitle, FillBlanks fillBlanks)
        {
            TopicOptionBaseEx tempOption = null;
            // Option titles are 1-based: "填空2" matches the second option, OptionsX[1]. A number
            // beyond OptionsX.Count, or any other text, returns null.
            for (int j = 1; j <= fillBlanks.OptionsX.Count; j++)
            {
                string fillOption = string.Format("填空{0}", j);
                if (fillOption.Equals(optionTitle))
                {
                    tempOption = fillBlanks.OptionsX[j - 1];
                    break;
                }
            }
            return tempOption;
        }
    }
}
