/*
 * Shows a three-column grid for editing the period mapping and routes load, save and delete
 * through a PeriodMappingGridSource. OnLoad subscribes to two messages. The init message stores
 * the mapping in the session, and the refresh message reloads the grid when it is addressed to
 * this model. The grid source is created on first use from the session's PeriodGridArguments. The
 * init message must therefore arrive before any load or save, or the session lookup throws. Static
 * entry points find the model in a ModelDomain under PeriodGridArguments.PeriodGridModelName.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;

using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

using ModelAttribute = CaltaFen.ROL.UI.Model.Common.ModelAttribute;

namespace CaltaFen.ROL.UI.Common.Mapping.PeriodMapping
{
    /// <summary>
    /// 时期映射表格界面模型
    /// </summary>
    [ModelAttribute]
    public class PeriodMappingGridModel : GridForm<IGridProvider>
    {

        #region " 基本功能实现 "

        /// <summary>
        /// 只要Load()就会执行这个方法，这个方法必须定义，否则会报错。
        /// </summary>
        /// <param name="context">上下文HTTP信息</param>
        public override void OnLoad(HttpContext context)
        {
            // Both handlers are registered on every load, so each message type reaches this model
            // once it is loaded.
            Register<Msg.MsgRefreshTable>(OnRefreshTable);
            Register<Msg.MsgPeriodArguments>(OnInitPeriodGrid);
        }

        /// <summary>
        /// 保存界面参数到Session
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        void OnInitPeriodGrid(object sender, Msg.MsgPeriodArguments msg)
        {
            // Empty values are dropped before the mapping is stored, so the session holds only
            // codes that actually map to something.
            var dic = new Dictionary<string, string>();
            foreach (var keyValue in msg.FormKeyValues)
            {
                if (!string.IsNullOrEmpty(keyValue.Value))
                {
                    dic.Add(keyValue.Key, keyValue.Value);
                }
            }
            PeriodGridArguments.SetPeriodGridArgument2Session(msg.TaskId, dic);
        }


        /// <summary>
        /// 获得当前加载是表格模型的表格Id
        /// </summary>
        /// <returns></returns>
        protected int GetFormId()
        {
            // Each data method creates the source lazily the same way. The period-title query then
            // runs once per model instance, not on every call.
            if (this.GridDataSource == null)
            {
                this.GridDataSource = new PeriodMappingGridSource(PeriodGridArguments.NewPeriodGridArgumentBySession(), this.Context);
            }
            // The cast assumes GridDataSource is a PeriodMappingGridSource, which holds as long as
            // it is only set by this class.
            var provider = (PeriodMappingGridSource)GridDataSource;
            return provider.GetFormId();
        }

        /// <summary>
        /// 刷新grid界面
        /// </summary>
        public void RefreshUi()
        {
            if (this.GridDataSource == null)
            {
                this.GridDataSource = new PeriodMappingGridSource(PeriodGridArguments.NewPeriodGridArgumentBySession(), this.Context);
            }
            // GetFormId returns a time-based value, so each refresh loads the form under a new id
            // before reloading the data.
            this.LoadForm(this.GetFormId());
            this.LoadData();
        }

        /// <summary>
        /// 外界发送刷新消息时，刷新grid界面
        /// 这里需做判断，当消息中的TableModelName等于自己的Name时才响应消息。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        void OnRefreshTable(object sender, Msg.MsgRefreshTable msg)
        {
            // Several grid models may receive the same refresh message. Only the one whose Name
            // matches acts on it.
            if (this.Name == msg.TableModelName)
            {
                this.RefreshUi();
            }
        }

        /// <summary>
        /// 加载Grid数据
        /// </summary>
        /// <returns></returns>
        public override com.miletra.grid.GridData LoadGridData()
        {
            if (this.GridDataSource == null)
            {
                this.GridDataSource = new PeriodMappingGridSource(PeriodGridArguments.NewPeriodGridArgumentBySession(), this.Context);
            }
            var provider = (PeriodMappingGridSource)GridDataSource;
            return provider.LoadGridData();
        }

        /// <summary>
        /// 加载Form数据
        /// </summary>
        /// <returns></returns>
        protected override FormData LoadFormData()
        {
            if (this.GridDataSource == null)
            {
                this.GridDataSource = new PeriodMappingGridSource(PeriodGridArguments.NewPeriodGridArgumentBySession(), this.Context);
            }
            var provider = (PeriodMappingGridSource)GridDataSource;
            return provider.LoadFormData();
        }

        /// <summary>
        /// 保存Form数据
        /// </summary>
        /// <param name="formData"></param>
        /// <returns></returns>
        protected override bool SaveFormData(FormData formData)
        {
            if (this.GridDataSource == null)
            {
                this.GridDataSource = new PeriodMappingGridSource(PeriodGridArguments.NewPeriodGridArgumentBySession(),this.Context);
            }
            var provider = (PeriodMappingGridSource)GridDataSource;
            return provider.SaveFormData(formData);
        }

        /// <summary>
        /// 静态方法，通过<see cref="ModelDomain"/>自动<param name="domain">domain</param>查找相关模型。
        /// </summary>
        /// <param name="domain"></param>
        /// <returns></returns>
        private static PeriodMappingGridModel GetGridModel(ModelDomain domain)
        {
            // The cast fails if the domain entry under that name is not a PeriodMappingGridModel.
            var gridModel = (PeriodMappingGridModel)domain[PeriodGridArguments.PeriodGridModelName];
            return gridModel;
        }
        /// <summary>
        /// 静态方法
        /// </summary>
        /// <param name="domain"></param>
        /// <returns></returns>
        public static bool SaveFormData(ModelDomain domain)
        {
            var gridModel = GetGridModel(domain);
            // FormData exists only after the client has stored its grid contents. Without it, the
            // client gets an alert and the save reports false instead of throwing.
            if (gridModel.Provider.FormData == null)
            {
                gridModel.Provider.AlertMessage = "请调用StoreData";
                // 这里提示客户端StoreData
                return false;
            }
            return gridModel.SaveFormData((FormData)gridModel.Provider.FormData);
        }

        #endregion

        private void DelRow( List<int> rowInts)
        {
            if (this.GridDataSource == null)
            {
                this.GridDataSource = new PeriodMappingGridSource(PeriodGridArguments.NewPeriodGridArgumentBySession(), this.Context);
            }
            var provider = (PeriodMappingGridSource)this.GridDataSource;
            // Row positions are looked up in the same code-to-title dictionary that ordered the
            // grid rows. Each index is a zero-based data-row position.
            var periodCodes = provider.PeriodCodeToTitle;
            var periodGridArguments = PeriodGridArguments.NewPeriodGridArgumentBySession();
            foreach (var i in rowInts)
            {
                // ElementAt throws if an index is outside the number of periods.
                var periodCode = periodCodes.Keys.ElementAt(i);
                // Only the mapping is removed from the session; the period row still exists and
                // shows an empty third cell after reload.
                periodGridArguments.DelPeriodMappingValue(periodCode);
            }
        }
        public static void DelRow(ModelDomain domain, List<int> rowInts)
        {
            var gridModel = GetGridModel(domain);
            gridModel.DelRow(rowInts);
        }
    }
}
