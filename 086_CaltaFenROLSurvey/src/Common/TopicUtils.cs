/*
 * Independent helpers for survey topics, sharing no state. They give a display name per topic type
 * and check whether any table behind a survey's form holds data for an entity, period and data
 * area. They also turn a two-digit number into Chinese numerals and build a row filter for the
 * survey's associated table. The data-backed helpers read definitions through the runtime view and
 * data definition controllers.
 */
using System;
using System.Collections.Generic;

using CaltaFen.Nep;
using CaltaFen.ROL.Survey.Definition;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.Survey.Paras;
using CaltaFen.ROL.Survey.Topic;
using CaltaFen.ROL.BLL.FormOperation;

namespace CaltaFen.ROL.Survey.Common
{
    public class TopicUtils
    {
        /// <summary>
        /// String forms of the state values; "1" is the same literal that GetQueryRowFilter writes
        /// into its filter.
        /// </summary>
        public const string Const_UploadState = "1";
        public const string Const_NonUploadState = "0";

        /// <summary>
        /// Types with no case here return an empty string.
        /// </summary>
        public static string GetStringFromTopicType(TopicType topicType)
        {
            string ret = string.Empty;
            switch (topicType)
            {
                case TopicType.SingleChoice:
                    ret = "单选题";
                    break;
                case TopicType.MultiChoice:
                    ret = "多选题";
                    break;
                
                case TopicType.MatrixSingleChoice:
                    ret = "矩阵单选题";
                    break;
                case TopicType.MatrixMultiChoice:
                    ret = "矩阵多选题";
                    break;
                
                case TopicType.MultiText:
                    ret = "简答题";
                    break;
                case TopicType.FillBlanks:
                    ret = "填空题";
                    break;
                case TopicType.Order:
                    ret = "排序题";
                    break;
                case TopicType.Weighing:
                    ret = "比重题";
                    break;
                case TopicType.Enumerate:
                    ret = "枚举题";
                    break;
                case TopicType.Label:
                    ret = "静态文本";
                    break;
            }
            return ret;
        }

        /// <summary>
        /// 判断调查问卷中是否有问题上报了数据
        /// </summary>
        /// <param name="surveyBase"></param>
        /// <param name="period"></param>
        /// <param name="dataArea"></param>
        /// <returns></returns>
        public static bool HasData(SurveyBase surveyBase, string entityKey, string period, string dataArea)
        {
            // Uses the survey ID as the form ID and returns false when no form has it. Each region
            // of the form is checked with one emptiness query covering all its tables. The scan
            // stops at the first table reported as not empty.
            IRunTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            FormDefine formDefine = viewController.QueryFormById(surveyBase.Id);
            if (formDefine == null) return false;
            bool hasData = false;
            foreach (DataRegionDefine regionDefine in viewController.GetAllRegionsInForm(formDefine.ID))
            {
                // Ends the region loop once the inner loop has found data.
                if (hasData) break;
                IList<TableDefine> tableDefList = viewController.GetAllTableDefineInRegion(regionDefine.ID);
                IDictionary<int, bool> tableIsEmpty = FormOperationHelper.CreateHepler().QueryTableIsEmpty(tableDefList, entityKey, period, dataArea);
                foreach (TableDefine tableDefine in tableDefList)
                {
                    if (!tableIsEmpty[tableDefine.ID])
                    {
                        hasData = true;
                        break;
                    }
                }
            }
            return hasData;
        }

        /// <summary>
        /// Reads only the first two characters, so the input needs at least two. "25" gives 二 and
        /// 五, so "二十五"; "12" gives "十二", and "10" gives "十", because 0 renders as nothing and a
        /// tens 1 renders as nothing.
        /// </summary>
        public static string Convert2Digit(string digit)
        {
            string before;
            string after;
            char first = digit[0];
            before = first.ToString();
            after = digit[1].ToString();
            string tmpStr = string.Format("{1}十{0}", ConvertDigit(after, true), ConvertDigit(before, false));
            tmpStr = tmpStr.Replace("十零", "十");
            return tmpStr;
        }
        /// <summary>
        /// value is true for the units digit and false for the tens digit, and only matters for
        /// "1": it yields 一 as a unit and an empty string as a tens digit. "0", and anything that
        /// is not a single digit from 2 to 9, also yield an empty string.
        /// </summary>
        public static string ConvertDigit(string digit, bool value)
        {
            switch (digit)
            {
                case "0":
                    return "";
                case "1":
                    if (value)
                        return "一";
                    break;
                case "2":
                    return "二";
                case "3":
                    return "三";
                case "4":
                    return "四";
                case "5":
                    return "五";
                case "6":
                    return "六";
                case "7":
                    return "七";
                case "8":
                    return "八";
                case "9":
                    return "九";
                default:
                    return "";
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取查询的行过滤条件
        /// </summary>
        /// <returns></returns>
        public static string GetQueryRowFilter(int surveyId)
        {
            // Returns empty unless the survey has an associated region with a single table.
            // Otherwise a table code T and state field S give " T[S] = 1 ", surrounding spaces
            // included.
            string queryRowFilter = string.Empty;
            SurveyBase surveyBase = SurveyService.GetRunTimeCtrl().QuerySurvey(surveyId);
            if (surveyBase.AssRegionId > 0)
            {
                IRunTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                DataRegionDefine assRegionDefine = viewController.QueryDataRegionDefine(surveyBase.AssRegionId);
                if (assRegionDefine.SingleTableID > 0)
                {
                    IDataDefinitionsRuntimeController dataController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                    TableDefine tableDefine = dataController.QueryTableDefine(assRegionDefine.SingleTableID);
                    FieldDefine stateFD = dataController.QueryFieldByCodeInTable(CaltaFen.ROL.Survey.Paras.SurveyParasConst.FdStrState, assRegionDefine.SingleTableID);
                    queryRowFilter = string.Format(" {0}[{1}] = {2} ", tableDefine.Code, stateFD.Code, "1");
                }
            }
            return queryRowFilter;
        }
    }
}
