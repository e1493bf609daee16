/*
 * Static helpers that the field-mapping grid code calls to reach state held in a ModelDomain: the
 * selected tab, the selected form, the task id and the FieldMappingData that stores mapped field
 * codes. Tab, form and task lookups go through other models registered in the domain. Reads and
 * writes of mapped codes pass through the mapping window model to its FieldMappingData. Tab index
 * 0 acts as a read-only view: the edit checks report false there, and GetFieldCode hands back the
 * field's own code without touching the mapping data. SaveData forwards to the grid model's static
 * save, which on tab 1 ends in calls to SetFieldCode for each bound cell.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Common.Mapping.Tab;
using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
using CaltaFen.ROL.UI.Common.FormSelect.FormTree;
using System.Web;

namespace CaltaFen.ROL.UI.Common.Mapping.FieldMapping
{
    /// <summary>
    /// 责任：指标映射过程的常用数据
    /// </summary>
    public class FieldMappingArgConst
    {
        /// <summary>
        /// 释放会话式
        /// </summary>
        public static void ReleaseSession()
        {
            // Uses HttpContext.Current, so it only works on a thread serving a web request with
            // session state; Remove does nothing if the key is absent.
            HttpContext.Current.Session.Remove("SessionFieldMappingData");
        }
        #region 判断是否能修改
        /// <summary>
        /// 判断表格域中的域是否允许编辑
        /// </summary>
        /// <param name="domain"></param>
        /// <returns></returns>
        public static bool IsCanEdit(ModelDomain domain)
        {
            // Any tab other than 0 counts as editable, so tab 1 and tab 2 both return true.
            int tabIndex = GetTabIndex(domain);
            return tabIndex == 0 ? false : true;
        }

        /// <summary>
        /// 服务端使用，取得域中的域是否允许编辑
        /// </summary>
        /// <param name="domain"></param>
        /// <returns></returns>
        public static string GetCanEdit(ModelDomain domain)
        {
            // String form of IsCanEdit for values sent to the client grid: "0" on tab 0 and "1" on
            // any other tab; GetAttrValue in the grid source builds its attribute answers from it.
            int tabIndex = GetTabIndex(domain);
            return tabIndex == 0 ? "0" : "1";
        }
        #endregion
        /// <summary>
        /// 取得本地指标
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="fieldCode"></param>
        /// <param name="formCode"></param>
        /// <param name="tableId"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static string GetFieldCode(ModelDomain domain, string fieldCode, string formCode, int tableId, int taskId)
        {
            // On tab 0 the mapping data is never consulted, so the grid shows the field's own
            // code; for example field code F01 on tab 0 comes back as F01.
            int tabIndex = GetTabIndex(domain);
            if (tabIndex == 0) return fieldCode;
            // GetFieldInitParam turns any lookup failure into an ApplicationException, so this
            // null check only covers the case where the model itself returns no data.
            FieldMappingData initParam = GetFieldInitParam(domain);
            if (initParam == null)
            {
                throw new NullReferenceException("initParam为空");
            }
            else
            {
                // The lookup key is the field code, form code, table id and task id taken
                // together.
                return initParam.GetMappingFieldCode(fieldCode, formCode, tableId, taskId);
            }
        }
        /// <summary>
        /// 设置映射指标，映射指标不区分表单
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="fieldCode"></param>
        /// <param name="formCode"></param>
        /// <param name="mappingValue"></param>
        /// <param name="tableId"></param>
        /// <param name="taskId"></param>
        public static void SetFieldCode(ModelDomain domain, string fieldCode, string formCode, string mappingValue, int tableId, int taskId)
        {
            // Unlike GetFieldCode this does not check the tab; the grid model only reaches it when
            // saving tab 1.
            FieldMappingData initParam = GetFieldInitParam(domain);
            if (initParam == null)
            {
                throw new NullReferenceException("initParam为空");
            }
            else
            {
                // The argument order differs from GetFieldCode: the table id comes before the
                // mapping value here.
                initParam.SetMappingFieldCode(fieldCode, formCode, tableId, mappingValue, taskId);
            }
        }
        /// <summary>
        /// 表单ID
        /// </summary>
        /// <param name="domain"></param>
        /// <returns></returns>
        public static int GetFormId(ModelDomain domain)
        {
            // The selected form is read from the form tree model named by FieldMappingConst;
            // RefreshUi treats int.MinValue as no form selected, and SaveData skips both 0 and
            // int.MinValue.
            return FormTreeFormModel.GetSelectFormId(domain, FieldMappingConst.GetFieldTreeModelName());
        }

        /// <summary>
        /// 获取表格页索引
        /// </summary>
        /// <param name="domain"></param>
        /// <returns></returns>
        public static int GetTabIndex(ModelDomain domain)
        {
            return TabChooseModel.GetSelectIndex(domain);
        }
        /// <summary>
        /// 取得指标映射窗口模型对象
        /// </summary>
        /// <param name="domain"></param>
        /// <returns></returns>
        private static FieldMappingModel GetFieldMappingModel(ModelDomain domain)
        {
            // Three separate failures are all reported as NullReferenceException: a null domain,
            // nothing in the FieldMappingSModel slot, and an object there of another type.
            if (domain == null)
            {
                throw new NullReferenceException("域为空，无法获取指标映射窗口模型");
            }
            else if (domain["FieldMappingSModel"] == null)
            {
                throw new NullReferenceException("指标映射窗口模型不在域" + domain.Id + "中");
            }
            else
            {
                // The as cast yields null instead of throwing for the wrong type, which lets the
                // next check give its own message.
                FieldMappingModel model = domain["FieldMappingSModel"] as FieldMappingModel;
                if (model == null)
                {
                    throw new NullReferenceException("模型不是FieldMappingModel类型");
                }
                else
                {
                    return model;
                }
            }
        }
        /// <summary>
        /// 获取任务ID
        /// </summary>
        /// <returns></returns>
        public static int GetTaskId(ModelDomain domain)
        {
            try
            {
                FieldMappingModel model = GetFieldMappingModel(domain);
                return model.GetTaskId();
            }
            catch (Exception ex)
            {
                // Every failure, including the NullReferenceExceptions from GetFieldMappingModel,
                // reaches the caller as an ApplicationException with the original kept as the
                // inner exception.
                throw new ApplicationException("无法获取任务ID", ex);
            }
        }
        /// <summary>
        /// 获取初始化指标映射
        /// </summary>
        /// <returns></returns>
        public static FieldMappingData GetFieldInitParam(ModelDomain domain)
        {
            try
            {
                FieldMappingModel model = GetFieldMappingModel(domain);
                return model.GetFieldInitParam();
            }
            catch (Exception ex)
            {
                // As in GetTaskId, any failure is rewrapped, so callers never see the raw
                // NullReferenceException.
                throw new ApplicationException("无法获取指标映射信息", ex);
            }
        }
        /// <summary>
        /// 指标映射数据源工厂
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="tabSelectIndex"></param>
        /// <returns></returns>
        public static FieldMappingGridStyleSource GetFieldMappingGridSource(ModelDomain domain, int tabSelectIndex)
        {
            // Each call builds a new source, and its constructor immediately loads every data link
            // of the selected form; FieldMappingGridModel caches the instance it receives.
            return new FieldMappingGridStyleSource(domain);
        }
        /// <summary>
        /// 弹框提示
        /// </summary>
        /// <param name="message"></param>
        public static void AlertMessage(string message, ModelDomain domain)
        {
            FieldMappingModel model = GetFieldMappingModel(domain);
            // Only stores the text on the mapping model's provider; no dialog is raised here.
            model.Provider.AlertMessage = message;
        }
        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="formId"></param>
        /// <param name="tabIndex"></param>
        public static void SaveData(ModelDomain domain, int formId, int tabIndex)
        {
            // Both 0 and int.MinValue mean there is no usable form, so nothing is saved and no
            // error is raised.
            if (formId == 0 || formId == int.MinValue)
            {
                return;
            }
            else
            {
                // The grid model's static save requires that the page script has already stored
                // FormData on the grid provider; otherwise it throws.
                FieldMappingGridModel.SaveFormData(domain, FieldMappingConst.GetFieldJqrnGridModelName(), formId, tabIndex);
            }
        }

        /// <summary>
        /// 检查数据是否完整
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="formId"></param>
        /// <param name="taskIndex"></param>
        /// <param name="errorMsg"></param>
        /// <param name="hasError"></param>
        /// <returns></returns>
        internal static FieldMappingData CheckData(ModelDomain domain, int formId, int taskIndex, out string errorMsg, out bool hasError)
        {
            FieldMappingData store = GetFieldInitParam(domain);
            // The returned data and both out values come from
            // FieldMappingData.CheckFieldMappingData, applied to the current mapping data from the
            // mapping window model.
            return FieldMappingData.CheckFieldMappingData(store, out errorMsg ,out hasError);
        }
    }
}
