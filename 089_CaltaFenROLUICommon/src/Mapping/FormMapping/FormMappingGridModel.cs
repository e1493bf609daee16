/*
 * Form-mapping grid that takes its rows from the mapping data kept in the session, and repaints
 * when a MsgRefreshTable names its grid. Grid and form data load from the GridDataSource when it
 * implements IMappingGridDataSource. Saving builds a FormMappingGridSource over the session data
 * if no source is set yet.
 */
using System;

namespace CaltaFen.ROL.UI.Common.Mapping.FormMapping
{
    using CaltaFen.ROL.UI.Common.Grid;
    using CaltaFen.ROL.UI.Model;
    using grid = com.miletra.grid;
    using CaltaFen.ROL.UI.Controls.Grid;
    using CaltaFen.ROL.UI.Common.Mapping;
    using CaltaFen.ROL.UI.Common.Mapping.Msg;
    using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;

    [CaltaFen.ROL.UI.Model.Common.ModelAttribute()]
    public class FormMappingGridModel : MappingTableGridModel
    {
        public override void OnLoad(System.Web.HttpContext context)
        {
            base.OnLoad(context);
            // Listens for refresh requests; the handler ignores those meant for other grids.
            Register<MsgRefreshTable>(new MessageListener<MsgRefreshTable>(OnRefreshTable));
        }

        void OnRefreshTable(object sender, MsgRefreshTable msg)
        {
            if (msg.TableModelName == BaseMappingConst.GetTableGridName())
            {
                RefreshUi();
            }
        }

        #region 重写
        protected override BaseMappingConst BaseMappingConst
        {
            get { return BaseMappingConst.FormMappingConst; }
        }

        protected override IMappingDataGeneral MappingDataSource
        {
            get 
            {
                // Reads through the current context's session, so each get returns whatever
                // mapping data the session holds at that moment.
                IMappingDataGeneral retVal = BaseMappingConst.GetMappingData(HttpContext.Session);
                return retVal;
            }
        }

        protected override IMappingGridDataSource MappingGridDataSource
        {
            // Builds a new FormMappingGridSource on every get, wired to the current session data
            // and to this model.
            get 
            {
                FormMappingGridSource retVal = new FormMappingGridSource();
                retVal.SetMappingData(MappingDataSource);
                retVal.SetModel(this);
                return retVal;
            }
        }

        public override grid.GridData LoadGridData()
        {
            // A null source and a wrong-type source both throw ApplicationException; only an
            // IMappingGridDataSource supplies the rows.
            if (GridDataSource == null)
            {
                throw new ApplicationException("无法加载数据，原因数据为空");
            }
            else if (GridDataSource is IMappingGridDataSource)
            {
                return ((IMappingGridDataSource)GridDataSource).LoadGridData();
            }
            else
            {
                throw new ApplicationException("无法加载数据，数据源类型错误");
            }
        }

        protected override FormData LoadFormData()
        {
            if (GridDataSource == null)
            {
                throw new ApplicationException("无法加载数据，原因数据为空");
            }
            else if (GridDataSource is IMappingGridDataSource)
            {
                return ((IMappingGridDataSource)GridDataSource).LoadFormData();
            }
            else
            {
                throw new ApplicationException("无法加载数据，数据源类型错误");
            }
        }

        protected override bool SaveFormData(FormData formData)
        {
            // Unlike the load methods, saving creates the source on demand when none has been
            // assigned.
            if (GridDataSource == null)
            {
                this.GridDataSource = MappingGridDataSource;
            }

            return ((IMappingGridDataSource)GridDataSource).SaveFormData(formData);
        }

        /// <summary>
        /// Passes straight to the base implementation; form data saving, not grid data saving, goes
        /// through the mapping source.
        /// </summary>
        protected override bool SaveGridData(com.miletra.grid.GridData gridData)
        {
            return base.SaveGridData(gridData);
        }
        #endregion
    }
}
