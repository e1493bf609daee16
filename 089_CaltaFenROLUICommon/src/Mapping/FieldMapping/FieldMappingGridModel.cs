/*
 * Grid model for the field-mapping table: it listens for MsgRefreshTable, reloads the grid layout
 * and data from a FieldMappingGridStyleSource, and sends saves back into that source. The source
 * is created lazily through FieldMappingArgConst and cached on the model. Both the refresh path
 * and the save path attach it to GridDataSource before use. The LoadGridData and LoadFormData
 * overrides accept only a FieldMappingGridStyleSource. Saving goes only through the static
 * SaveFormData, which finds the grid model in the domain and passes the form id and tab index
 * along.
 */
using System;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Common.Mapping.Msg;
using System.Web;
using com.miletra.grid;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls.Grid.Rows;
using CaltaFen.ROL.UI.Controls.Grid.Cell;

namespace CaltaFen.ROL.UI.Common.Mapping.FieldMapping
{
    /// <summary>
    /// 责任：处理指标映射表格域的模型
    /// </summary>
    [ModelAttribute]
    public class FieldMappingGridModel : GridForm<IGridProvider>
    {
        /// <summary>
        /// Cached source, built on first use by FormulaSource and kept for the model's lifetime.
        /// </summary>
        private IGridDataSource _formulaSource;

        /// <summary>
        /// 重写服务端加载事件
        /// </summary>
        /// <param name="context"></param>
        public override void OnLoad(HttpContext context)
        {
            // Base loading runs first; the refresh handler is registered after it.
            base.OnLoad(context);
            // 注册刷新表格消息
            Register<MsgRefreshTable>(OnRefreshTable);
        }

        /// <summary>
        /// 取得数据源
        /// </summary>
        private IGridDataSource FormulaSource
        {
            get
            {
                if (_formulaSource == null)
                {
                    // The tab index is read only once, when the source is first built.
                    this._formulaSource = FieldMappingArgConst.GetFieldMappingGridSource(this.Domain, FieldMappingArgConst.GetTabIndex(this.Domain));
                }
                return this._formulaSource;
            }
        }

        /// <summary>
        /// 保存表格域数据
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="gridModelName"></param>
        /// <param name="formId"></param>
        /// <param name="tabIndex"></param>
        public static void SaveFormData(ModelDomain domain, string gridModelName, int formId, int tabIndex)
        {
            // A missing slot and a wrong type are reported differently: a null slot gives
            // NullReferenceException, and the explicit cast on the next line throws
            // InvalidCastException for an object of another type.
            if (domain[gridModelName] == null)
            {
                throw new NullReferenceException("沒有模型名称为：" + gridModelName + "的Grid模型");
            }
            FieldMappingGridModel gridModel = (FieldMappingGridModel)domain[gridModelName];
            if (gridModel == null)
            {
                throw new InvalidCastException("模型名为：" + gridModelName + "的模型不是MappingTableGridModel类型");
            }
            // Provider.FormData is filled by the page script; without it there is nothing to save.
            if (gridModel.Provider.FormData == null)
            {
                throw new NullReferenceException("无法保存数据，FormData为空，请先在脚本中调用StoreData()");
            }
            // Calls the three-argument overload, because the one-argument override rejects every
            // call.
            gridModel.SaveFormData((FormData)gridModel.Provider.FormData, formId, tabIndex);
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        private void OnRefreshTable(object sender, MsgRefreshTable msg)
        {
            // Only refresh messages addressed to this grid's model name trigger a reload; messages
            // for other tables are ignored.
            if (msg.TableModelName == FieldMappingConst.GetFieldJqrnGridModelName())
            {
                RefreshUi();
            }
        }

        /// <summary>
        /// 刷新页面
        /// </summary>
        public void RefreshUi()
        {
            // Covers the first refresh, when no source has been attached yet.
            if (GridDataSource == null) GridDataSource = FormulaSource;
            int formId = FieldMappingArgConst.GetFormId(this.Domain);
            // int.MinValue from the form tree means no form is selected, so only an alert text is
            // set and the grid is not reloaded.
            if (formId == int.MinValue)
            {
                FieldMappingArgConst.AlertMessage("没有选择表单，无法展示指标映射信息", this.Domain);
            }
            else
            {
                // LoadForm gets the low 32 bits of the current time's binary form, truncated by
                // the int cast; LoadData runs after it.
                this.LoadForm((int)DateTime.Now.ToBinary());
                this.LoadData();
            }
        }

        /// <summary>
        /// 加载表格数据
        /// </summary>
        /// <returns></returns>
        public override GridData LoadGridData()
        {
            // GridDataSource has to be attached first, by RefreshUi or by the save path; a source
            // of any other type is refused.
            if (GridDataSource == null)
            {
                throw new ApplicationException("无法加载数据，原因数据为空");
            }
            else if (GridDataSource is FieldMappingGridStyleSource)
            {
                FieldMappingGridStyleSource source = (FieldMappingGridStyleSource)GridDataSource;
                return source.LoadGridData();
            }
            else
            {
                throw new ApplicationException("无法加载数据，数据源类型错误");
            }
        }
        /// <summary>
        /// 加载表格数据
        /// </summary>
        /// <returns></returns>
        protected override FormData LoadFormData()
        {
            // Same checks as LoadGridData, but this returns cell values rather than layout.
            if (GridDataSource == null)
            {
                throw new ApplicationException("无法加载数据，原因数据为空");
            }
            else if (GridDataSource is FieldMappingGridStyleSource)
            {
                FieldMappingGridStyleSource source = (FieldMappingGridStyleSource)GridDataSource;
                return source.LoadFormData();
            }
            else
            {
                throw new ApplicationException("无法加载数据，数据源类型错误");
            }
        }

        /// <summary>
        /// 内部调用失败
        /// </summary>
        /// <param name="formData"></param>
        protected override bool SaveFormData(FormData formData)
        {
             // Saving without a form id and tab index is not supported; the static SaveFormData is
             // the entry point.
             throw new NotSupportedException();
        }
        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="formData"></param>
        protected bool SaveFormData(FormData formData, int formId, int tabIndex)
        {
            // Only tab 1 writes mappings; every other tab reports success without calling the
            // source, and the cast below throws if a source of another type was attached.
            if (tabIndex == 1)//数据映射，固定配置，不需要保存
            {
                if (GridDataSource == null)
                {
                    // Saving can happen before any refresh, so the source is attached here as
                    // well.
                    GridDataSource = FormulaSource;
                }
                FieldMappingGridStyleSource source = (FieldMappingGridStyleSource)GridDataSource;
                return source.SaveFormData(formData, formId);
            }
            else
            {
                return true;
            }
        }
    }
}
