using System;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Survey;
using CaltaFen.ROL.Survey.Common;
using CaltaFen.ROL.Survey.Definition;
using CaltaFen.ROL.UI.Controls.Grid;
using com.miletra.expression.common;

namespace CaltaFen.ROL.UI.DataInput.FormEditor
{
    /// <summary>
    /// Survey-form helpers for the data-entry studio and its plug-ins: formula descriptions of
    /// survey forms ($$hiddenField##showField), whether a task holds survey forms, and the
    /// answers of a survey form. The published survey page tags every answer input with its
    /// region (reg) and data link (lid) (HtmlDesignConverter.ToHtmlWhenPublish); the survey's
    /// regions are normal (fixed) regions, so the answers travel as the fixed part of the form
    /// data, region id to data link id to cell, as in the grid form.
    /// </summary>
    public static class SurveyFormHelper
    {
        /// <summary>
        /// Hidden part of a survey formula description ($$hiddenField##showField).
        /// </summary>
        public static string GetHiddenTitle(string des)
        {
            return SurveyFormulaConvert.GetHiddenTitle(des);
        }

        /// <summary>
        /// Shown part of a survey formula description ($$hiddenField##showField).
        /// </summary>
        public static string GetShowTitle(string des)
        {
            return SurveyFormulaConvert.GetShowTitle(des);
        }

        /// <summary>
        /// True when the task exists and at least one of its forms is a survey form.
        /// </summary>
        public static bool IsSurveyTaskDefine(int taskId)
        {
            IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            TaskDefine taskDefine = controller.QueryTaskDefine(taskId);
            IList<FormDefine> formDefines = controller.QueryAllFormDefinesByTask(taskId);
            if (taskDefine == null || formDefines == null)
                return false;
            foreach (FormDefine formDefine in formDefines)
            {
                if (formDefine.FormType == FormType.Survey)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The numbers of the survey's topics (TopicNO, e.g. 1, 1.1, 2) by topic id, in the order
        /// the survey shows them; static labels carry no number and are left out. Empty when the
        /// survey is not found.
        /// </summary>
        public static Dictionary<int, string> GetSurveyOrderDict(int formId)
        {
            Dictionary<int, string> orderDict = new Dictionary<int, string>();
            SurveyBase survey = SurveyService.GetRunTimeCtrl().QuerySurvey(formId);
            if (survey == null)
                return orderDict;
            foreach (ITopicBase topic in survey.Topics.QueryAllTopic())
            {
                if (topic.TopicType != TopicType.Label)
                    orderDict[topic.Id] = topic.TopicNO;
            }
            return orderDict;
        }

        /// <summary>
        /// Reads the answers of the unit (entityKeys) in the data area: for every region of the
        /// survey form, each data link's value goes to Fixed[region id][data link id]. A region
        /// with no stored row yet gives every link an empty value, so the page gets one for each.
        /// </summary>
        public static FormData GetFormData(int taskId, int formId, IContext context, string dataAreaCode, NameValueSet entityKeys)
        {
            FormData formData = new FormData();
            IRunTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            foreach (DataRegionDefine regionDefine in viewController.GetAllRegionsInForm(formId))
            {
                IList<DataLinkDefine> links = viewController.GetAllLinksInRegion(regionDefine.ID);
                if (links == null || links.Count == 0)
                    continue;
                IDataTable table = QueryRegion(taskId, context, dataAreaCode, entityKeys, links);
                FormDataFixedRegion regionData = formData.Fixed[regionDefine.ID.ToString()];
                foreach (DataLinkDefine link in links)
                {
                    string value = table == null || table.Count < 1 ? null : table[0].GetAsString(link);
                    regionData[link.ID.ToString()].Value = value ?? string.Empty;
                }
            }
            return formData;
        }

        /// <summary>
        /// Writes the answers the page sent (the editor's form data, a FormData or its dictionary:
        /// Fixed[region id][data link id]) for the unit in the data area, region by region; links
        /// the page did not send keep their stored values, and a region without a stored row gets
        /// one. On failure errorMsg holds the reason and false
        /// is returned. The flag (false from the survey editor) and the auto-calculated links
        /// (from the editor's LoadForm) are taken as the editor passes them; nothing in the tree
        /// says what the save does with them, so it does not read them.
        /// </summary>
        public static bool SaveFormData(int taskId, int formId, object data, IContext context, string areaCode, NameValueSet entityKeys, out string errorMsg, bool flag, int[] autoCalcLinks)
        {
            errorMsg = null;
            try
            {
                FormData formData = data as FormData ?? new FormData((IDictionary<string, object>)data);
                IRunTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                foreach (DataRegionDefine regionDefine in viewController.GetAllRegionsInForm(formId))
                {
                    string regionKey = regionDefine.ID.ToString();
                    if (!formData.HasFixed || !formData.Fixed.ContainsKey(regionKey))
                        continue;
                    FormDataFixedRegion regionData = formData.Fixed[regionKey];
                    IList<DataLinkDefine> links = viewController.GetAllLinksInRegion(regionDefine.ID);
                    if (links == null || links.Count == 0)
                        continue;
                    IDataTable table = QueryRegion(taskId, context, areaCode, entityKeys, links);
                    if (table.Count < 1)
                        table.NewEmptyRow();
                    foreach (DataLinkDefine link in links)
                    {
                        if (regionData.Has(link.ID.ToString()))
                            table[0].SetAsString(link, regionData[link.ID.ToString()].Value);
                    }
                    table[0].ValidateAll();
                    table.CommitChanges();
                }
                return true;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The unit's row of a survey region: the region's data links as columns, for the task,
        /// the unit and the data area.
        /// </summary>
        private static IDataTable QueryRegion(int taskId, IContext context, string dataAreaCode, NameValueSet entityKeys, IList<DataLinkDefine> links)
        {
            IDataQuery dataQuery = DefaultDataAccessProvider.NewDataQuery(context);
            dataQuery.DefaultTaskId = taskId;
            dataQuery.MasterKeys = entityKeys;
            dataQuery.DataAreaCode = dataAreaCode;
            foreach (DataLinkDefine link in links)
                dataQuery.AddColumn(link);
            return dataQuery.ExecuteQuery(context);
        }
    }
}
