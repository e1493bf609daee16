/*
 * Grid model for the entity-mapping table. It fills in the base model's hooks with the entity
 * mapping constants, the mapping data kept in the HTTP session, and a grid data source wired to
 * that data and to this model. On load it subscribes to page-change and refresh-table messages,
 * and a refresh redraws only when the message names this table. Loading delegates to the grid data
 * source, which must already be set. Saving creates that source first when none is set.
 */
using System;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Common.Mapping.Msg;
using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.Common.Mapping.EntityMapping
{
    /// <summary>
    /// 实体映射界面Gridmodel
    /// </summary>
    [ModelAttribute]
    public class EntityMappingGridModel : MappingTableGridModel
    {


        public override void OnLoad(System.Web.HttpContext context)
        {
            base.OnLoad(context);

            // OnChangePage comes from the base class and itself ignores messages sent for other
            // models.
            Register<MsgPageChange>(OnChangePage);
            Register<MsgRefreshTable>(OnRefreshTable);
        }

        protected void OnRefreshTable(object sender, MsgRefreshTable msg)
        {
            // Refresh requests for other tables are ignored, so several mapping grids can share
            // the message bus.
            if(msg.TableModelName == BaseMappingConst.GetTableGridName())
            {
                RefreshUi();
            }
        }

    
   
        protected override  BaseMappingConst BaseMappingConst
        {
            get
            {
                return BaseMappingConst.EntityMappingConst;
            }
        }

        protected override IMappingDataGeneral MappingDataSource
        {
            get
            {
                // Fetched from the session on every access, so each caller sees the data of the
                // current user session.
                IMappingDataGeneral mappingData = BaseMappingConst.GetMappingData(HttpContext.Session);
                return mappingData;
                
            }
        }

        protected override IMappingGridDataSource MappingGridDataSource
        {
            get {
                // A new source is built on every access and bound to the current mapping data and
                // this model, so repeated reads do not share one instance.
                EntityMappingGridSource gridDataSource = new EntityMappingGridSource();
                gridDataSource.SetMappingData(MappingDataSource);
                gridDataSource.SetModel(this);
                return gridDataSource;
            }
        }

        #region automatic method

        /// <summary>
        /// Throws when GridDataSource has not yet been assigned, for example before RefreshUi has
        /// run.
        /// </summary>
        public override com.miletra.grid.GridData LoadGridData()
        {
            if (GridDataSource == null)
            {
                throw new ApplicationException("无法加载数据，原因数据为空");
            }

            if (GridDataSource is IMappingGridDataSource)
            {
                var dataSource = GridDataSource as IMappingGridDataSource;
                return dataSource.LoadGridData() as com.miletra.grid.GridData;
            }
            else
            {
                throw new ApplicationException("无法加载数据，数据源类型错误");
            }
        }

        /// <summary>
        /// Same checks as LoadGridData, but returns the form definition data instead of the rows.
        /// </summary>
        protected override FormData LoadFormData()
        {
            if (GridDataSource == null)
            {
                throw new ApplicationException("无法加载数据，原因数据为空");
            }

            if (GridDataSource is IMappingGridDataSource)
            {
                var dataSource = GridDataSource as IMappingGridDataSource;
                return dataSource.LoadFormData();
            }
            else
            {
                throw new ApplicationException("无法加载数据，数据源类型错误");
            }
        }


        /// <summary>
        /// Unlike the base version, which always replaces the source, this keeps an existing
        /// GridDataSource and builds one only when none is set.
        /// </summary>
        protected override bool SaveFormData(FormData formData)
        {
            if(GridDataSource == null)
            {
                GridDataSource = MappingGridDataSource;
            }

            var dataSource = GridDataSource as IMappingGridDataSource;

            return dataSource.SaveFormData(formData);
        }

        #endregion 
    }
}
