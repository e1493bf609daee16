/*
 * Entry point for a data export: QueryGridDatas gathers grids for all requested forms into one
 * dictionary keyed by form id. Analysis forms are split out first, using the task's model
 * dependency data, and sent to the builder obtained for FormTypeAnalysis. The ids left in the
 * parameter's FormIds go to CommonFormDataBuilder. Because the split removes analysis ids from the
 * caller's FormIds list, the analysis query has to run before the common one. Builder messages and
 * any exception are collected into the returned message, and print labels can be added to the
 * grids afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.BLL.ExportManager.DataType;
using CaltaFen.ROL.Definitions;
using System;
using com.miletra.grid;
using CaltaFen.Framework.LocalMessage;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.BLL.ExportManager
{
    public class DataExportManager
    {
        private readonly ExportParameter _exportParameter;
        /// <summary>
        /// Set only when analysis forms are found, and kept for the life of the manager.
        /// </summary>
        private ModalParameter _modalParameter;

        public DataExportManager(ExportParameter exportParameter)
        {
            _exportParameter = exportParameter;
        }
        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public Dictionary<int, ExportData> QueryGridDatas(ref string message)
        {
            var exportData = new Dictionary<int, ExportData>();
            try
            {
                var formTypes = DataExportRegManager.GetAllBindFormTypes();
                // The split runs only when analysis is a bound form type; otherwise every id stays
                // in FormIds for the common builder.
                if (formTypes.Contains(FormType.FormTypeAnalysis))
                {
                    message = message + QueryAnalysisForm(exportData, GetModalIdsByFromIds(_exportParameter.FormIds));
                }
                message = message + QueryCommonForm(exportData);
                // Labels are added only for non-print exports; FormIds now lacks the analysis ids,
                // so only common-form grids are labelled here.
                if (_exportParameter.ExportCondition.IsExportPrintLabel && !_exportParameter.IsForPrint)
                {
                    foreach (var formId in _exportParameter.FormIds)
                    {
                        ExportData data;
                        if (exportData.TryGetValue(formId, out data))
                        {
                            foreach (var item in data.Grids)
                            {
                                //增加打印标签值
                                ExportgridDatalHelper.AddPrintLabel(item.Value, _exportParameter, formId);
                            }
                        }
                    }
                }

            }
            catch (System.Exception exception)
            {
                // Any exception, including a duplicate form id while merging results, is appended
                // to the message and the data collected so far is returned.
                message = message + exception.Message;
            }
            return exportData;

        }
        /// <summary>
        /// 插入打印标签数据
        /// </summary>
        /// <param name="gridDatas"></param>
        public void InsertPrintLabel(IList<GridData> gridDatas)
        {
            foreach (var gridData in gridDatas)
            {
                //增加打印标签值
                ExportgridDatalHelper.AddPrintLabel(gridData, _exportParameter, _exportParameter.FormIds.Any() ? _exportParameter.FormIds[0] : 0);
            }
        }

        /// <summary>
        /// 分析类表数据处理
        /// </summary>
        /// <param name="exportData"></param>
        /// <param name="modalIdDic"></param>
        /// <returns></returns>
        private string QueryAnalysisForm(Dictionary<int, ExportData> exportData, Dictionary<int, int> modalIdDic)
        {
            var resultMessage = "";
            if (modalIdDic.Count > 0)
            {
                _modalParameter = new ModalParameter
                {
                    FormDic = modalIdDic,
                    Context = _exportParameter.Context,
                    DataArea = _exportParameter.DataArea,
                    EntityKey = _exportParameter.EntityKey,
                    ExportCondition = _exportParameter.ExportCondition,
                    TaskId = _exportParameter.TaskId,
                    IsForPrint = _exportParameter.IsForPrint,
                    Period = _exportParameter.Period,
                    PrintTempletGroupId = _exportParameter.PrintTempletGroupId
                };
                var exportDataBuilder = DataExportRegManager.GetExportDataBuilderInstance(FormType.FormTypeAnalysis);
                if (exportDataBuilder != null)
                {
                    var exportDatas = exportDataBuilder.QueryAnalysisFormGrids(_modalParameter, ref resultMessage);
                    foreach (var item in exportDatas)
                    {
                        // Dictionary.Add throws if a form id is already present in the merged
                        // result.
                        exportData.Add(item.Key, item.Value);
                    }
                }
            }
            return resultMessage;
        }
        /// <summary>
        /// 常规报表数据处理
        /// </summary>
        /// <param name="exportData"></param>
        /// <returns></returns>
        private string QueryCommonForm(Dictionary<int, ExportData> exportData)
        {
            var resultMessage = "";
            if (_exportParameter.FormIds.Count > 0)
            {
                var commonFormDataBuilder = new CommonFormDataBuilder();
                var exportDatas = commonFormDataBuilder.QueryCommonFormGrids(_exportParameter, ref resultMessage);
                foreach (var item in exportDatas)
                {
                    exportData.Add(item.Key, item.Value);
                }
            }
            return resultMessage;
        }
        /// <summary>
        /// 将FormIds区分为分析表和常规表
        /// </summary>
        /// <param name="formIds"></param>
        /// <returns></returns>
        private Dictionary<int, int> GetModalIdsByFromIds(IList<int> formIds)
        {
            var dic = new Dictionary<int, int>();
            var tdRuntime = TaskDependManagerFactory.NewInstance().getRuntimeController();
            var data = tdRuntime.QueryOneTaskDepend(_exportParameter.TaskId, TaskDependFunType.TASK_Model);
            // The dependency text is parsed only when it contains "Analysis", ignoring case, at
            // some position after its first character.
            if (data != null && !string.IsNullOrEmpty(data.Data) && data.Data.IndexOf("Analysis", System.StringComparison.CurrentCultureIgnoreCase) > 0)
            {
                var jsonObject = (JsonObject)data.Data;
                var list = (System.Collections.IList)jsonObject["Analysis"];
                // Only the first element of the Analysis array is read; it maps form ids, as
                // strings, to model ids.
                var modleDictionary = (Dictionary<string, object>)list[0];
                object modelValue;
                // Walking backwards keeps RemoveAt from shifting the indexes not yet visited.
                for (int i = formIds.Count - 1; i >= 0; i--)
                {
                    if (modleDictionary.TryGetValue(Convert.ToString(formIds[i]), out modelValue))
                    {
                        dic.Add(formIds[i], Convert.ToInt32(modelValue));
                        // Matched ids are removed from the caller's list, the same FormIds list
                        // that QueryCommonForm later reads.
                        formIds.RemoveAt(i);
                    }
                }

            }
            return dic;
        }
    }
}
