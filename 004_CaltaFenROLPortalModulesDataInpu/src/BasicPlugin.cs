/*
 * Serves as a base plugin for a pluggable form studio and decides whether the form that is open
 * can be edited. PlugIn stores the context and studio, and every property and method afterwards
 * reads from them, so PlugIn must run first. The protected properties give subclasses the working
 * task, period, data area, entity key and active form. DealFormReadOnly combines a workflow task
 * configuration, a read-only check and flags held in the studio's UserData into one result. It
 * then pushes that result to the form selector provider, the form editor and UserData. Initialize
 * and PlugOut are empty virtual hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.UI.DataInput.FormEditor;
using CaltaFen.ROL.UI.DataInput.FormSelector;
using CaltaFen.Nep;
using CaltaFen.Nep.Extensions;
using com.miletra.expression.common;
using System.Data;
using com.miletra.expression;
using System.Windows.Forms;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Workflow.Report.Workflow;

namespace CaltaFen.ROL.Portal.Modules.DataInput
{
    public class BasicPlugin : IPlugin
    {
        private IContext _context;
        private IPluggableFormStudio _studio;
        /// <summary>
        /// Holds the entity key once it is resolved; nothing here clears it, so the first non-empty
        /// value found is kept for the life of the instance.
        /// </summary>
        private string _entityKey;

        #region IPlugin 成员

        public virtual void PlugIn(IContext context, IStudio studio)
        {
            _context = context;
            // The cast throws InvalidCastException when the studio is not an IPluggableFormStudio.
            _studio = (IPluggableFormStudio)studio;
        }

        public virtual void Initialize(IContext context, IStudio studio)
        {

        }

        public virtual void PlugOut(IContext context, IStudio studio)
        {

        }

        #endregion

        #region Property

        protected IFormSelectorProvider FormSelectorProvider
        {
            get
            {
                // Each read looks the provider up by name from Domain again; nothing is cached.
                return Domain.GetProvider<IFormSelectorProvider>("FormSelector");
            }
        }

        protected IFormEditorProvider FormEditorProvider
        {
            get { return Domain.GetProvider<IFormEditorProvider>("FormEditor"); }
        }

        protected ModelDomain Domain
        {
            // The as cast gives null when the services' model domain is not a ModelDomain, and the
            // provider getters above then fail on the null.
            get { return _studio.Services.ModelDomain as ModelDomain; }
        }

        protected NameValueSet MasterKeys
        {
            get { return _studio.EntitySelector.EntityKeys; }
        }

        protected int TaskId
        {
            get { return _studio.Services.WorkingTask.ID; }
        }

        protected string TaskTitle
        {
            get { return _studio.Services.WorkingTask.Title; }
        }

        /// <summary>
        /// 时期
        /// </summary>
        protected string Period
        {
            get { return _studio.Services.WorkPeriod; }
        }

        /// <summary>
        /// 数据区域
        /// </summary>
        protected string DataArea
        {
            get { return _studio.Services.DataAreaCode; }
        }

        /// <summary>
        /// 单位Key
        /// </summary>
        protected string EntityKey
        {
            get
            {
                // The lookup runs only while the cache is empty; if the entity dimension has no
                // value, the key stays null and the next read tries again.
                if (string.IsNullOrEmpty(_entityKey))
                {
                    string entityDim = DataInputCommon.GetEntityDimName(_context, _studio.Services.WorkingTask.ID, false);
                    // The entity dimension name is fetched first, then a missing selector or key
                    // set raises ArgumentException.
                    if (_studio.EntitySelector == null || _studio.EntitySelector.EntityKeys == null)
                        throw new ArgumentException("获取单位出错！");
                    if (_studio.EntitySelector.EntityKeys[entityDim] != null)
                        _entityKey = _studio.EntitySelector.EntityKeys[entityDim].ToString();
                }
                return _entityKey;
            }
        }

        protected string EntityTitle
        {
            get
            {
                if (_studio.EntitySelector != null)
                    return _studio.EntitySelector.EntityTitle;
                else
                    return null;
            }
        }

        protected FormDefine FormDefine
        {
            get
            {
                if (_studio.FormSelector != null)
                    return _studio.FormSelector.ActiveFormDefine;
                else
                    return null;
            }
        }

        #endregion

        #region Private Methods

        protected void DealFormReadOnly()
        {
            // Runs only with an open editor and at least one selected entity key; otherwise only a
            // stored reason list is removed.
            if ((_studio.CurFormEditor != null) && (_studio.EntitySelector.EntityKeys.Count > 0))
            {
                IDictionary<string, string> readOnlyReaonList = null;
                string entityDim = DataInputCommon.GetEntityDimName(_context, _studio.Services.WorkingTask.ID, false);
                // Stays an empty string when the condition below fails, and the empty value is
                // still passed to the read-only check.
                string unitKey = string.Empty;
                if (_studio.EntitySelector.EntityKeys != null)
                {
                    if (_studio.EntitySelector.EntityKeys.ContainsValue(entityDim))
                        unitKey = _studio.EntitySelector.EntityKeys[entityDim].ToString();
                }
                int formId = _studio.FormSelector.ActiveFormId;

                WorkflowController workflowController = new WorkflowController();
                // Reading EntityKey here can throw from that property's own checks.
                CaltaFen.ROL.Workflow.Report.TaskConfig.TaskConfig taskConfig = workflowController.QueryConfigByTaskIdAndUnit(_studio.Services.WorkingTask.ID, this.EntityKey, this.Period);
                bool isCurFormReadOnly;
                // When the configuration has UintAsWhole equal to 0, form id 0 is passed instead
                // of the active form id; a missing configuration falls through to the active form
                // id.
                if (taskConfig != null && taskConfig.UintAsWhole == 0)
                {
                    isCurFormReadOnly = DataInputCommon.IsFormReadOnly(
                    0,
                    _context,
                    _studio.Services.WorkingTask.ID,
                    _studio.Services.WorkPeriod,
                    _studio.Services.DataAreaCode,
                    unitKey,
                    true,
                      ref readOnlyReaonList);
                }
                else
                {
                    isCurFormReadOnly = DataInputCommon.IsFormReadOnly(
                    formId,
                    _context,
                    _studio.Services.WorkingTask.ID,
                    _studio.Services.WorkPeriod,
                    _studio.Services.DataAreaCode,
                    unitKey,
                    true,
                      ref readOnlyReaonList);
                }

                // Both flags default to false when absent; a stored value that is not a bool makes
                // the cast throw.
                bool isAmountConverted = _studio.Services.UserData.ContainsKey("AmountConverted") ? (bool)_studio.Services.UserData["AmountConverted"] : false;
                bool isViewHistoryDataVer = _studio.Services.UserData.ContainsKey("IsViewHistoryDataVer") ? (bool)_studio.Services.UserData["IsViewHistoryDataVer"] : false;
                bool ignoreFormReadOnly = _studio.Services.IgnoreFormReadOnly != null ? _studio.Services.IgnoreFormReadOnly.Contains(formId) : false;

                // The ignore flag is written back so other readers of UserData can see it.
                _studio.Services.UserData["IgnoreFormReadOnly"] = ignoreFormReadOnly;

                // For example, base false, converted true and ignore false gives read-only true;
                // once ignore is true the result is false whatever the other three are.
                isCurFormReadOnly = (isCurFormReadOnly || isAmountConverted || isViewHistoryDataVer) && !ignoreFormReadOnly;

                // The same result goes to the provider, to the editor (with this plugin passed
                // along) and, inverted, to the writable flag in UserData.
                this.FormSelectorProvider.IsCurFormReadOnly = isCurFormReadOnly;
                _studio.CurFormEditor.ChangeDataWritable(this, !isCurFormReadOnly);
                _studio.Services.UserData["Form_DataWritable"] = !isCurFormReadOnly;

                // The reason list is kept only while the form is read-only, so stale reasons are
                // not left behind after it becomes writable.
                if (isCurFormReadOnly)
                    _studio.Services.UserData["CurFormReadOnlyReasonList"] = readOnlyReaonList;
                else
                    _studio.Services.UserData.Remove("CurFormReadOnlyReasonList");
            }
            else
                _studio.Services.UserData.Remove("CurFormReadOnlyReasonList");
        }

        #endregion

        protected void HideLoadingBar()
        {
            // Hides the toolbar's loading bar by running a client-side script through the studio
            // services.
            this._studio.Services.EvalScript(@"CaltaFen.ROL.UI.DataInputClient.Studio.Toolbar.hideLoadingBar();");
        }
    }
}
